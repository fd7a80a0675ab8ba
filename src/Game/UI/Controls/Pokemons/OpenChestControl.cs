/*
 * Runs the chest-opening frame: a row of spinning ChestItem cards is stopped one at a time, by a
 * tap or when the _checkNext timer fires. Each stopped card reveals the chest entry at the same
 * index, as currency or a pokemon. OpenGift, OpenNextStarsChest and OpenNextPageChest each set an
 * affiliation, a title sprite, a reward source and a _state code, then call Open. Open rearms the
 * timers, starts the loop sound, shows the frame and clears the cards. Once no card spins, Update
 * runs the finish step for that _state once, swaps the sounds and waits for one more tap to hide
 * the frame.
 */
using Assets.Game.Contracts.Infos;
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Quests;
using Assets.Game.Quests.Controls;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using Assets.Game.UI.Frames.Base;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls.Pokemons
{
    public class OpenChestControl : FrameBase {
        /// <summary>
        /// Passed to every card's Rotate on each Update while the chest is still open: a 14 degree
        /// turn about the Y axis.
        /// </summary>
        private Quaternion _appendQuaternion = Quaternion.Euler(0, 14f, 0);
        private bool _isEnd;
        /// <summary>
        /// _check gates the repeated "Gift" title animation; _checkNext is the auto-stop timer for
        /// the next card. Open rearms both.
        /// </summary>
        private CheckWait _check = new CheckWait(3000);
        private CheckWait _checkNext = new CheckWait(5000);

        public ChestItem[]      Items;
        public TextMeshProUGUI  TapText;
        [Mapping]
        public Image            TitleImg;
        [Mapping("TitleImg")]
        public Animator         Anim;

        /// <summary>
        /// Rewards in card order: _chestItems[i] is revealed on Items[i], so the list needs an
        /// entry for every card that gets stopped.
        /// </summary>
        private System.Collections.Generic.List<PokemonStockItemInfo>   _chestItems;
        /// <summary>
        /// 0 quest gift, 1 stars chest, 2 page chest; selects the finish step in Update.
        /// </summary>
        private int                                                     _state;
        
        private Affilation                                              _affilation;

        /// <summary>
        /// Resets the frame's rotation and re-enables raycast blocking each time it is shown,
        /// including through the SetActive(true) call in Open.
        /// </summary>
        private void OnEnable() {
            this.gameObject.transform.localRotation = Quaternion.identity;
            Translate();
            GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        void Update()
        {
            // Checked before the _isEnd test, so the title keeps playing "Gift" after all cards
            // have stopped.
            if(_check.Check())
            {
                Anim.Play("Gift");
            }
            // After the finish step, the frame only waits for a mouse press to close itself; the
            // early return keeps the finish step from running again.
            if (_isEnd) {
                if (Input.GetMouseButtonDown(0)) {
                    this.gameObject.SetActive(false);
                }
                return;
            }
            bool isRotate = false;
            // Every card is turned with no early break, so all spinning cards keep moving;
            // isRotate is true if any card still reports spinning.
            for (int i = 0; i < Items.Length; i++) {
                if (Items[i].Rotate(_appendQuaternion)) isRotate = true;
            }
            // No card spins any more: the finish step for the current _state runs once, since
            // _isEnd is set right after it.
            if (isRotate == false) {
                switch (_state) {
                    case 0:
                        // Gift case: records the claimed gift, then refreshes any live gift
                        // button, quest score and heart bar; each is null-checked so a missing one
                        // is skipped.
                        QuestPrefs.OnGiftGet();
                        if (GiftButton.LastButton != null) GiftButton.LastButton.RefreshButton();
                        if (QuestScore.LastQuestScore != null) QuestScore.LastQuestScore.OnEnable();
                        if (HeartBar.LastInstance != null) HeartBar.LastInstance.OnEnable();
                        break;
                    case 1:
                        PokemonTool.SetNextStarsChest();
                        if (StarsChestControl.Instance != null) StarsChestControl.Instance.CheckUnlock();
                        break;
                    case 2:
                        if (HiddenPokemonControl.Instance != null) HiddenPokemonControl.Instance.SetAsOpened();
                        break;
                }
                _isEnd = true;
                AudioAccess.EndPlay(SoundType.ChestLoop);
                AudioAccess.PlaySound(SoundType.ChestOpened, false);
            }
            else {
                // A tap or the auto-stop timer stops the next card; _checkNext.Process() is then
                // called again, as Open does at start, so the timer restarts for each card.
                if (Input.GetMouseButtonDown(0) || _checkNext.Check()) {
                    StopNext();
                    _checkNext.Process();
                }
            }
        }
        /// <summary>
        /// Stops the first still-spinning card in index order and fills it from the matching entry:
        /// PokemonType.None shows its GetPrice as currency, anything else shows the pokemon.
        /// Returns true if a card was stopped, false if all were already stopped.
        /// </summary>
        private bool StopNext() {
            for (int i = 0; i < Items.Length; i++) {
                ChestItem item = Items[i];
                if (item.IsRotate == false) continue;
                item.Stop();
                AudioAccess.PlaySound(SoundType.CardStop, false);
                PokemonStockItemInfo info = _chestItems[i];
                if (info.Type == Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums.PokemonType.None) item.SetCurrency(_affilation, info.GetPrice);
                else item.SetPokemon(_affilation, info);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Quest gift chest: affiliation, title sprite and rewards all come from QuestPrefs.
        /// </summary>
        public void OpenGift() {
            _affilation = QuestPrefs.GetAffilation();
            PokemonTool.CheckPokemonsPage(-1);
            TitleImg.sprite = SpriteAccess.GetSprite(QuestPrefs.GetCurrentGiftSprite());
            _state = 0;
            _chestItems = QuestPrefs.GetGifts();
            Open();
        }
        /// <summary>
        /// Stars chest and page chest differ only in affiliation, title sprite and _state; both
        /// take rewards from PokemonTool.GetChestStockItems().
        /// </summary>
        public void OpenNextStarsChest() {
            _affilation = Affilation.GiftStars;
            PokemonTool.CheckPokemonsPage(-1);
            TitleImg.sprite = SpriteAccess.GetSprite(Assets.GameIntegration.Access.Enums.SpriteType.MagicChest_3);
            _state = 1;
            _chestItems = PokemonTool.GetChestStockItems();
            Open();
        }
        public void OpenNextPageChest() {
            _affilation = Affilation.GiftPage;
            PokemonTool.CheckPokemonsPage(-1);
            TitleImg.sprite = SpriteAccess.GetSprite(Assets.GameIntegration.Access.Enums.SpriteType.SilverChest_3);
            _state = 2;
            _chestItems = PokemonTool.GetChestStockItems();
            Open();
        }
        /// <summary>
        /// Shared start, called after _affilation, _state and _chestItems are set. DisableAll(i)
        /// clears each card, with its index, before Update starts turning them.
        /// </summary>
        private void Open() {
            _check.Process();
            _checkNext.Process();
            _isEnd = false;
            AudioAccess.BeginPlay(SoundType.ChestLoop);
            gameObject.SetActive(true);
            for (int i = 0; i < Items.Length; i++) {
                Items[i].DisableAll(i);
            }
            TapText.text = TranslateHelper.GetTextValue(LanguageItemType.Menu_TapForStop);
        }
    }
}
