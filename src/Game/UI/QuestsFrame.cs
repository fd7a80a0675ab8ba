/*
 * Runs the quests screen, refreshing the quest list and score together through OnQuestChanged.
 * OnFrameRefresh refreshes at once. RefreshDelay calls _wait.Process and raises a flag, and Update
 * performs the refresh once _wait.Check passes. Escape and the back button both go through OnBack,
 * which closes the frame, hides the loading-video frame and clears the ad's loading flag.
 */
using Assets.Game.Quests.Controls;
using Assets.GameIntegration.Access;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI
{
    public class QuestsFrame : Assets.Game.UI.Frames.Base.FrameBase
    {
        public QuestContainer Quests;
        public Quests.Controls.QuestScore Score;
        private int _currentPoints;
        private bool _isBeginRefresh;

                

        public static QuestsFrame Instance;
        private CheckWait _wait = new CheckWait(2000);

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBack();
            }

            // The wait gates only the delayed refresh; Escape is handled before it on every frame.
            if (!_wait.Check()) return;

            if (_isBeginRefresh)
            {
                OnQuestChanged();
                // The flag is cleared after refreshing, so one RefreshDelay call leads to one
                // refresh.
                _isBeginRefresh = false;
            }
        }

        public void RefreshDelay()
        {
            _wait.Process();
            _isBeginRefresh = true;
        }

        protected override void OnFrameRefresh()
        {
            Instance = this;
            OnQuestChanged();
        }

        private void OnBack()
        {
            AudioAccess.PlayQuestPointsEnd();
            Assets.Game.UI.Frames.FrameCanvasSystem.Instanse.OnCloseButton();
            // The loading-video frame is hidden and its flag cleared here, so a pending video load
            // does not outlive this screen.
            Assets.Game.UI.Frames.FrameCanvasSystem.Instanse.LoadingVideoFrame.SetActive(false);
            Assets.Game.Tools.AdHelper.VideoAd.LoadingProgress = false;
        }

        public override void OnButtonClick(Button button)
        {
            switch (button.name)
            {
                case "LeaderboardButton":
                    Assets.Helpers.GooglePlayServicesHelper.ShowLeaderboards(Assets.Game.Enums.LeaderBoardType.Points);
                    break;
                case "BackButton":
                    OnBack();
                    break;
            }
        }

        public void OnQuestChanged()
        {
            Quests.RefreshQuests();
            Score.RefreshScores();
        }
    }
}
