/*
 * Drives a page's hidden-pokemon slot, which shows either a pokemon or, when the type is
 * PokemonType.None, a chest. SetPokemon picks the mode and the star goal, and RefreshStarsCount
 * redraws the star text and the chest or pokemon from the current count. OnGotStar adds one star
 * per call and redraws. The first time a pokemon's goal is met, it is upgraded and revealed by the
 * OnPokemonWhite coroutine, and _isOpenPokemonPlay suspends redraws until the reveal ends. Button
 * clicks open frames through FrameCanvasSystem.
 */
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Animations;
using Assets.Game.UI.Frames;
using Assets.Game.UI.Controls.Pokemons.Events;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Assets.Game.Core;
using TMPro;

namespace Assets.Game.UI.Controls
{
    public class HiddenPokemonControl : MonoBehaviour, IOnGotStar
    {
        #region Public Areas
        /// <summary>
        /// Awake sets this, so it points at the last instance to wake.
        /// </summary>
        public static HiddenPokemonControl Instance;
        #endregion

        #region Unity Edit Areas

        [Mapping(".")]
        [SerializeField]
        private Transform _tr;

        [Mapping("StarsCountText")]
        [SerializeField]
        private Animator _anim;

        [Mapping("HiddenPokemonButton")]
        [SerializeField]
        private Image _hiddenPokemonImg;

        [Mapping("HiddenPokemonButton/QuestionImage")]
        [SerializeField]
        private Image _questionImage;

        [Mapping]
        [SerializeField]
        private TextMeshProUGUI _starsCountText;

        [Mapping("StarsCountText")]
        [SerializeField]
        private Transform _starsCountTextTr;

        [Mapping("HiddenPokemonButton")]
        [SerializeField]
        private ParticleSystem[] _openParticles;

        [Mapping]
        [SerializeField]
        private Button _hiddenPokemonButton;

        [Mapping]
        [SerializeField]
        private Button _chestBtn;

        [Mapping("ChestBtn")]
        [SerializeField]
        private Image _chestImg;

        [Mapping("ChestBtn")]
        [SerializeField]
        private ImageAnimation _openChestAnim;
        #endregion

        #region Private Areas
        private PokemonType _type;
        private int _page;
        private int _currentStarsCount;
        private int _needStarsCount;
        /// <summary>
        /// While this is true the reveal coroutine is running, and RefreshStarsCount only stores
        /// the count without drawing.
        /// </summary>
        private bool _isOpenPokemonPlay;
        #endregion

        public Material OpenPokemonMaterial;

        void Awake()
        {
            Instance = this;
            // Listeners are cleared before the handlers are added, so each click runs each handler
            // once.
            this._hiddenPokemonButton.onClick.RemoveAllListeners();
            this._chestBtn.onClick.RemoveAllListeners();
            this._hiddenPokemonButton.onClick.AddListener(this.OnOpenButtonClick);
            this._chestBtn.onClick.AddListener(this.OnChestOpen);
        }

        public Vector3 GetWorldPosition()
        {
            return this._starsCountTextTr.position;
        }

        public void SetPokemon(PokemonType type, int page, int pageStarsCount)
        {
            this._type = type;
            this._page = page;
            // The flag is cleared so the new page is drawn, even if an earlier reveal had set it.
            _isOpenPokemonPlay = false;

            if (_type == PokemonType.None)
            {
                this._hiddenPokemonButton.gameObject.SetActive(false);
                this._hiddenPokemonImg.enabled = false;
                this._questionImage.gameObject.SetActive(false);
                this._chestImg.enabled = true;
            }
            else
            {
                this._hiddenPokemonButton.gameObject.SetActive(true);
                this._hiddenPokemonImg.enabled = true;
                this._chestImg.enabled = false;
            }


            // A chest page takes its goal from the page number, while a pokemon page uses that
            // pokemon's StarCount from the database.
            if (_type == PokemonType.None)
                this._needStarsCount = PokemonTool.GetNeedStarsCount(this._page);
            else
                this._needStarsCount = DataBase.GetPokemons().GetById(type).StarCount;

            this.RefreshStarsCount(pageStarsCount);
        }

        private void RefreshStarsCount(int pageStarsCount)
        {
            // The count is stored before the early return, so OnPokemonWhite later redraws with
            // any stars gathered during the reveal.
            this._currentStarsCount = pageStarsCount;

            if (_isOpenPokemonPlay)
                return;
            if (this._type == PokemonType.None)
            {
                this._starsCountText.text = GlobalTool.GetStarsText(pageStarsCount, _needStarsCount);

                // The chest becomes clickable once the goal is met, for example at 10 of 10 or 12
                // of 10. It stays disabled at 9 of 10.
                if (pageStarsCount >= _needStarsCount)
                {
                    this._chestBtn.interactable = true;
                }
                else
                {
                    this._chestBtn.interactable = false;
                }

                // A page in Fail that reaches its goal switches to Unlock and plays the chest
                // animation and sound. Later refreshes see Unlock and only jump to the last frame
                // when nothing is playing, so the opening plays once. Opened pages get the
                // disabled chest, and other states leave the chest untouched.
                switch (PokemonTool.GetPageState(this._page))
                {
                    case Tools.PokemonPageState.Fail:
                        if (pageStarsCount < _needStarsCount)
                        {
                            this._openChestAnim.Reset();
                        }
                        else
                        {
                            PokemonTool.SetPageState(this._page, Tools.PokemonPageState.Unlock);
                            this._openChestAnim.Play();
                            AudioAccess.PlaySound(SoundType.OpenChest);
                        }
                        break;
                    case Tools.PokemonPageState.Unlock:
                        if (this._openChestAnim.IsPlaying() == false)
                        {
                            this._openChestAnim.SetLast();
                        }
                        break;
                    case PokemonPageState.Opened:
                        this.SetAsOpened();
                        break;
                }
            }
            else
            {
                var pokemon = DataBase.GetPokemons().GetById(_type);
                // Below the goal, the pokemon is drawn black and the question mark is shown.
                var isLocked = pageStarsCount < _needStarsCount;
                this._hiddenPokemonImg.sprite = SpriteAccess.GetSprite(pokemon.Sprite);
                this._starsCountText.text = GlobalTool.GetStarsText(pageStarsCount, _needStarsCount);
                if (isLocked)
                {
                    this._hiddenPokemonImg.color = Color.black;
                }
                else if (PokemonTool.UpgradeLevel.GetValue(_type) < 0)
                {
                    PokemonTool.UpgradePokemon(_type);
                    this._hiddenPokemonImg.color = Color.black;
                    _isOpenPokemonPlay = true;
                    // Unity cannot start a coroutine on an inactive object, so when the slot is
                    // hidden the reveal is skipped and the pokemon turns white at once.
                    if (this.gameObject.activeInHierarchy)
                        StartCoroutine(this.OnPokemonWhite());
                    else
                    {
                        _isOpenPokemonPlay = false;
                        this._hiddenPokemonImg.color = Color.white;
                    }
                }
                else
                {
                    this._hiddenPokemonImg.color = Color.white;
                }
                this._questionImage.gameObject.SetActive(isLocked);
            }
        }

        /// <summary>
        /// Switches the chest to the disabled silver sprite and makes the button non-clickable.
        /// This is used for pages already in the Opened state.
        /// </summary>
        public void SetAsOpened()
        {
            this._chestImg.sprite = SpriteAccess.GetSprite(SpriteType.SilverChest_Disabled);
            this._chestBtn.interactable = false;
        }

        /// <summary>
        /// The reveal waits 0.1 s and then starts the particles and sound. After 1 s more it turns
        /// the image white, clears the flag and redraws with the latest count.
        /// </summary>
        private IEnumerator OnPokemonWhite()
        {
            yield return new WaitForSeconds(0.1f);
            OnFirstPokemonUpgrade(this._type);
            yield return new WaitForSeconds(1f);
            this._hiddenPokemonImg.color = Color.white;
            _isOpenPokemonPlay = false;
            this.RefreshStarsCount(_currentStarsCount);
            yield return null;
        }

        private void OnChestOpen()
        {
            // The page is marked opened and the button disabled before the chest frame opens its
            // next page chest, so this button can't trigger the chest again.
            PokemonTool.SetPageAsOpened(this._page);
            this._chestBtn.interactable = false;
            FrameCanvasSystem.Instanse.OpenChestFrame.OpenNextPageChest();
        }

        private void OnOpenButtonClick()
        {
            // If the goal isn't met, the click shows the current-of-needed star text. Otherwise it
            // opens the pokemon form.
            if (this._currentStarsCount < _needStarsCount)
            {
                FrameCanvasSystem.Instanse.ShowCollectStarForOpen(GlobalTool.GetStarsText(_currentStarsCount, _needStarsCount));
            }
            else
            {
                FrameCanvasSystem.Instanse.ShowCurrentPokemonForm(this._type);
            }
        }

        private void OnFirstPokemonUpgrade(PokemonType type)
        {
            // The sprite may sit inside a larger texture, so the material's scale and offset are
            // its rect divided by the texture size. For example, a 128x128 sprite at (256, 0) in a
            // 1024x512 texture gives scale (0.125, 0.25) and offset (0.25, 0).
            Sprite sprite = SpriteAccess.GetSprite(DataBase.GetPokemons().GetById(type).Sprite);
            var rect = sprite.rect;
            var texture2d = sprite.texture;
            this.OpenPokemonMaterial.mainTexture = texture2d;
            this.OpenPokemonMaterial.mainTextureScale = new Vector2(rect.width / texture2d.width, rect.height / texture2d.height);
            this.OpenPokemonMaterial.mainTextureOffset = new Vector2(rect.x / texture2d.width, rect.y / texture2d.height);

            for (int i = 0; i < _openParticles.Length; i++)
            {
                _openParticles[i].Play();
            }
            AudioAccess.PlaySound(SoundType.PokemonTaked);
        }


        /// <summary>
        /// The count goes up by one and is redrawn before the sound plays. The animation is started
        /// only when the Animator is active and not already in TextAnimation20.
        /// </summary>
        public void OnGotStar()
        {
            this._currentStarsCount++;
            this.RefreshStarsCount(_currentStarsCount);
            AudioAccess.PlaySound(SoundType.StarGot);
            if (this._anim.isActiveAndEnabled)
            {
                if (this._anim.GetCurrentAnimatorStateInfo(0).IsName("TextAnimation20") == false)
                {
                    this._anim.Play("TextAnimation20");
                }
            }
        }
    }
}
