/*
 * Keeps the ball ready to fire plus a short queue of upcoming balls, and turns mouse input into
 * swaps and shots. Update first waits for BallContainer's game to begin and drives balls already
 * fired. While IsBallReady is false it only slides the queue toward its slots; after that, a press
 * near a queued ball swaps colors with the selected one, holding aims the launcher, and release
 * fires. Each shot hands the selected ball to _forcedBalls, promotes the front of the queue,
 * refills it to QueueCount and may add a line to the field. InitQueue or Deserialize sets this
 * state up, and SerializeTo writes it back out.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Contracts;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enviroments;
using Assets.Game.Enums;
using Assets.Game.Machines;
using Assets.Game.Quests;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Controls.Animations;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access;
using TMPro;
using UnityEngine;

namespace Assets.Game.Queue
{
    public class QueueBoard : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; other code reaches the board through this static.
        /// </summary>
        public static QueueBoard Instanse;

        /// <summary>
        /// How many balls wait behind the selected one. RefreshPositions tops the queue up to this
        /// count and InitQueue places this many at BeginPoses, so BeginPoses and Poses need at
        /// least this many entries.
        /// </summary>
        public const int QueueCount = 4;
        /// <summary>
        /// Delay, counted from a ball's UpdatedTime, before Update restores the field joint size of
        /// a fired ball that is no longer from the queue and stops tracking it.
        /// </summary>
        public const int ChangeSizeMs = 350;

        /// <summary>
        /// Shots per added line; ForceBall(Vector2) may lower it while BallContainer reports the
        /// press as visible.
        /// </summary>
        public int ForceMax;
        public int ForceCount;
        public Ball SelectedBall;
        public bool SkipClick;
        public LaserBeam Launcher;
        public Transform BallSource;
        public bool IsBallReady;
        public Transform[] Poses;
        public Transform[] BeginPoses;
        public Camera GameCamera;
        public TextMeshProUGUI SwitchCountText;
        public TextColorPingPong SwitchNotExistsAnimation;

        private DateTime _prevFire;
        /// <summary>
        /// May hold null slots, from a saved -1 or from RemoveNextFromQueue, until RefreshPositions
        /// drops them.
        /// </summary>
        public List<Ball> _queue = new List<Ball>();
        /// <summary>
        /// Fired balls that Update still handles each frame; Deserialize rebuilds it from the balls
        /// in play.
        /// </summary>
        private List<Ball> _forcedBalls = new List<Ball>(15);
        private int _ballMax;
        private DateTime _prevEmptyCheckTime;
        private int _forceCount;
        /// <summary>
        /// Deserialize sets this 75 ms ahead, and until then Update leaves the queue still;
        /// InitQueue does not touch it.
        /// </summary>
        private DateTime _ballReadyWaitTime;
        private Transform _tr;
        /// <summary>
        /// Roll that decides whether a newly queued ball is forced dark; see AppendNextToQueue.
        /// </summary>
        private RandomPercent _blackAtEndRandom;
        private int _switchCount;
        /// <summary>
        /// Idle timer for the helper highlight: Update turns help on when Check passes, and a mouse
        /// release calls Process. InitHelp resets its span from the Helper skill.
        /// </summary>
        private CheckWait _waitHelper = new CheckWait(15000);
        private bool _isHelp;
        /// <summary>
        /// False when the Helper upgrade level is -1; SetHelp then records the state but shows no
        /// particles.
        /// </summary>
        private bool _isHelpAchived;

        void Awake()
        {
            Instanse = this;
            // Cached transform, used as the parent of every ball this board creates.
            _tr = gameObject.transform;
        }

        /// <summary>
        /// Removes every entry with the same Id, not only the first; stepping i back keeps the loop
        /// on the entry that moved into the freed index.
        /// </summary>
        public void RemoveFromForcedBall(Ball removeBall)
        {
            for (int i = 0; i < _forcedBalls.Count; i++)
            {
                var ball = _forcedBalls[i];
                if (ball.Id == removeBall.Id)
                {
                    _forcedBalls.RemoveAt(i);
                    i--;
                    continue;
                }
            }
        }

        void Update()
        {
            if (!BallContainer.Instanse.IsGameBegin)
                return;

            if (_waitHelper.Check())
                SetHelp(true);

            for (var i = 0; i < _forcedBalls.Count; i++)
            {
                var ball = _forcedBalls[i];
                // Balls still marked as from the queue get their speed set again each frame, so
                // they keep a constant 1850 along CurrentDirection whatever the physics did to
                // them.
                if (ball.IsFromQueue)
                {
                    ball._rb.velocity = ball.CurrentDirection.normalized * 1850f;
                }
                else
                {
                    var passedMs = (DateTime.Now - ball.UpdatedTime).TotalMilliseconds;

                    // Once the ball has dropped the queue flag and ChangeSizeMs have passed since
                    // its UpdatedTime, its field joint size is restored, only if it is still in
                    // play, and it leaves the list; i-- then revisits the shifted entry.
                    if (passedMs > ChangeSizeMs)
                    {
                        if (ball.State == BallState.Game)
                            ball.SetFieldJointSize(true);
                        _forcedBalls.RemoveAt(i);
                        i--;
                    }
                }
            }

            // Until the queue has reached its slots nothing else runs and input is ignored. Even
            // the frame that sets IsBallReady returns, so clicks count from the next frame.
            if (!IsBallReady)
            {
                if ((DateTime.Now - _ballReadyWaitTime).TotalMilliseconds >= 0)
                {
                    OnCheckBallReady();
                }
                return;
            }

            // A press within 40 world units of a queued ball picks the nearest one, with earlier
            // slots winning ties, and swaps it with the selected ball instead of aiming.
            if (Input.GetMouseButtonDown(0) && Camera.main != null && SelectedBall != null)
            {
                Launcher.RayBegin();
                Vector3 screenPos = Input.mousePosition;
                // ScreenToWorldPoint needs a depth; 100 puts the point 100 units in front of the
                // main camera.
                screenPos.z = 100;
                Vector3 clickPos = Camera.main.ScreenToWorldPoint(screenPos);
                Ball selected = null;
                float delta = 40;
                for (var i = 0; i < _queue.Count; i++)
                {
                    if (_queue[i] == null) continue;
                    float currentDelta = Vector3.Distance(_queue[i]._tr.position, clickPos);
                    if (currentDelta < delta)
                    {
                        delta = currentDelta;
                        selected = _queue[i];
                    }
                }

                if (selected != null)
                {
                    ExchangeState(selected, SelectedBall);
                    // Makes the release that ends this press skip its shot; returning also skips
                    // aim and release handling for this frame.
                    SkipClick = true;
                    return;
                }
            }

            if (Input.GetMouseButton(0))
            {
                Launcher.RayUpdate(Input.mousePosition);
            }

            // Release restarts the idle count for help, ends the aim ray and tries to fire.
            if (Input.GetMouseButtonUp(0))
            {
                _waitHelper.Process();
                Launcher.RayEnd();
                ForceBall();
            }
        }

        /// <summary>
        /// Fires the selected ball at the mouse position, at most once per 120 ms, and counts quick
        /// shots late in the level.
        /// </summary>
        public void ForceBall()
        {
            DateTime now = DateTime.Now;
            const int delayMs = 120;
            // This runs only once LineIndex reaches MaxLineCount + 2 and BallCollection reports
            // the max types. A shot within 1000 ms (120 + 880) of the last one adds to
            // _forceCount, and a slower one resets it.
            if (BallContainer.Instanse != null && BallContainer.Instanse.LineIndex >= BallContainer.Instanse.MaxLineCount + 2)
                if (Contracts.BallCollection.IsMaxTypes())
                {
                    if ((now - _prevFire).TotalMilliseconds < delayMs + 880)
                    {
                        _forceCount++;
                    }
                    else
                    {
                        _forceCount = 0;
                    }
                }

            // The gap is measured from _prevFire, which moves only here, even if Force then
            // declines the shot.
            if ((now - _prevFire).TotalMilliseconds > delayMs && SelectedBall != null)
            {
                // The release after a swap press clears the flag and fires nothing.
                if (SkipClick)
                {
                    SkipClick = false;
                    return;
                }

                // No shots once DestroyBallMachine has begun its end-game run.
                if (DestroyBallMachine.Instanse != null && DestroyBallMachine.Instanse._endGameBegin)
                {
                    return;
                }
                ForceBall(Input.mousePosition);
                _prevFire = now;
            }
        }

        /// <summary>
        /// Restores the board from a save, looking balls up in BallCollection by id, so those balls
        /// must already be loaded.
        /// </summary>
        public void Deserialize(SaveGameInfo info)
        {
            ForceMax = info.ForceMax;
            _ballMax = info.BallMax;
            ForceCount = info.ForceCount;
            SelectedBall = info.SelectedBall == -1 ? null : BallCollection.Balls[info.SelectedBall];
            // IsBallReady is not taken from the save; the queue is moved into its slots again,
            // starting 75 ms from now.
            IsBallReady = false;
            _switchCount = info.SwitchCount;
            _ballReadyWaitTime = DateTime.Now.AddMilliseconds(75);
            _queue.Clear();
            for (var i = 0; i < info.Queue.Count; i++)
            {
                // -1 marks an empty slot, stored by SerializeTo for a null entry.
                var ballId = info.Queue[i];
                // With a ball selected, NextQueueBall does not run to clear empty slots, so they
                // are left out here; the queue refills once its balls are in place.
                if (ballId != -1 || SelectedBall == null)
                    _queue.Add(ballId == -1 ? null : BallCollection.Balls[ballId]);
            }

            // With no ball selected, the front of the queue is promoted, which also drops null
            // slots and refills the queue.
            if (SelectedBall == null)
                NextQueueBall();
            _forcedBalls.Clear();
            // Balls in play that still carry the queue flag were in flight when saved, so Update
            // keeps driving them.
            for (int i = 0; i < BallCollection.Balls.Length; i++)
            {
                Ball ball = BallCollection.Balls[i];
                if (ball != null && ball.State == BallState.Game && ball.IsFromQueue)
                {
                    _forcedBalls.Add(ball);
                }
            }

            SkipClick = false;
            InitRandom();
            RefreshSwitchCountText();
            InitHelp();
        }

        /// <summary>
        /// Mirrors Deserialize, writing -1 for a missing selected ball or an empty queue slot; the
        /// saved IsBallReady is not read back.
        /// </summary>
        public void SerializeTo(SaveGameInfo info)
        {
            info.ForceMax = ForceMax;
            info.BallMax = _ballMax;
            info.ForceCount = ForceCount;
            info.SelectedBall = SelectedBall == null ? -1 : SelectedBall.Id;
            info.IsBallReady = IsBallReady;
            info.SwitchCount = _switchCount;
            info.Queue = new List<int>();
            for (var i = 0; i < _queue.Count; i++)
            {
                info.Queue.Add(_queue[i] == null ? -1 : _queue[i].Id);
            }
        }

        /// <summary>
        /// Nothing changes if the ball refuses the shot. Otherwise the ball is tracked as fired,
        /// its special charge is paid, the next ball is promoted and the line counter advances.
        /// </summary>
        public void ForceBall(Vector2 screenPos)
        {
            if (!SelectedBall.Force(GameCamera, screenPos))
                return;

            SetHelp(false);
            _forcedBalls.Add(SelectedBall);
            // The special shot goes ahead even when the charge can't be spent; only the button
            // count and the quest update wait on a successful spend.
            switch (SelectedBall.SpecState)
            {
                case SpecState.SpecBomb:
                    if (CurrencyTool.SpendCurrency("Game", CurrencyType.Bomb, 1))
                    {
                        BombButton.FireButton.RefreshCount();
                        QuestPrefs.GetQuestsState().OnBombUsed();
                    }
                    break;
                case SpecState.SpecElectro:
                    if (CurrencyTool.SpendCurrency("Game", CurrencyType.Electro, 1))
                    {
                        BombButton.ElectroButton.RefreshCount();
                        QuestPrefs.GetQuestsState().OnBombUsed();
                    }
                    break;
                case SpecState.Multy:
                    if (CurrencyTool.SpendCurrency("Game", CurrencyType.Multy, 1))
                    {
                        BombButton.MultyButton.RefreshCount();
                        QuestPrefs.GetQuestsState().OnBombUsed();
                    }                        
                    break;
                        
            }

            GameFrame.Instanse.HideCancelButton();
            GameFrame.Instanse.HideBombButtons();
            SelectedBall = null;
            NextQueueBall();

            // Example: ForceMax 5, press visible and 2 game types give min(5, max(3, 2)) = 3, so
            // ForceCount 0 and 1 are advanced, and at 2 a line is added instead.
            var maxForceInc = ForceMax;
            if (BallContainer.Instanse.IsPressVisible())
            {
                maxForceInc = Math.Min(ForceMax, Math.Max(3, BallCollection.GetGameTypesCount()));
            }

            // ForceCount is not advanced on a shot that adds a line; with maxForceInc 1, every
            // shot adds one.
            if (ForceCount % maxForceInc == maxForceInc - 1)
            {
                BallContainer.Instanse.AppendLine(false);
            }
            else
            {
                ForceCount++;
            }
        }

        /// <summary>
        /// No-op without a selected ball; any state but Simple marks it as a forced special ball.
        /// </summary>
        public void SetCurrentSpecType(SpecState state)
        {
            if (SelectedBall == null) return;
            SelectedBall.SetSpecState(state);
            SelectedBall.IsForseSpecBall = state != SpecState.Simple;
        }

        /// <summary>
        /// Clears every queue slot holding typeId, rendering those balls dead, and also drops the
        /// selected ball if it matches. The slots are left null for RefreshAfterDelete to compact.
        /// </summary>
        public void RemoveNextFromQueue(int typeId)
        {
            for (int i = 0; i < _queue.Count; i++)
            {
                Ball ball = _queue[i];
                // Null slots fall through and simply stay null.
                if (ball != null && ball.TypeId != typeId)
                    continue;
                
                if (ball != null)
                    ball.Joints.RenderAsDead(SpecState.Simple, false);
                _queue[i] = null;
            }
            if (SelectedBall != null && SelectedBall.TypeId == typeId)
            {
                SelectedBall.Joints.RenderAsDead(SpecState.Simple, false);
                SelectedBall = null;
            }
        }

        /// <summary>
        /// Run after RemoveNextFromQueue: compacts and refills the queue, then promotes a ball if
        /// the selected one was removed.
        /// </summary>
        public void RefreshAfterDelete()
        {
            RefreshPositions();
            if (SelectedBall == null)
                NextQueueBall();
        }

        private void InitRandom()
        {
            // Built from the level's black-at-end count and seeded with the level number.
            _blackAtEndRandom = new RandomPercent(1, GamePrefs.GetCurrentBlackAtEndCount(GamePrefs.SelectedLevel));
            _blackAtEndRandom.SetSeed(GamePrefs.SelectedLevel);
        }

        /// <summary>
        /// Sets up a fresh level: a new selected ball at BallSource and QueueCount balls at
        /// BeginPoses, which OnCheckBallReady then slides to Poses.
        /// </summary>
        public void InitQueue()
        {
            InitRandom();
            SelectedBall = null;
            _forcedBalls.Clear();
            ForceMax = GamePrefs.GetCurrentForceMax(GamePrefs.SelectedLevel);
            _ballMax = 0;
            ForceCount = 0;
            IsBallReady = false;
            _queue.Clear();
            SelectedBall = BallContainer.Instanse.CreateBall(
                Instanse.BallSource.position, _tr, BallState.Queue,
                SpecState.Simple);
            SelectedBall.SetLayer(LayerType.Queued);
            for (int i = 0; i < QueueCount; i++)
            {
                AppendNextToQueue(BeginPoses[i].position);
            }

            SkipClick = false;
            // The number of swaps allowed this level comes from the BallSwitcher skill value.
            _switchCount = PokemonTool.GetCurrentLevelSkillValue(GameIntegration.GoogleSheets.NeonBallsDB.Enums.PokemonType.BallSwitcher);
            RefreshSwitchCountText();
            InitHelp();
        }

        /// <summary>
        /// Each call moves every queued ball up to 200 units per second toward its slot in Poses,
        /// turning it by its x position. Only when all are within 0.1 does it snap them with
        /// RefreshPositions and set IsBallReady; it expects no null slots in the queue.
        /// </summary>
        public void OnCheckBallReady()
        {
            for (int i = 0; i < _queue.Count; i++)
            {
                var pos = Vector3.MoveTowards(_queue[i].GetWorldPosition(), Poses[i].position, Time.deltaTime * 200);
                _queue[i].SetPosition(pos);
                _queue[i].SetRotation(Quaternion.AngleAxis(pos.x * -Mathf.PI / 1.5f, Vector3.forward));
            }

            for (int i = 0; i < _queue.Count; i++)
                if (Vector3.Distance(_queue[i].GetWorldPosition(), Poses[i].position) > 0.1f)
                    return;

            RefreshPositions();
            IsBallReady = true;
        }

        /// <summary>
        /// Loops because the front slot may be null: each pass takes the front, drops nulls and
        /// refills to QueueCount, so the loop ends on the first real ball. It expects at least one
        /// entry in _queue on the first pass.
        /// </summary>
        public void NextQueueBall()
        {
            while (SelectedBall == null)
            {
                Ball nextBall = _queue[0];
                if (nextBall != null)
                    nextBall.SetLayer(LayerType.Queued);
                SelectedBall = nextBall;
                _queue.RemoveAt(0);
                RefreshPositions();
            }
        }

        /// <summary>
        /// Drops null slots and balls that have left the Queue state, appends new balls at the
        /// origin until QueueCount is reached, then snaps each to its slot.
        /// </summary>
        private void RefreshPositions()
        {
            for (var i = 0; i < _queue.Count; i++)
            {
                if (_queue[i] == null || _queue[i].State != BallState.Queue)
                {
                    _queue.RemoveAt(i);
                    i--;
                }
            }

            while (_queue.Count < QueueCount)
            {
                AppendNextToQueue(Vector3.zero);
            }

            for (int i = 0; i < _queue.Count; i++)
            {
                _queue[i].SetPosition(Poses[i].position);
            }
        }

        private void InitHelp()
        {
            // Help appears after the Helper skill value, in seconds, passes without a release.
            _waitHelper.Reinit(PokemonTool.GetCurrentLevelSkillValue(GameIntegration.GoogleSheets.NeonBallsDB.Enums.PokemonType.Helper) * 1000);
            _isHelp = false;
            _isHelpAchived = PokemonTool.UpgradeLevel.GetValue(GameIntegration.GoogleSheets.NeonBallsDB.Enums.PokemonType.Helper) != -1;
        }

        /// <summary>
        /// Repeated calls with the same state return at once. Turning help off stops the help
        /// particles on all balls; turning it on plays them on balls of the selected ball's type
        /// that are not queued.
        /// </summary>
        private void SetHelp(bool isHelp)
        {
            if (_isHelp == isHelp)
                return;
            _isHelp = isHelp;
            if (!_isHelpAchived)
                return;
            if (!isHelp)
            {
                for (int i = 0; i < BallCollection.Balls.Length; i++)
                {
                    Ball ball = BallCollection.Balls[i];
                    if (ball != null)
                        ball.HelpParticle.Stop();
                }
            }
            else
            {
                // With no selected ball nothing is lit, though _isHelp already reads true.
                if (SelectedBall == null)
                    return;
                var typeId = SelectedBall.TypeId;
                for (int i = 0; i < BallCollection.Balls.Length; i++)
                {
                    Ball ball = BallCollection.Balls[i];
                    if (ball != null && ball.TypeId == typeId && ball.State != BallState.Queue)
                        ball.HelpParticle.Play();
                }
            }
        }

        private void RefreshSwitchCountText()
        {
            SwitchCountText.text = _switchCount.ToString();
        }

        /// <summary>
        /// Swaps type, colors and special state between the two balls, leaving the objects where
        /// they are. The swap is refused with a warning animation and sound when no switches are
        /// left or both balls share a type.
        /// </summary>
        private void ExchangeState(Ball ball1, Ball ball2)
        {
            if (_switchCount < 1 || ball1.TypeId == ball2.TypeId)
            {
                SwitchNotExistsAnimation.Play();
                AudioAccess.PlaySound(SoundType.SwitchQueueDisabled);
                return;
            }

            var typeId = ball1.TypeId;
            var color = ball1.BallColor;
            var shadowColor = ball1.ShadowColor;
            var specState = ball1.SpecState;

            ball1.ChangeColor(ball2.TypeId, ball2.BallColor, ball2.ShadowColor, ball2.SpecState);
            ball2.ChangeColor(typeId, color, shadowColor, specState);

            _switchCount--;
            RefreshSwitchCountText();
            AudioAccess.PlaySound(SoundType.SwitchQueue);
        }

        private void AppendNextToQueue(Vector3 pos)
        {
            var isForceDark = false;
            if (BallContainer.Instanse.IsPressVisible() && BallCollection.GameCount < 28 && _blackAtEndRandom.IsGoodTry())
            {
                isForceDark = true;
            }
            
            Ball nextBall = BallContainer.Instanse.CreateBall(pos, _tr, BallState.Queue, SpecState.Simple, isForceDark: isForceDark);
            // Queued balls use the Queue layer; the selected ball is switched to Queued.
            nextBall.SetLayer(LayerType.Queue);
            _queue.Add(nextBall);
        }
    }
}
