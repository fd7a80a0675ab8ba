/*
 * Drives the in-game score bar. It keeps the current and target score in obscured values, fills a
 * progress image toward their ratio, and places and lights three star markers at fixed fractions
 * of the target. On timed levels it also counts down a clock. BeginGame starts a round and
 * Deserialize resumes one; both refresh the clock cache, score text and star positions, and
 * SerializeTo writes the same fields back. Update runs every frame: it plays the clock's fly-in,
 * moves the fill, and on each timer tick while the game has begun lowers Seconds, granting one
 * skill-based extension before ending the game.
 */
using Assets.Game.Contracts.Serialize;
using Assets.Game.Core;
using Assets.Game.Quests;
using Assets.Game.Tools;
using Assets.GameIntegration;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using Assets.Game.Core.Prefs.DataContracts;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    public class PointBar : MonoBehaviour
    {
        /// <summary>
        /// Gates the countdown in Update: Seconds changes only on frames where Check() returns
        /// true.
        /// </summary>
        private CheckWait _timeWait = new CheckWait(1000);
        private bool _isFromLevels;
        private bool _isTime;

        /// <summary>
        /// True while the clock is in its fly-in from TimePositionFrom to TimePositionTo;
        /// _timeAnimationWait holds the moment that movement may start.
        /// </summary>
        private bool _isTimeBegin;
        private Transform _timeTr;
        private const float ScaleFrom = 3;
        private const float ScaleSpeed = 6;
        private DateTime _timeAnimationWait;
        /// <summary>
        /// Once set, the GameTime skill extension is not granted again, and RefreshTime colours the
        /// clock magenta.
        /// </summary>
        private bool _isAdditionalTime;

        private Color TimeColorMargenta = GlobalTool.ConvertToColor(210, 0, 242);
        private Color TimeColorRed = Color.red;
        private Color TimeColorNormal = GlobalTool.ConvertToColor(0, 232, 243);
        public int MaxBallCount;
        public int Seconds;
        public int MaxSeconds;
        public TextMeshProUGUI ScoreText;
        public TextMeshProUGUI TimeText;
        public Transform TimePositionFrom;
        public Transform TimePositionTo;
        [Mapping("Value_0")]
        public Image ProgressValue;
        [Mapping("Stars")]
        public Image[] Stars;
        [Mapping("Stars")]
        public Transform[] StarsTransforms;

        [Mapping(".")]
        public RectTransform Rect;

        private int _maxStars;

        /// <summary>
        /// Score and target are floats so AppendScore can add fractional points; the integer
        /// getters round them with Convert.ToInt32.
        /// </summary>
        private ObscuredValue<float> Score = new ObscuredValue<float>(0);
        private ObscuredValue<float> MaxScore = new ObscuredValue<float>(0);

        public void SetScore(int score)
        {
            Score.SetValue(score);
        }

        public bool IsTimeExpired()
        {
            return Seconds <= 0;
        }

        /// <summary>
        /// Restores a saved round. Unlike BeginGame, it sets the fill straight to the saved ratio
        /// and skips the fly-in, placing the clock at its end position.
        /// </summary>
        public void Deserialize(SaveGameInfo info)
        {
            _isTime = GamePrefs.IsTimeLevel(GamePrefs.SelectedLevel);
            _isFromLevels = info.IsFromLevels;
            // Must run before EndTimeAnimation, which writes through _timeTr.
            CheckCaches();

            MaxBallCount = info.MaxBallCount;
            MaxScore.SetValue(info.MaxScore);
            Score.SetValue(info.Score);
            Seconds = info.Seconds;
            MaxSeconds = info.MaxSeconds;
            _isAdditionalTime = info.IsAdditionalTime;

            var fillTarget = Score.GetValue() / MaxScore.GetValue();
            ProgressValue.fillAmount = fillTarget;

            // Adding zero only redraws the score text from the restored values.
            AppendScore(0);

            TimeText.enabled = _isTime;
            if (_isTime)
            {
                EndTimeAnimation();
                RefreshTime();
            }
            SetStarsLocations();
        }

        public void SerializeTo(SaveGameInfo info)
        {
            // Ball count is always saved as zero, while MaxBallCount keeps its value.
            info.BallCount = 0;
            info.IsFromLevels = _isFromLevels;
            info.MaxBallCount = MaxBallCount;
            info.MaxScore = MaxScore.GetValue();
            info.Score = Score.GetValue();
            info.Seconds = Seconds;
            info.MaxSeconds = MaxSeconds;
            info.IsAdditionalTime = _isAdditionalTime;
        }

        /// <summary>
        /// Lazily caches the clock's transform for the animation methods and Update.
        /// </summary>
        void CheckCaches()
        {
            if (_timeTr == null)
            {
                _timeTr = TimeText.gameObject.transform;
            }
        }

        public int GetScore()
        {
            return Convert.ToInt32(Score.GetValue());
        }

        public int GetMaxScore()
        {
            return Convert.ToInt32(MaxScore.GetValue());
        }


        /// <summary>
        /// Starts a fresh round with zero score and the full time budget, and starts the clock's
        /// fly-in on timed levels. The fill is not set here, so Update moves it toward the new
        /// ratio.
        /// </summary>
        public void BeginGame(int ballCount, int maxScore, int levelSeconds, bool isFromLevels)
        {
            _isTime = GamePrefs.IsTimeLevel(GamePrefs.SelectedLevel);
            MaxSeconds = levelSeconds;
            Seconds = levelSeconds;
            _isFromLevels = isFromLevels;
            CheckCaches();

            MaxBallCount = ballCount;
            Score.SetValue(0);
            MaxScore.SetValue(maxScore);

            AppendScore(0);

            TimeText.enabled = _isTime;
            if (_isTime)
            {
                BeginTimeAnimation();
            }

            SetStarsLocations();
        }

        /// <summary>
        /// Score needed for a star count: 3 stars at the full target, 2 at six-sevenths of it, 1 at
        /// a third; any other count needs 0. With MaxScore 700 the thresholds are 700, 600 and
        /// about 233.3.
        /// </summary>
        float GetStarsScore(int stars)
        {
            switch (stars)
            {
                case (3):
                    {
                        return MaxScore.GetValue();
                    }
                case (2):
                    {
                        return MaxScore.GetValue() - MaxScore.GetValue() / 7;
                    }
                case (1):
                    {
                        return MaxScore.GetValue() / 3;
                    }
            }
            return 0;
        }

        public byte StarCount
        {
            get
            {
                // Only the three-star test compares rounded integers. A score of 699.6 against a
                // target of 700 rounds to 700 and earns three stars.
                if (Convert.ToInt32(Score.GetValue()) >= Convert.ToInt32(GetStarsScore(3)))
                {
                    return 3;
                }
                if (Score.GetValue() >= GetStarsScore(2))
                {
                    return 2;
                }
                if (Score.GetValue() >= GetStarsScore(1))
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Adds to the score and redraws the text. Returns true once the target is reached; the
        /// text then shows a green V and the score alone instead of score/target.
        /// </summary>
        public bool AppendScore(float score)
        {
            Score.SetValue(Score.GetValue() + score);

            if (Score.GetValue() >= MaxScore.GetValue())
            {
                ScoreText.text = string.Format("<color=#00ff00>V</color> <color=#DB8D00>{0}</color>", GetScore());
                return true;
            }
            ScoreText.text = string.Format("<color=#DB8D00>{0}</color>/{1}", GetScore(), GetMaxScore());

            return false;
        }

        /// <summary>
        /// Magenta during extension time takes priority over red, which marks fewer than 10 seconds
        /// left.
        /// </summary>
        void RefreshTime()
        {
            TimeText.text = QuestPrefs.GetMinutesTime(Seconds);
            var color = TimeColorNormal;
            if (_isAdditionalTime)
            {
                color = TimeColorMargenta;
            }
            else if (Seconds < 10)
            {
                color = TimeColorRed;
            }
            TimeText.color = color;


        }

        /// <summary>
        /// Lights stars from _maxStars upward, so stars already lit are not revisited and are never
        /// turned off here. Without force it stops at the first unreached star; with force, as from
        /// SetStarsLocations, it also gives every unreached star the disabled sprite.
        /// </summary>
        void RefreshStarsColor(float currentScore, bool force = false)
        {
            for (var i = _maxStars; i < 3; i++)
            {
                var index = i + 1;
                var starsScore = GetStarsScore(index);
                if (currentScore >= starsScore)
                {
                    Stars[i].sprite = SpriteAccess.GetSprite(SpriteType.StarEnabled);
                    _maxStars = i + 1;
                }
                else if (force)
                {
                    Stars[i].sprite = SpriteAccess.GetSprite(SpriteType.StarDisabled);
                }
                else
                {
                    break;
                }
            }
        }

        void SetStarsLocations()
        {
            // Resetting _maxStars lets the forced refresh below re-evaluate all three stars.
            _maxStars = 0;
            for (var i = 0; i < 3; i++)
            {
                var starsNum = i + 1;
                var starsScore = GetStarsScore(starsNum);
                // A star sits at the fraction 1 - threshold/target of the bar width, shifted so
                // the bar's centre is x = 0, plus 8. For width 700 and target 700: three stars at
                // -342, two at -242, one at about 124.7.
                var perCents = 1 - starsScore / MaxScore.GetValue();
                StarsTransforms[i].localPosition = new Vector3(Rect.sizeDelta.x * perCents - Rect.sizeDelta.x / 2 + 8, 0);
            }
            RefreshStarsColor(Score.GetValue(), true);
        }

        void BeginTimeAnimation()
        {
            RefreshTime();

            TimeText.alignment = TextAlignmentOptions.Center;
            _timeTr.localScale = Vector3.one * ScaleFrom;
            _timeTr.position = TimePositionFrom.position;
            _isTimeBegin = true;
            // The clock holds still at triple scale for 700 ms before Update starts shrinking and
            // moving it.
            _timeAnimationWait = DateTime.Now.AddMilliseconds(700);
        }

        void EndTimeAnimation()
        {
            _timeTr.localScale = Vector3.one;
            _timeTr.position = TimePositionTo.position;
            TimeText.alignment = TextAlignmentOptions.Left;
            _isTimeBegin = false;
        }

        void Update()
        {
            // Shrinks the clock toward 0.8 scale and flies it to the end point; within 0.1 units,
            // EndTimeAnimation snaps it to scale 1 and left alignment.
            if (_isTimeBegin && DateTime.Now > _timeAnimationWait)
            {
                _timeTr.localScale = Vector3.MoveTowards(_timeTr.localScale, Vector3.one * 0.8f, Time.deltaTime * ScaleSpeed);
                _timeTr.position = Vector3.MoveTowards(_timeTr.position, TimePositionTo.position, Time.deltaTime * ScaleSpeed * 120);
                if (Vector3.Distance(_timeTr.position, TimePositionTo.position) < 0.1f)
                {
                    EndTimeAnimation();
                }
            }

            // The fill rises by 0.3 per second toward Score/MaxScore and snaps to the target if it
            // passes it or sits above it. Stars light as the displayed fill passes their
            // thresholds, not when the score changes.
            var fillTarget = Score.GetValue() / MaxScore.GetValue();
            if (ProgressValue.fillAmount != fillTarget)
            {
                ProgressValue.fillAmount += Time.deltaTime * 0.3f;
                if (ProgressValue.fillAmount > fillTarget)
                {
                    ProgressValue.fillAmount = fillTarget;
                }
                RefreshStarsColor(ProgressValue.fillAmount * MaxScore.GetValue());
            }

            // Seconds drops on every tick once the game has begun, even on untimed levels, but
            // only timed levels act on it.
            if (_timeWait.Check() && BallContainer.Instanse.IsGameBegin)
            {
                Seconds--;
                if (_isTime)
                {
                    if (Seconds <= 0)
                    {
                        // At zero, the GameTime skill value is added once as extension time; if
                        // that value is zero or the extension is already used, the game ends.
                        // Ticks with 1 to 10 seconds left each play the warning sound.
                        if (!_isAdditionalTime && PokemonTool.GetCurrentLevelSkillValue(PokemonType.GameTime) > 0)
                        {
                            _isAdditionalTime = true;
                            Seconds += PokemonTool.GetCurrentLevelSkillValue(PokemonType.GameTime);
                            RefreshTime();
                        }
                        else
                        {
                            BallContainer.Instanse.EndGame(true);
                        }
                    }
                    else
                    {
                        if (Seconds <= 10)
                        {
                            AudioAccess.PlaySound(Assets.Game.Enums.SoundType.TimeEndLoop);
                        }
                        RefreshTime();
                    }
                }
            }
        }
    }
}
