/*
 * Runs the level selection screen, which shows one page of level tiles at a time. OnFrameRefresh
 * collects the LevelControl children of ComboBox once, reloads the level state array, and picks
 * the page from the saved game's level or from the first unplayed level. CheckCurrentLevel then
 * draws that page: tile states, star animations for the last won level, the HiddenPokemon control,
 * the lock or arrow images, the star text and the page range. The arrow buttons change page and
 * redraw through CheckCurrentLevel, while a blocked page hands over to LevelBlockWarningFrame.
 * Play and tile clicks resume a matching saved game or start a new one through BallContainer.
 */
using Assets.Game.Contracts.Infos;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Core.Pooling;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Animations;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Controls.Pokemons;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.Access.Enums;
using Assets.Helpers;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    public class LevelsFrame : Frames.Base.FrameBase
    {
        public static LevelsFrame Instanse;
        public TextMeshProUGUI PageText;
        public TextMeshProUGUI StarsCountText;
        private List<LevelControl> _items;
        private int _selectedLevelIndex;

        public Image RightImage;
        public Image LockImage;
        public Image UnLockImage;

        public LevelBlockWarningFrame LevelBlockWarningFrame;
        public Image LockButtonImage;

        private int _pageIndex;
        /// <summary>
        /// One entry per level from GamePrefs.GetLevels. A value of 0 is treated as not played when
        /// tiles are drawn and clicked.
        /// </summary>
        byte[] _levels;

        public Sprite LockButtonSprite;
        public Sprite UnLockButtonSprite;
        /// <summary>
        /// True only when the page is blocked and all its levels are played. It is passed to the
        /// warning frame to enable its Unblock button.
        /// </summary>
        private bool _isUnLockReadyPage;
        /// <summary>
        /// True when the first unplayed level lies on this page or an earlier one. In that case the
        /// right arrow opens the warning instead of advancing.
        /// </summary>
        private bool _isBlockedLevel;
        private bool _isAllLevelsPlayed;
        private CheckWait _lockAnimationWait = new CheckWait(600);

        public HiddenPokemonControl HiddenPokemon;

        [Core.Mapping]
        public StarsChestControl StarsChest;

        private SimpleGamePooling<GotStarAnimation> _gotStarsPooling = new SimpleGamePooling<GotStarAnimation>(PrefabType.GotStarParticlePrefab);

        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (LevelBlockWarningFrame.gameObject.activeSelf)
                    LevelBlockWarningFrame.gameObject.SetActive(false);
                else
                    FrameCanvasSystem.Instanse.OnCloseButton();
            }
        }

        protected override void OnFrameRefresh()
        {
            Instanse = this;
            StarsChest.CheckUnlock();
            // Tiles are gathered only once, in child order under ComboBox. That order maps tile i
            // to level i of the current page.
            if (_items == null)
            {
                var list = new List<LevelControl>();

                foreach (Transform child in this.gameObject.transform.Find("ComboBox"))
                {
                    var level = child.GetComponent<LevelControl>();

                    if (level != null)
                        list.Add(level);
                }

                _items = list;
            }

            _levels = GamePrefs.GetLevels();
            SaveGameInfo savedGame = GamePrefs.GetSavedGame();

            // Without a saved game, the selection falls on the first unplayed level.
            if (savedGame == null)
                _selectedLevelIndex = GamePrefs.GetFirstNotPlayedLevel(_levels);
            else
                _selectedLevelIndex = savedGame.LevelIndex;

            // Integer division gives the page: with LevelsPerPage 12, level index 25 falls on page
            // 2.
            _pageIndex = (_selectedLevelIndex / GamePrefs.LevelsPerPage);

            CheckCurrentLevel();
            GooglePlayServicesHelper.AutoSave();
        }

        private int GetRandomExceptZero(int from, int to)
        {
            var result = UnityEngine.Random.Range(from, to);
            if (result == 0)
                result = from;

            return result;
        }

        private void CheckCurrentLevel()
        {
            // Starts true and is cleared by any tile on this page whose state is 0.
            _isAllLevelsPlayed = true;
            int notPlayedLevel = GamePrefs.GetFirstNotPlayedLevel(_levels);
            var starsCount = GamePrefs.GetPageStarsCount(_levels, _pageIndex);
            // hpCount is the page's star count minus the stars of the level NeedStarsInfo records
            // as last won. This is the value HiddenPokemon receives.
            var hpCount = starsCount;

            for (int i = 0; i < _items.Count; i++)
            {
                // Absolute level index: tile 3 on page 2 with 12 per page is level 27.
                var index = i + _pageIndex * GamePrefs.LevelsPerPage;
                LevelControl item = _items[i];
                var levelState = _levels[index];

                item.SetValue(index, levelState, _selectedLevelIndex == index
                    , notPlayedLevel == index);

                if (levelState == 0)
                    _isAllLevelsPlayed = false;

                // For the last won level, one pooled star animation per earned star plays from
                // that tile to the HiddenPokemon control.
                if (index == NeedStarsInfo.LastWinLevel)
                {
                    hpCount -= NeedStarsInfo.LastWinStarsCount;

                    AudioAccess.PlaySound(SoundType.MagicWand, false);

                    var sign = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;

                    for (int j = 0; j < NeedStarsInfo.LastWinStarsCount; j++)
                    {
                        var anim = _gotStarsPooling.Create();
                        anim.Play(HiddenPokemon, item.GetWorldPosition(), HiddenPokemon.GetWorldPosition(), index, j, 1);
                    }
                }
            }

            // The win data is reset after the loop has used it for hpCount and the animations.
            NeedStarsInfo.ResetWinData();

            // The lookup id is (page number minus BeginPokemonPage) times 16: page index 5 with
            // BeginPokemonPage 3 gives (5 + 1 - 3) * 16 = 48.
            var pokemon = Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataBase.GetPokemonPages().GetByIdOrEmpty((_pageIndex + 1 - GamePrefs.BeginPokemonPage) * 16);
            var isGone = false;
            // There are three outcomes. A found entry shows its type. A page at or past
            // BeginPokemonPage with no entry shows PokemonType.None. Earlier pages hide the
            // control and set isGone, and only then is the star count text shown.
            if (pokemon != null)
            {
                HiddenPokemon.gameObject.SetActive(true);
                HiddenPokemon.SetPokemon(pokemon.Type, _pageIndex + 1, hpCount);
            }
            else if (_pageIndex >= GamePrefs.BeginPokemonPage)
            {
                HiddenPokemon.gameObject.SetActive(true);
                HiddenPokemon.SetPokemon(Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums.PokemonType.None, _pageIndex + 1, hpCount);
            }
            else
            {
                HiddenPokemon.gameObject.SetActive(false);
                isGone = true;
            }

            var maxPageStars = 48;

            var notPlayedPageIndex = notPlayedLevel / GamePrefs.LevelsPerPage;
            // Example with 12 per page and first unplayed level 30: notPlayedPageIndex is 2, so
            // pages 0 and 1 are open and page 2 onward are blocked.
            _isBlockedLevel = notPlayedPageIndex <= _pageIndex;
            if (_isBlockedLevel)
            {
                _isUnLockReadyPage = _isAllLevelsPlayed;

                LockButtonImage.sprite = LockButtonSprite;
                UnLockImage.enabled = false;
                LockImage.enabled = true;
                RightImage.enabled = false;
            }
            else
            {
                _isUnLockReadyPage = false;
                LockButtonImage.sprite = LockButtonSprite;

                UnLockImage.enabled = false;
                LockImage.enabled = false;
                RightImage.enabled = true;
            }

            if (isGone)
            {
                // At 48 stars only the count is shown; below that, the text reads count / 48.
                if (starsCount == maxPageStars)
                    StarsCountText.text = string.Format("<sprite=5><color=#DB8D00>{0}</color>", starsCount);
                else
                    StarsCountText.text = string.Format("<sprite=5><color=#DB8D00>{0}</color> / {1}", starsCount, maxPageStars);
            }

            StarsCountText.gameObject.SetActive(isGone);
            // The range is one-based: page 0 with 12 per page shows "1 - 12".
            PageText.text = string.Format("{0} - {1}", _pageIndex * GamePrefs.LevelsPerPage + 1, (_pageIndex + 1) * GamePrefs.LevelsPerPage);
        }

        public override void OnButtonClick(Button button)
        {
            base.OnButtonClick(button);
            switch (button.name)
            {
                case "ExitButton":
                    Application.Quit();
                    break;
                case "MenuButton":
                    FrameCanvasSystem.Instanse.ShowSplash();
                    break;
                case "PlayButton":
                    if (StartIfHasSavedGame(GamePrefs.SelectedLevel) == false)
                        BallContainer.Instanse.BeginGame(false);
                    break;
                case "RightButton":
                    // On a blocked page the arrow opens the warning, whose Unblock button buys the
                    // next page once every level here is played.
                    if (_isBlockedLevel)
                    {
                        LevelBlockWarningFrame.OpenFrame();
                        LevelBlockWarningFrame.RefreshFrame();
                        LevelBlockWarningFrame.Init(GlobalTool.GetStarsText(GamePrefs.GetPageStarsCount(_levels, _pageIndex), 48), _pageIndex, _isUnLockReadyPage);
                        return;
                    }

                    _pageIndex++;

                    // After the increment the page is capped twice: at 1874, and at one past the
                    // page that holds the first unplayed level.
                    _pageIndex = Math.Min(1874, _pageIndex);
                    _pageIndex = Math.Min(_pageIndex, GamePrefs.GetFirstNotPlayedLevel(_levels) / GamePrefs.LevelsPerPage + 1);
                    CheckCurrentLevel();
                    break;
                case "LeftButton":
                    _pageIndex--;
                    // Page 0 is the lower bound.
                    _pageIndex = Math.Max(0, _pageIndex);
                    CheckCurrentLevel();
                    break;
            }
        }

        private bool StartIfHasSavedGame(int levelIndex)
        {
            SaveGameInfo savedGame = GamePrefs.GetSavedGame();
            // A saved game is resumed only when it belongs to the requested level.
            if (savedGame != null && savedGame.LevelIndex == levelIndex)
            {
                try
                {
                    // Deserialising happens only when the save holds more than 4 balls. Either way
                    // true is returned, so the caller does not call BeginGame.
                    if (savedGame.Balls.Count > 4)
                        BallContainer.Instanse.Deserialize(savedGame);

                    return true;
                }
                catch (Exception e)
                {
                    // A failed restore is logged and the game is ended through OnGameEnd. The
                    // method then returns false, so the caller starts a fresh game.
                    Debug.LogException(e);
                    BallContainer.Instanse.OnGameEnd();
                }
            }

            return false;
        }

        public void OnItemClick(int levelIndex)
        {
            // A tile is ignored when its state is 0 or less and it lies past the first unplayed
            // level; the first unplayed level itself stays clickable.
            if (_levels[levelIndex] <= 0 && levelIndex > GamePrefs.GetFirstNotPlayedLevel(_levels))
                return;

            if (StartIfHasSavedGame(levelIndex) == false)
            {
                GamePrefs.SelectedLevel = levelIndex;
                BallContainer.Instanse.BeginGame(true);
            }
        }
    }
}
