/*
 * Builds and drives the playing field. BeginGame sets up the random type generators, the row limit
 * and the dark and glass template series, then stacks the level's rows, while Deserialize restores
 * the same state from a save. AppendLine adds one offset row of six or seven balls at rising Y.
 * Update steps BallCollection, eases the camera after the newest row and ticks the two machines
 * made in Start, while FixedUpdate tilts gravity from the accelerometer. Serialize and Deserialize
 * mirror each other, storing previous-row balls by Id, and EndGame settles hearts, win and loss
 * counters and shows the result form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Game.Contracts;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Tools;
using Assets.GameIntegration.Access;
using UnityEngine;
using Assets.Game.Enums;
using Assets.Game.UI.Tests;
using System.Linq;
using Assets.Game.Core;
using Assets.Game.Queue;
using Assets.Game.UI;
using Assets.Game.UI.Controls;
using Assets.Game.Enviroments;
using Assets.Game.Machines;
using Assets.Game.Machines.Base;
using LogType = UnityEngine.LogType;

public class BallContainer : MonoBehaviour
{
    private bool _isGameBegin;
    /// <summary>
    /// Indexed by (byte)state in CreateBall: BeginGame puts the Game generator in slot 1 and the
    /// Queue one in slot 0. Only BeginGame or Deserialize create it, so Serialize needs one of them
    /// to run first.
    /// </summary>
    private RandomBalls[] _randoms;
    /// <summary>
    /// Y of the newest row; -1 before the first one.
    /// </summary>
    private float _currentYPosition = -1;
    /// <summary>
    /// Newest row's balls by column, null for an empty cell.
    /// </summary>
    private Ball[] _prevLine = new Ball[8];
    /// <summary>
    /// Type id per column of the newest row, 7 for an empty column.
    /// </summary>
    private int[] _prevTypes = new int[8];
    /// <summary>
    /// Template row scratch: 1 plain ball, 2 glass, 3 dark.
    /// </summary>
    private byte[] _lineRow = new byte[7];
    public Transform _tr;

    public static DateTime GameBeginTime;

    #region Mechanics
    private SpecBallMachine _specBallTickMachine;
    private DestroyBallMachine _destroyBallMachine;

    #endregion

    #region Seven Methods

    private bool _isSevenLevel;
    /// <summary>
    /// Whether the next row has seven balls; AppendLine flips it, so rows alternate seven and six.
    /// </summary>
    private bool _isSeven;

    #endregion

    #region BlackLogic

    private int _maxBlackBallsCount;

    #endregion

    #region Level

    /// <summary>
    /// Row limit: AppendLine darkens rows once LineIndex reaches it and IsPressVisible turns true;
    /// BeginGame derives it, template rows included.
    /// </summary>
    public int MaxLineCount;
    public int LineIndex;
    public GameObject BallPrefub; //шаблон шарика для инстанцирования
    public float StartY;  //отступ первой параллели от 0 по Y
    public int BallSize; //размер шара
    public float CameraSpeed;
    public ExplosionContainer Explosions;
    public Transform CameraTr;
    public PointBar PointBar;
    [Mapping(AbsolutePath = "Main Camera/UI/Background/Field/LeftWallPrefub")]
    [SerializeField]
    private Transform _leftWall;
    [Mapping(AbsolutePath = "Main Camera/UI/Background/Field/RightWallPrefub")]
    [SerializeField]
    private Transform _rightWall;

    #endregion

    #region Rendering

    public Canvas Canv;
    public Sprite[] BallSprites;
    /// <summary>
    /// Indexed by TypeId; CreateBall uses type 7 for dark balls (black here) and 9 for glass ones.
    /// </summary>
    public Color[] Colors = { Color.green, new Color(69f / 255, 69f / 255, 1), new Color(1f, 140f / 255, 0), Color.red, Color.magenta, Color.yellow, Color.white, Color.black, Color.gray, new Color(159f / 255, 121f / 255, 238f / 255), Color.gray };
    public Color[] ShadowColors = { Color.green, new Color(69f / 255, 69f / 255, 1), new Color(1f, 140f / 255, 0), Color.red, Color.magenta, Color.yellow, Color.white, Color.black, Color.gray, new Color(159f / 255, 121f / 255, 238f / 255), Color.gray };

    // дополнительные модели внешнего вида
    public Sprite BombSpriteOn;
    public Sprite BombSpriteOff;
    public Sprite ElectoSpriteOn;
    public Sprite ElectoSpriteOff;

    public static Color[] InnerColor = new Color[]
    {
        new Color(25f / 255, 34f / 255, 0),
        new Color(9f / 255, 0, 79f / 255),
        new Color(45f / 255, 20f / 255, 0f),
        new Color(62f /255, 0, 0),
        new Color(47f / 255, 1f/ 255, 45f / 255),
        new Color(32f / 255, 30f / 255, 8f / 255),
        new Color(32f / 255, 32f / 255, 32f / 255),
        Color.black
    };

    #endregion

    private List<MachineBase> _machines = new List<MachineBase>();

    /// <summary>
    /// Dark and glass series, laid by AppendLine one per equal part of MaxLineCount.
    /// </summary>
    private List<TemplateInfo> _glassTemplates = new List<TemplateInfo>();
    
    public bool IsGameBegin
    {
        get { return _isGameBegin && !BallCollection.IsFreeze; }
        set { _isGameBegin = value; }
    }

    void Start()
    {
        Instanse = this;
        // Rounds half to even: size 45 at scale 0.5 gives 22.
        BallSize = Convert.ToInt32(Math.Round((BallSize * GlobalTool.GetScale()), MidpointRounding.ToEven));
        GamePrefs.Init();
        _tr = gameObject.transform;

        _machines.Clear();
        _specBallTickMachine = new SpecBallMachine();
        _destroyBallMachine = new DestroyBallMachine();
        _machines.Add(_specBallTickMachine);
        _machines.Add(_destroyBallMachine);

        IsGameBegin = false;
    }

    void FixedUpdate()
    {
        // While the launcher ball is ready, gravity pulls 26 toward +Y, where rows stack, with x
        // from device tilt: normalized x 0.5 gives 13, range -26 to 26.
        if (QueueBoard.Instanse.IsBallReady)
        {
            float xValue = Input.acceleration.normalized.x * 26;
            Physics2D.gravity = new Vector2(xValue, 26);
        }
    }

    void Update()
    {
        if (IsGameBegin)
        {
            BallCollection.NextInit();
            SetCameraPosition(true);
            // One timestamp is shared by every machine this frame, ticked in list order.
            var date = DateTime.Now;
            for (int i = 0; i < _machines.Count; i++)
            {
                _machines[i].OnUpdate(date);
            }
        }
    }

    public void Deserialize(SaveGameInfo info)
    {
        CameraTr.position = info.CameraPosition;
        // Balls come back before _prevLine, which finds them in BallCollection.Balls by saved Id,
        // -1 for empty.
        BallCollection.Deserialize(info, _tr, BallSize);
        _currentYPosition = info.CurrentYPosition;
        _isSeven = info.IsSeven;
        // Must precede CalcAdditionalTemplates, which reads it for the dark series.
        _maxBlackBallsCount = info.MaxBlackBallsCount;
        MaxLineCount = info.MaxLineCount;
        LineIndex = info.LineIndex;
        GamePrefs.SelectedLevel = info.LevelIndex;
        for (int i = 0; i < _prevTypes.Length; i++)
        {
            _prevTypes[i] = info.PrevTypes[i];
        }
        for (int i = 0; i < _prevLine.Length; i++)
        {
            _prevLine[i] = info.PrevLine[i] == -1 ? null : BallCollection.Balls[info.PrevLine[i]];
        }
        _randoms = new RandomBalls[2];
        for (int i = 0; i < info.Randoms.Count; i++)
        {
            _randoms[i] = RandomBalls.Deserialize(info.Randoms[i]);
        }

        PointBar.Deserialize(info);
        QueueBoard.Instanse.Deserialize(info);

        Assets.Game.UI.Frames.FrameCanvasSystem.Instanse.ShowGameForm();

        var level = GamePrefs.GetLevel(info.LevelIndex);
        // Recomputed from the level while _isSeven is restored as saved, so row parity carries on.
        _isSevenLevel = level.Rows.Count%2 == 1;
        IsGameBegin = true;

        // Templates are rebuilt, not loaded; their order choice is seeded by level index and
        // repeats.
        CalcAdditionalTemplates(level, info.LevelIndex);
        if (_destroyBallMachine != null)
        {
            _destroyBallMachine.OnStartGame();
        }

        if (AdHelper.ShowInterstetial())
        {
        }

        GameBeginTime = DateTime.Now;
    }
    
    public SaveGameInfo Serialize()
    {
        SaveGameInfo info = new SaveGameInfo
        {
            CurrentYPosition = _currentYPosition,
            PrevTypes = new List<int>(_prevTypes),
            IsSeven = _isSeven,
            BlackBallsCount = 0,
            MaxBlackBallsCount = _maxBlackBallsCount,
            MaxLineCount = MaxLineCount,
            LineIndex = LineIndex,
            CameraPosition = CameraTr.position,
            LevelIndex = GamePrefs.SelectedLevel
        };

        // Stored by Id with -1 for empty, the form Deserialize reads back.
        info.PrevLine = new List<int>();
        for (int i = 0; i < _prevLine.Length; i++)
        {
            info.PrevLine.Add(_prevLine[i] == null ? -1 : _prevLine[i].Id);
        }
        info.Randoms = new List<RandomInfo>();
        for (int i = 0; i < _randoms.Length; i++)
        {
            info.Randoms.Add(_randoms[i].Serialize());
        }

        BallCollection.SerializeTo(info);
        PointBar.SerializeTo(info);
        QueueBoard.Instanse.SerializeTo(info);

        if (_destroyBallMachine != null && _destroyBallMachine.Counter != null)
        {
            _destroyBallMachine.Counter.ApplyToQuest();
        }
        
        return info;
    }

    public void BeginGame(bool isFromLevels = false)
    {
        // On a reported heart loss nothing is set up.
        if (Assets.Game.UI.Frames.FrameCanvasSystem.Instanse.CheckHeartsLoss())
        {
            return;
        }
        IsGameBegin = true;

        if (_destroyBallMachine != null)
        {
            _destroyBallMachine.OnStartGame();
        }
        // Gravity starts straight toward +Y; FixedUpdate tilts it only while a ball is ready.
        Physics2D.gravity = new Vector2(0, 26);
        for (int i = 0; i < _prevLine.Length; i++)
        {
            _prevLine[i] = null;
            // 7 marks every column empty before the first level row.
            _prevTypes[i] = 7;
        }

        Assets.Game.UI.Frames.FrameCanvasSystem.Instanse.ShowGameForm();
        int level = GamePrefs.SelectedLevel;
        int realLevel = level;
        // Level 3 seeds its generators with 403; everything else still uses level.
        if (level == 3) realLevel += 400;

        _randoms = new RandomBalls[2];
        _randoms[1] = new RandomBalls(realLevel, BallState.Game, GamePrefs.GetCurrentTypesCount(GamePrefs.SelectedLevel));
        _randoms[0] = new RandomBalls(realLevel, BallState.Queue, GamePrefs.GetCurrentTypesCount(GamePrefs.SelectedLevel), new RandomBalls(realLevel, BallState.Game, GamePrefs.GetCurrentTypesCount(GamePrefs.SelectedLevel)));
        _currentYPosition = -1;
        LineIndex = 0;

        var currentLevel = GamePrefs.GetLevel(level);
        var additionalCount = 0;
        var starCount = GamePrefs.GetLevels()[level];
        // Levels already won with one or two stars get 3 to 7 extra rows, as Range's int max is
        // exclusive.
        if (starCount > 0 && starCount < 3)
        {
            additionalCount = UnityEngine.Random.Range(3, 8);
        }

        // Both bounds rise by one every 16 levels and are capped; level 20 gives Next(4, 6), so 4
        // or 5, the same pick each time for that seed.
        int rangeBegin = Math.Min(5, (3 + Mathf.FloorToInt(level / 16)));
        int rangeEnd = Math.Min(9, (5 + Mathf.FloorToInt(level / 16)));
        MaxLineCount = new System.Random(level).Next(rangeBegin, rangeEnd) + currentLevel.Rows.Count + additionalCount;
        // ballCount includes the extra rows; originalBallCount leaves them out and feeds only the
        // first-time score target. Neither counts template rows, which are added afterwards.
        int ballCount = CalcBallCount(currentLevel.BallCount, (MaxLineCount - currentLevel.Rows.Count));
        int originalBallCount = CalcBallCount(currentLevel.BallCount, (MaxLineCount - currentLevel.Rows.Count - additionalCount));

        _maxBlackBallsCount = GamePrefs.GetCurrentBlackBallCount(GamePrefs.SelectedLevel);
        // Needs _maxBlackBallsCount from above; MaxLineCount must be final before any AppendLine,
        // which splits it into template parts and darkens rows past it.
        CalcAdditionalTemplates(currentLevel, level);

        if (_glassTemplates.Count > 0)
        {
            int tailRowCount = 0;
            for (int i = 0; i < _glassTemplates.Count; i++)
            {
                tailRowCount += _glassTemplates[i].RowCount;
            }
            MaxLineCount += tailRowCount;
        }

        // Starting at the level's parity gives the last level row seven balls and the next row
        // six: three rows go 7, 6, 7, four go 6, 7, 6, 7.
        _isSevenLevel = currentLevel.Rows.Count % 2 == 1;
        _isSeven = _isSevenLevel;
        for (int i = 0; i < currentLevel.Rows.Count; i++)
        {
            AppendLine(true, currentLevel.Rows[i]);
        }

        CameraTr.position = new Vector3(0, 0, -100);
        var score = GamePrefs.GetLevelScore(level);
        // The target is computed and saved only on a first play.
        if (score == 0)
        {
            var modifier = GamePrefs.GetCurrentScoreModifier(level);
            // Rounds to a multiple of 5, then adds a fifth: 60 balls at modifier 2 give 120, plus
            // 24, so 144.
            score = Convert.ToInt32((originalBallCount*modifier)/5)*5;
            score += Convert.ToInt32(score*0.2f);
            GamePrefs.SaveLevelScore(level, score);
            FirebaseTool.LogLevelBegin(level);
        }
        
        int maxSeconds = GamePrefs.GetTimeSeconds(score);
        PointBar.BeginGame(ballCount, score, maxSeconds, isFromLevels);
        QueueBoard.Instanse.InitQueue();
        GamePrefs.DeleteSavedGame();
        if (AdHelper.ShowInterstetial())
        {
        }

        GameBeginTime = DateTime.Now;
    }

    private void CalcAdditionalTemplates(LevelContract level, int levelIndex)
    {
        _glassTemplates.Clear();
        try
        {
            // Seeded by level index, so a level always gets the same order: 0 puts the dark series
            // first, 1 the glass.
            var toChose = new System.Random(levelIndex).Next(0, 2);
            if (toChose == 0)
            {
                AppendDarkTemplate();
                AppendGlassTemplate(levelIndex);
            }
            else
            {
                AppendGlassTemplate(levelIndex);
                AppendDarkTemplate();
            }
        }
        catch (Exception e)
        {
            // Failures are logged and reported; templates added before one stay in the list.
            Debug.Log(e.Message);
            FirebaseTool.HandleException(e.Message, e.StackTrace, LogType.Exception);
        }
    }

    private int CalcBallCount(int levelBallCount, int maxLineCount)
    {
        // Half the rows hold six balls, half seven; Convert.ToInt32 rounds half to even. For 5
        // rows and level count 10: 15 + 18 (from 17.5) + 10, plus 0.7 × force max × rows.
        float halfLineCount = (maxLineCount / 2f);
        return Convert.ToInt32(halfLineCount * 6) + Convert.ToInt32(halfLineCount * 7) + levelBallCount + Convert.ToInt32(GamePrefs.GetCurrentForceMax(GamePrefs.SelectedLevel) * maxLineCount*0.7f);
    }

    public void OnGameEnd()
    {
        if (_destroyBallMachine != null && _destroyBallMachine.Counter != null)
        {
            _destroyBallMachine.Counter.ApplyToQuest();
        }
        BallCollection.RenderAllAsDead();
        if (QueueBoard.Instanse != null)
        {
            QueueBoard.Instanse.Launcher.RayEnd();
        }
        if (ComboBehaviour.Instanse != null)
        {
            ComboBehaviour.Instanse.Stop();
        }
        if (Modifier.Instanse != null)
        {
            Modifier.Instanse.Stop();
        }
    }

    public void EndGame(bool isLose = false)
    {
        OnGameEnd();
        IsGameBegin = false;
        GamePrefs.DeleteSavedGame();
        // Test mode leaves hearts, counters and result forms alone.
        if (TestAutoLevelFrame.IsTest)
        {
            return;
        }
        // Zero stars is a loss even without isLose; TimeLostCount grows only on a timed level
        // whose time ran out.
        if (isLose || PointBar.StarCount == 0)
        {
            GamePrefs.RemoveHeart();
            GamePrefs.FullWinCount = 0;
            GamePrefs.WinCount = 0;
            GamePrefs.LostCount++;
            if (GamePrefs.IsTimeLevel(GamePrefs.SelectedLevel))
            {
                if (PointBar.IsTimeExpired())
                {
                    GamePrefs.TimeLostCount++;
                }
            }
            
            Assets.Game.UI.Animations.FadeAnimation.Instanse.ShowLoseForm();
        }
        else
        {
            //saving
            GamePrefs.UpdateSeconds(GamePrefs.SelectedLevel, Mathf.Min(PointBar.GetMaxScore(), PointBar.GetScore()), PointBar.Seconds, PointBar.MaxSeconds);
            // A win clears loss counters; WinCount is a three-star streak, reset by any lower win.
            GamePrefs.LostCount = 0;
            GamePrefs.TimeLostCount = 0;
            GamePrefs.FullWinCount++;
            if (PointBar.StarCount == 3)
            {
                GamePrefs.WinCount++;
            }
            else
            {
                GamePrefs.WinCount = 0;
            }
            Assets.Game.UI.Animations.FadeAnimation.Instanse.ShowWinForm();
        }
    }

    public bool IsCameraPositionChange()
    {
        // Follow pauses while the main camera shakes its local position.
        if (CameraShake.CameraShaker.IsShake) return false;
        return _currentYPosition >= CameraTr.position.y + StartY;
    }

    private void SetCameraPosition(bool isLerp)
    {
        if (IsCameraPositionChange())
        {
            var cameraPos = CameraTr.position;
            // Moves a CameraSpeed * deltaTime fraction toward two ball sizes past the switch
            // point, but only while IsCameraPositionChange holds: row Y 500, StartY 100, size 40
            // aims at 480 and stops just past 400.
            CameraTr.position = Vector3.Lerp(CameraTr.position, new Vector3(cameraPos.x, _currentYPosition - StartY + BallSize * 2, cameraPos.z), CameraSpeed * Time.deltaTime);
        }
    }

    public void TryAppendToDelete(int count, Ball ball)
    {
        // Only groups of three or more reach the destroy machine.
        if (count > 2)
        {
            if (_destroyBallMachine != null)
            {
                _destroyBallMachine.AppendToDestroy(ball);
            }
        }
    }

    public void AppendExplosion(Vector3 pos, SpecState spec)
    {
        Explosions.Explosion(spec, pos, Color.white);
    }
    
    public static BallContainer Instanse;

    public bool IsPressVisible()
    {
        return LineIndex >= MaxLineCount;
    }

    public bool IsGlassPrevLine()
    {
        for (int i = 0; i < _prevLine.Length; i++)
        {
            if (_prevLine[i] != null && _prevLine[i].State == BallState.Glass)
            {
                return true;
            }
        }
        return false;
    }

    private void AppendDarkTemplate()
    {
        if (_maxBlackBallsCount < 1) return;
        _glassTemplates.Add(new TemplateInfo()
        {
            Template = TemplatesTool.GetBlackTemplate(_maxBlackBallsCount), 
            Type = BallState.Dark
        });
    }

    private void AppendGlassTemplate(int levelIndex)
    {
        _glassTemplates.Add(new TemplateInfo()
        {
            Template = TemplatesTool.GetGlassTemplates(levelIndex),
            Type = BallState.Glass
        });
    }
    
    public void AppendLine(bool isBegin = false, byte[] row = null)
    {
        // Y uses the old LineIndex, raised right after, so below LineIndex is this row's index
        // plus one.
        IncrementYPosition();
        int count = _isSeven ? 7 : 6;
        #region seria templates

        if (_glassTemplates.Count > 0)
        {
            // MaxLineCount splits into Count + 1 parts, the first left free: 30 rows and two
            // series give part 10, series 0 from LineIndex 10, series 1 from 20, none from 30.
            int part = MaxLineCount / (_glassTemplates.Count + 1);
            if (LineIndex >= part)
            {
                int seriaIndex = (int)Mathf.Floor(LineIndex/ part) - 1;
                var beginIndex = (seriaIndex + 1)*part;
                if (seriaIndex < _glassTemplates.Count)
                {
                    var templateInfo = _glassTemplates[seriaIndex];
                    int index = LineIndex - (seriaIndex + 1)*part;
                    // The template's second index picks the row; this shift puts its row 0 on a
                    // seven-ball row: on an odd-row level with part 10, LineIndex 10 is a six-ball
                    // row and gets -1, LineIndex 11 gets 0.
                    if ((_isSevenLevel && beginIndex % 2 == 0 || !_isSevenLevel && beginIndex % 2 == 1))
                    {
                        index--;
                    }
                    // Inside the template every cell holds a ball, plain unless marked glass or
                    // dark; outside it, the passed row stays.
                    if (index >= 0 && index < templateInfo.Template.GetLength(1))
                    {
                        for (int i = 0; i < _lineRow.Length; i++)
                        {
                            _lineRow[i] = 1;
                        }
                        for (int i = 0; i < templateInfo.Template.GetLength(0); i++)
                        {
                            if (templateInfo.Template[i, index] == 1)
                            {
                                if (templateInfo.Type == BallState.Glass)
                                {
                                    _lineRow[i] = 2;
                                }
                                else if (templateInfo.Type == BallState.Dark)
                                {
                                    _lineRow[i] = 3;
                                }
                            }
                        }
                        row = _lineRow;
                    }
                }
            }
        }
        #endregion

        // Centres the row on x = 0: at size 40, seven balls start at -120, six at -100.
        float x = count * BallSize / -2.0f + BallSize / 2;
        // Every previous-row ball leaves kinematic before any runs CheckKineticBalls; then the
        // slots clear.
        for (int i = 0; i < _prevLine.Length; i++)
        {
            if (_prevLine[i] != null)
            {
                _prevLine[i].SetAsKinematic(false, false);
            }
        }
        for (int i = 0; i < _prevLine.Length; i++)
        {
            if (_prevLine[i] != null)
            {
                _prevLine[i].CheckKineticBalls();
            }
            _prevLine[i] = null;
        }
        for (int i = 0; i < count; i++)
        {
            // _prevTypes trails one column: when ball i is made, entries before i hold the new
            // row, entries from i on the previous one.
            if (i > 0)
            {
                if (_prevLine[i - 1] != null)
                {
                    _prevTypes[i - 1] = _prevLine[i - 1].TypeId;
                }
                else
                {
                    _prevTypes[i - 1] = 7;
                }
            }
            // No row means a plain ball in each cell; a 0 leaves the cell empty.
            if (row == null || row[i] > 0)
            {
                BallState state = BallState.Game;
                if (row != null)
                {
                    if (row[i] == 2)
                    {
                        state = BallState.Glass;
                    }
                    else if (row[i] == 3)
                    {
                        state = BallState.Dark;
                    }
                }
                // As LineIndex is already raised, rows from zero-based index MaxLineCount - 1 on
                // are dark, empty cells aside.
                if (LineIndex >= MaxLineCount)
                {
                    state = BallState.Dark;
                }
                // Neighbour types go only to level rows.
                var ball = CreateBallInContainer(new Vector3(x, _currentYPosition, 0), state, SpecState.Simple, (isBegin ? _prevTypes : null), i);
                ball.SetAsKinematic(true, false);
                _prevLine[i] = ball;
            }
            else
            {
                _prevLine[i] = null;
            }
            x += BallSize;
        }
        if (_prevLine[count - 1] != null)
        {
            _prevTypes[count - 1] = _prevLine[count - 1].TypeId;
        }
        else
        {
            _prevTypes[count - 1] = 7;
        }
        _isSeven = !_isSeven;
        QueueBoard.Instanse.ForceCount = 0;
        if (!isBegin)
        {
            // No sound for level rows or within 500 ms of GameBeginTime.
            if ((DateTime.Now - GameBeginTime).TotalMilliseconds > 500)
            {
                AudioAccess.PlaySound(SoundType.NextFloor, false);
            }
        }
    }

    public Ball CreateBallInContainer(Vector3 pos, BallState state, SpecState specState, int[] types, int index)
    {
        return CreateBall(pos, _tr, state, specState, types, index);
    }

    public Ball CreateBall(Vector3 pos, Transform parent, BallState state, SpecState specState, int[] types = null, int index = 0, bool isForceDark = false)
    {
        int type;
        // Forced dark and dark give type 7, glass 9; other states draw from _randoms at their
        // state's index, with IsPressVisible and neighbour types.
        if (isForceDark)
        {
            type = 7;
        }
        else
        {
            switch (state)
            {
                case BallState.Dark:
                    type = 7;
                    break;
                case BallState.Glass:
                    type = 9;
                    break;
                default:
                    type = _randoms[(byte)state].NextTypeId(IsPressVisible(), types, index);
                    break;
            }
        }
        
        var ball = BallCollection.Create(state, pos, type, true);
        ball.SetPosition(parent, pos, BallSize, Colors[ball.TypeId], ShadowColors[ball.TypeId], specState);
        return ball;
    }
    
    private void IncrementYPosition()
    {
        // Offset rows sit sqrt(size² - (size/2)²) apart: size 40 gives sqrt(1200), about 34.64 per
        // row above StartY.
        _currentYPosition = (float)Math.Sqrt(Math.Pow(BallSize, 2) - Math.Pow(BallSize / 2, 2)) * LineIndex + StartY;
        LineIndex++;
    }
}
