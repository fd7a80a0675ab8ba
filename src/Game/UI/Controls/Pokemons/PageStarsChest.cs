/*
 * Drives a per-page chest button that unlocks once the page's stars reach the count PokemonTool
 * requires. Progress is kept per page in ObscuredPrefs under PREFS plus the page number: 0 locked,
 * 1 unlocked but not taken, 2 taken. CheckUnlock updates the star text and button, reads the
 * stored state and acts on it. The first time the threshold is met, it moves state 0 to 1 with an
 * open animation and a sound. A click stores 2 and opens the page chest in the shared chest frame.
 */
using Assets.Game.Core;
using Assets.Game.Tools;
using Assets.Game.UI.Animations;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.Access.Enums;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls.Pokemons
{
    public class PageStarsChest : MonoBehaviour
    {
        private const string PREFS = "PageTaked_";

        /// <summary>
        /// Holds the last instance to run Awake; a later instance replaces it.
        /// </summary>
        public static PageStarsChest Instance;

        [Mapping(".")]
        public ImageAnimation       OpenAnimation;
        [Mapping(".")]
        public Button               Btn;
        [Mapping]
        public TextMeshProUGUI      StarsText;
        [Mapping]
        public Image                Img;
        [Mapping("Img")]
        public Animator             Anim;

        private int _needStarsCount;
        private int _currentStarsCount;
        private int _page;
        private int _state;

        private CheckWait _check = new CheckWait(1000);
        /// <summary>
        /// Gates the repeated "Gift" animation while the chest is unlocked but not taken; rearmed
        /// when the chest unlocks.
        /// </summary>
        private CheckWait _checkAnimation = new CheckWait(3000);

        private void Awake()
        {
            Instance = this;
            Btn.onClick.AddListener(OnBtnClick);
        }
        /// <summary>
        /// Only state 1 animates, marking a chest that is unlocked but not yet taken.
        /// </summary>
        private void Update()
        {
            if (_state == 1 && _checkAnimation.Check()) {
                Anim.Play("Gift");
            }
        }
        /// <summary>
        /// Example: 7 stars with 10 needed shows "7 / 10" and disables the button; 10 or more shows
        /// only the count and enables it.
        /// </summary>
        private void OnStarValueChanged(int value) {
            _currentStarsCount = value;
            if (_currentStarsCount >= _needStarsCount) {
                StarsText.text = string.Format("<sprite=12><color=#DB8D00>{0}</color>", _currentStarsCount);
                if (Btn.interactable == false) Btn.interactable = true;
            }
            else {
                StarsText.text = string.Format("<sprite=12><color=#DB8D00>{0}</color> / {1}", _currentStarsCount, _needStarsCount);
                if (Btn.interactable) Btn.interactable = false;
            }
        }
        private int GetPageState(int page)
        {
            // A missing key reads as 0, so a page with no stored state counts as locked.
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(PREFS + page, 0);
        }
        private void SetPageState(int page, int value)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(PREFS + page, value);
            // Save writes the change straight away.
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
        }
        /// <summary>
        /// Sets _page, which OnBtnClick later uses, so it must run before a click.
        /// </summary>
        public void CheckUnlock(int page, int pageStarsCount) {
            _page = page;
            _needStarsCount = PokemonTool.GetNeedStarsCount(page);
            _currentStarsCount = pageStarsCount;
            // Runs before the state switch, so in state 2 SetAsOpened turns off the button this
            // call may have just enabled.
            this.OnStarValueChanged(_currentStarsCount);
            _state = GetPageState(page);
            switch (_state) {
                case 0:
                    if (_currentStarsCount < _needStarsCount) {
                        OpenAnimation.Reset();
                    }
                    else {
                        // Threshold met for the first time: state 1 is stored before animating, so
                        // later calls show the last frame instead of replaying the animation and
                        // sound.
                        SetPageState(page, 1);
                        _state = 1;
                        _checkAnimation.Process();
                        OpenAnimation.Play();
                        AudioAccess.PlaySound(Assets.Game.Enums.SoundType.OpenChest);
                    }
                    break;
                case 1:
                    OpenAnimation.SetLast();
                    break;
                case 2:
                    SetAsOpened();
                    break;
            }
        }
        public void SetAsOpened() {
            Img.sprite = SpriteAccess.GetSprite(SpriteType.SilverChest_Disabled);
            Btn.interactable = false;
        }
        /// <summary>
        /// Stores state 2 and disables the button before opening the chest, so a second click
        /// cannot open it again.
        /// </summary>
        private void OnBtnClick() {
            SetPageState(_page, 2);
            _state = 2;
            Btn.interactable = false;
            FrameCanvasSystem.Instanse.OpenChestFrame.OpenNextPageChest();
        }
    }
}
