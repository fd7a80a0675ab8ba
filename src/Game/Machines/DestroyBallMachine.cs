/*
 * Resolves destroyed ball chains one at a time, throttled to once per 150 ms. Each tick takes the
 * ball from BallCollection.GetMaxUpdateTime and waits until 350 ms have passed since it was
 * updated. It then kills that ball's joined group and derives the combo, special-ball rewards,
 * score and quest updates from the result. A combo counts chains resolved within a window that
 * shrinks as the combo grows; when the window lapses, the combo goes to quests and is reset. An
 * end sequence starts when the point bar's AppendScore reports true or the board empties.
 * BallContainer.EndGame is called EndMs later, on a tick with no pending ball. OnStartGame resets
 * per-stage state.
 */
using System;
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Enviroments;
using Assets.Game.Machines.Base;
using Assets.Game.Machines.DataContracts;
using Assets.Game.Queue;
using Assets.Game.Quests;
using Assets.Game.Tools;
using Assets.Game.UI;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;

using UnityEngine;

using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;
using Convert = System.Convert;

namespace Assets.Game.Machines
{
    public class DestroyBallMachine : MachineBase
    {
        /// <summary>
        /// Combo window base; each combo step shortens it by 50 ms, so at combo 4 the window is
        /// 2600 - 200 = 2400 ms.
        /// </summary>
        public const int ComboStepMs = 2600;
        public const int EndMs = 1500;

        public static DestroyBallMachine Instanse;

        private DateTime _prevCombo;

        private int _currentCombo;
        /// <summary>
        /// One flag per combo threshold, so each threshold reward is granted only once per combo.
        /// </summary>
        private bool _append1, _append2, _append3;

        private DateTime _endTime;
        public bool _endGameBegin = false;

        private float _additionalScoresModifier;

        private Vector2 _lastMiddlePoint;
        private float _comboScore;

        public DestroyBallCounter Counter;

        public DestroyBallMachine()
            : base(150)
        {
            Instanse = this;
        }

        /// <summary>
        /// Turns a random ball into the given special kind. Only a ball in Game state, not
        /// kinematic, with simple spec and TypeId at most 6 qualifies. At most eleven random picks
        /// are tested; after that it returns without changing any ball.
        /// </summary>
        public void AppendRandomBall(SpecState state)
        {
            var attempts = 0;
            var ball = BallCollection.GetRandomBall();
            while (ball == null || ball.State != BallState.Game || ball.IsKinematic || ball.SpecState != SpecState.Simple || ball.TypeId > 6)
            {
                ball = BallCollection.GetRandomBall();
                attempts++;
                if (attempts > 10)
                {
                    Debug.Log("Аварийный выход RandomBalls");
                    return;
                }
            }

            ball.SetSpecState(state);
        }

        /// <summary>
        /// Marks the ball Dead in every case; the log only reports balls that were not expected
        /// here.
        /// </summary>
        public void AppendToDestroy(Ball ball)
        {
            if (!ball.IsSimpleBall() || ball.IsKinematic || ball.State == BallState.Dark)
                Debug.Log("Error appended to destroy" + ball.TypeId + " " + ball.IsKinematic + " " + ball.State);
            ball.State = BallState.Dead;
        }

        public void OnStartGame()
        {
            _endGameBegin = false;
            Counter = new DestroyBallCounter();

            _additionalScoresModifier = PokemonTool.GetCurrentLevelSkillValue(PokemonType.Score) / 100f;

            // Must run at the start of every stage: it clears the end flag, the counter and the
            // combo.
            ResetCombo();

            DigitContainer.Instanse.OnBeginStage();
        }

        private void ResetCombo()
        {
            _comboScore = 0;
            _currentCombo = 0;
            _append1 = false;
            _append2 = false;
            _append3 = false;
        }

        protected override void OnUpdate()
        {
            if (UI.Tests.TestAutoLevelFrame.IsDisableEndGame)
                return;

            if (!BallContainer.Instanse.IsGameBegin)
                return;

            var now = DateTime.Now;
            // Checked before the next chain is resolved, so a lapsed combo never carries over to
            // it.
            if (_currentCombo > 0)
            {
                if ((now - _prevCombo).TotalMilliseconds > (ComboStepMs - _currentCombo * 50))
                {
                    QuestPrefs.GetQuestsState().OnCombo(_currentCombo);
                    ResetCombo();
                }
            }

            var colideBall = BallCollection.GetMaxUpdateTime();

            if (colideBall == null)
            {
                // With no pending ball, a new line may be added, and a started end sequence
                // finishes after EndMs.
                CheckAppendLine();

                if (_endGameBegin)
                {
                    if ((DateTime.Now - _endTime).TotalMilliseconds > EndMs)
                        BallContainer.Instanse.EndGame(false);

                    return;
                }
            }

            else
            {
                // A ball updated less than 350 ms ago is left for a later tick.
                if ((DateTime.Now - colideBall.UpdatedTime).TotalMilliseconds < 350)
                    return;

                if (colideBall.State == BallState.Dark || !colideBall.IsSimpleBall())
                    Debug.Log("Appended to delete dark");

                SpecState state;
                Vector2 middlePoint;

                int additionalDestroyed;

                // Kills the ball's joined group and returns how many balls died, together with the
                // group's special kind, its middle point and how many extra balls (mines) went
                // with it.
                var count = colideBall.Joints.SetAsDied(out state, out middlePoint, out additionalDestroyed);

                if (additionalDestroyed > 0)
                {
                    //для квеста с минами
                    QuestPrefs.GetQuestsState().OnMineDestroyd(additionalDestroyed);
                }

                //постановка квестов
                if (Counter == null)
                    Counter = new DestroyBallCounter();

                Counter.OnBallsDestroyed(colideBall.TypeId, count);

                if (state == SpecState.Simple)
                    QuestPrefs.GetQuestsState().OnMaxChainChanged(count);

                // Shake strength uses the combo value before this chain is counted.
                if (state == SpecState.Bomb || state == SpecState.SpecBomb)
                    CameraShake.CameraShaker.Shake(_currentCombo);

                // The first chain in a window is combo 1; combo display starts from the second.
                _currentCombo++;
                if (_currentCombo > 1)
                    ComboBehaviour.Instanse.PlayCombo(_currentCombo);

                _lastMiddlePoint = middlePoint;
                _prevCombo = now;

                switch (state)
                {
                    case SpecState.Simple:
                        AudioAccess.PlaySound(SoundType.Boom); break;
                    case SpecState.Bomb:
                    case SpecState.SpecBomb:
                        AudioAccess.PlaySound(SoundType.BombBoom); break;
                    case SpecState.Electro:
                    case SpecState.SpecElectro:
                        AudioAccess.PlaySound(SoundType.ElectroBoom); break;
                }

                // Rewards by chain size for simple chains: 4 balls give a bomb, 5 give an electro,
                // and 6 or more show the boom button, or give an electro if the button is not
                // shown.
                if (state == SpecState.Simple)
                {
                    if (count > 5)
                    {
                        if (!GameFrame.Instanse.ShowBoomButton())
                            AppendRandomBall(SpecState.Electro);
                    }
                    else if (count > 4)
                        AppendRandomBall(SpecState.Electro);
                    else if (count > 3)
                        AppendRandomBall(SpecState.Bomb);
                }

                // Combo rewards: a bomb at the 4th chain, an electro at the 6th, and a boom button
                // (or electro) at the 9th.
                if (_currentCombo > 3 && !_append1)
                {
                    AppendRandomBall(SpecState.Bomb);
                    _append1 = true;
                }

                if (_currentCombo > 5 && !_append2)
                {
                    AppendRandomBall(SpecState.Electro);
                    _append2 = true;
                }

                if (_currentCombo > 8 && !_append3)
                {
                    if (!GameFrame.Instanse.ShowBoomButton())
                        AppendRandomBall(SpecState.Electro);
                    _append3 = true;
                }



                Modifier.Instanse.SetCombo(_currentCombo);

                // Chain bonus: modBy = 1 + 0.5 per ball over 3, capped at +2. For example, 3 balls
                // give 1, 5 give 2 and 7 or more give 3.
                var modBy = 1 +
                            Math.Min(2f, Math.Max(0f, (count - 3) * 0.5f));

                if (state == SpecState.Bomb || state == SpecState.Electro)
                    modBy += PokemonTool.GetCurrentLevelSkillValue(PokemonType.Demoman) / 100f;

                if (state == SpecState.SpecBomb || state == SpecState.SpecElectro)
                    modBy += 0.75f;

                var scoreBase = count * modBy;

                // Combo bonus starts at combo 3. For example, combo 4 with 5 simple balls gives
                // modCombo 1 and comboScores 5, plus the Combinator percent. scoreBase is 5 * 2 =
                // 10, so 15 plus the skill bonus is added.
                var modCombo = Math.Max(0f, (_currentCombo - 2) * 0.5f);

                var comboScores = (modCombo * count);

                comboScores += comboScores * PokemonTool.GetCurrentLevelSkillValue(PokemonType.Combinator) / 100f;

                _comboScore += comboScores;

                AppendScore(scoreBase + comboScores);

                // The floating digit shows only the base score, rounded by Convert.ToInt32, not
                // the combo part.
                var text = Convert.ToInt32(scoreBase).ToString();
                DigitContainer.Instanse.AppendDigit(middlePoint, text, colideBall.ShadowColor);

                CheckEndGame();
            }
        }

        private void AppendScore(float score)
        {
            QuestPrefs.GetQuestsState().OnScoreChanged(Convert.ToInt32(score));
            // On the first true from the point bar, the end sequence starts. It adds 0 to 2 random
            // bombs (Random.Range excludes 3) and sets off all special balls. _prevCombo becomes
            // MinValue, so the current combo lapses on the next tick.
            if (BallContainer.Instanse.PointBar.AppendScore(score))
            {
                if (!_endGameBegin)
                {
                    int bombCount = Random.Range(0, 3);
                    for (int i = 0; i < bombCount; i++)
                        AppendRandomBall(SpecState.Bomb);

                    BallCollection.AppendAllSpecBallsToDestroy();
                    _endGameBegin = true;
                    _endTime = DateTime.Now;
                    _prevCombo = DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Acts only while IsPressVisible is true. An empty board starts the end timer, kept from
        /// its first start. Otherwise, queued entries are removed for each shadow type 0 to 6 no
        /// longer on the board, and the queue is refreshed.
        /// </summary>
        public void CheckEndGame(bool isForceEndGame = false)
        {
            if (!BallContainer.Instanse.IsPressVisible())
                return;

            var types = BallCollection.GetGameTypes();

            if (isForceEndGame || BallCollection.IsGameEmpty(types))
            {
                if (!_endGameBegin)
                    _endTime = DateTime.Now;

                _endGameBegin = true;

                return;
            }

            for (int i = 0; i < 7; i++)
                if (!BallCollection.IsShadowTypeExistOnGame(types, i))
                    QueueBoard.Instanse.RemoveNextFromQueue(i);

            QueueBoard.Instanse.RefreshAfterDelete();
        }

        /// <summary>
        /// Adds a new line when IsPressVisible is false and fewer than 30 balls remain, but never
        /// during the end sequence.
        /// </summary>
        public void CheckAppendLine()
        {
            if (_endGameBegin)
                return;

            if (!BallContainer.Instanse.IsPressVisible() && BallCollection.Count < 30)
                BallContainer.Instanse.AppendLine(false, null);
        }
    }
}
