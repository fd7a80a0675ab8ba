/*
 * Animates the displayed quest point total toward the real one and shows level progress for the
 * displayed value. The displayed value starts from the saved shown points and climbs by
 * _appendPoint each time the CheckWait passes. It is saved back once it catches up or the
 * component is disabled, so an interrupted animation resumes from there. SetLevelState maps the
 * displayed points to a level, its bar and its text, and plays a level-up effect.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.GameIntegration.Access;
using Assets.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Quests.Controls
{
    public class QuestScore : MonoBehaviour
    {
        public static QuestScore LastQuestScore;

        public GameObject CloseButton;
        public GameObject LeaderBoardButton;
        public TMPro.TextMeshProUGUI QuestLevelText;
        public TMPro.TextMeshProUGUI QuestPointText;
        public Animator QuestLevelAnimator;
        public ParticleSystem QuestLevelParticle;

        public Image Value;
        public GameObject HeartsObj;

        /// <summary>
        /// _points is the value currently on screen; _currentPoints is the real total it climbs
        /// toward.
        /// </summary>
        private int _points = -1;
        private int _prevLevel = -1;

        private int _currentPoints = 0;
        private int _appendPoint = 0;

        private int _levelPoints = 0;
        private int _allPoints = 0;

        private bool _isEnded;

        private CheckWait _wait = new CheckWait(50);

        public void OnEnable()
        {
            LastQuestScore = this;
            _points = QuestPrefs.GetShowedQuestsPoints();
            _currentPoints = QuestPrefs.GetQuestsPoints();
            SetLevelState();
            RefreshScores();
            if (GamePrefs.IsHeartRemovable())
            {
                HeartsObj.SetActive(true);
            }
            else
            {
                HeartsObj.SetActive(false);
            }
        }

        private void OnDisable()
        {
            if (!_isEnded)
            {
                EndAppendScore();
            }
        }

        private void Update()
        {
            if (!_wait.Check())
            {
                return;
            }

            if (_currentPoints > _points)
            {
                _points += _appendPoint;
                _points = Math.Min(_points, _currentPoints);
                AudioAccess.PlayQuestPointsStart();
                SetLevelState();
                // Clearing _isEnded makes the end sound and the save run once, after the climb
                // finishes.
                _isEnded = false;
            }
            else
            {
                if (!_isEnded)
                {
                    EndAppendScore();
                }
            }
        }

        public void SetCloseButtonVisible()
        {
            CloseButton.gameObject.SetActive(true);
            LeaderBoardButton.gameObject.SetActive(false);
        }

        public void SetLeaderBoardButtonVisible()
        {
            CloseButton.gameObject.SetActive(false);
            LeaderBoardButton.gameObject.SetActive(true);
        }

        public void CloseGame()
        {
            Application.Quit();
        }

        public void OpenLeaderboard()
        {
            GooglePlayServicesHelper.ShowLeaderboards(LeaderBoardType.Points);
        }

        public void RefreshScores()
        {
            _currentPoints = QuestPrefs.GetQuestsPoints();
            // Step size examples: a gap of 300 gives diff 1 and steps of 10; a gap of 3000 gives
            // diff 3 and steps of 33; a gap under 30 climbs by 1 per step.
            var diff = Math.Max(1, (_currentPoints - _points)/1000);
            _appendPoint = Math.Max(1, (_currentPoints - _points)/30/diff); // 30 fps add one point
        }

        private void EndAppendScore()
        {
            QuestPrefs.SetShowedQuestsPoints(_points);
            AudioAccess.PlayQuestPointsEnd();
            _isEnded = true;
        }

        /// <summary>
        /// Shared by all instances, so a level-up already animated by one instance is not replayed
        /// by another instance or after re-enabling.
        /// </summary>
        private static int _playedLevel = -1;

        private void PlayAnimation()
        {
            if (QuestLevelAnimator != null)
            {
                QuestLevelAnimator.Play("LevelAddAnimation");
            }
            if (QuestLevelParticle != null)
            {
                if (!QuestLevelParticle.isPlaying)
                {
                    QuestLevelParticle.Play();
                }
            }
            AudioAccess.PlaySound(SoundType.QuestLevelUp);
            // Records the level that was left, since _prevLevel is updated only after this call.
            _playedLevel = _prevLevel;
        }

        private void SetLevelState()
        {
            var level = QuestPrefs.GetQuestLevel(_points);

            if (_prevLevel == -1 || _prevLevel != level)
            {
                _levelPoints = QuestPrefs.GetQuestLevelPoints(level);
                _allPoints = QuestPrefs.GetQuestLevelAllPoints(level);

                // No effect plays on the first call, while _prevLevel is still -1, or for a level
                // that was already played.
                if (_prevLevel != -1 && _prevLevel > _playedLevel)
                {
                    PlayAnimation();
                }
            }
            _prevLevel = level;

            // Worked example: level points 1000, all points 1500 and shown points 1200 give |1000
            // - 300| = 700, for a bar fill of 0.7.
            var pointsInLevel = Math.Abs(_levelPoints - Math.Abs(_points - _allPoints));
            QuestPointText.text = string.Format("<color=#276B94>{0}</color>/{1}", pointsInLevel, _levelPoints);
            Value.fillAmount = Math.Min(1, pointsInLevel/(float) _levelPoints);
            if (QuestLevelText != null)
            {
                // Levels are zero-based internally and displayed starting from 1.
                QuestLevelText.text = (level + 1).ToString();
            }
            
        }
    }
}
