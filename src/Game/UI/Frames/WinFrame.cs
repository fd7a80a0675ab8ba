using Assets.Game.Tools;
using Assets.Game.UI.Frames.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    /// <summary>
    /// Screen shown after a won level. The first refresh after ShowWinForm records the win and
    /// plays the result; later refreshes only show it again.
    /// </summary>
    public class WinFrame : FrameBase
    {
        public static bool IsBegin;

        public StarsBlinkEffect StarsEffect;

        protected override void OnFrameRefresh()
        {
            if (!IsBegin)
                return;

            IsBegin = false;
            var level = GamePrefs.SelectedLevel;
            var pointBar = BallContainer.Instanse.PointBar;
            var stars = pointBar.StarCount;
            // Only stars that improve the level are saved; they come back as the sapphires won.
            var winStarsCount = GamePrefs.OnWinGame(level, stars);

            StarsEffect.Show(stars, pointBar.GetScore(), 0, winStarsCount, pointBar.GetMaxScore());
            FirebaseTool.LogLevelEnd(level, stars);
        }

        /// <summary>
        /// Leaving before the star animation ends still pays the win's coins and sapphires, once.
        /// </summary>
        protected override void OnFrameClose()
        {
            StarsEffect.RefreshStarText();
        }

        /// <summary>
        /// Called by StarsBlinkEffect when its star animation ends. The stars themselves are drawn
        /// by the effect, so the frame has nothing of its own to recolour.
        /// </summary>
        public void RefreshColors()
        {
        }

        public override void OnButtonClick(Button button)
        {
            base.OnButtonClick(button);

            switch (button.name)
            {
                case "QuestButton":
                    FrameCanvasSystem.Instanse.ShowQuests();
                    break;
                case "MenuButton":
                    FrameCanvasSystem.Instanse.ShowSplash();
                    break;
                case "LevelsButton":
                    // The map opens on the first unplayed level, the one just unlocked.
                    GamePrefs.CheckSelectedLevel();
                    FrameCanvasSystem.Instanse.ShowLevels();
                    break;
            }
        }
    }
}
