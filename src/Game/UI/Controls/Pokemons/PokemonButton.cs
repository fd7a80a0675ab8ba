/*
 * Shows the number of pokemons PokemonTool counts as upgradable, on a button that opens the
 * pokeballs form. Every enabled instance sits in a static list, so OnPokemonChanged recounts all
 * of them at once. A positive count uses the active sprite and subscribes to GameTime ticks, whose
 * callback alternates the text color. A count of zero uses the disabled sprite and unsubscribes.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Assets.Game.Contracts.Infos;
using Assets.Game.Core;
using Assets.Game.Core.Pooling.Base;
using Assets.Game.Machines;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using Assets.Game.UI.Frames.Base;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;

namespace Assets.Game.UI.Controls.Pokemons
{
    public class PokemonButton : MonoBehaviour, ITick {
        /// <summary>
        /// Holds only enabled buttons: OnEnable adds them and OnDisable removes them, so
        /// OnPokemonChanged never touches a hidden one.
        /// </summary>
        private static List<PokemonButton> _buttons = new List<PokemonButton>();
        
        public static void OnPokemonChanged() {
            for (int i = 0; i < _buttons.Count; i++) {
                _buttons[i].RefreshCount();
            }
        }

        [Mapping(".")]
        [SerializeField]
        private Image _img;
        [Mapping(".")]
        [SerializeField]
        private Button _btn;
        [Mapping]
        [SerializeField]
        private TextMeshProUGUI _upgradeCountText;

        private int _count;

        private void Awake() {
            _btn.onClick.AddListener(OnButtonClick);
        }
        private void OnEnable() {
            // The Contains check keeps a button from being listed twice, which would refresh it
            // twice per change.
            if (_buttons.Contains(this) == false) _buttons.Add(this);
            RefreshCount();
        }
        private void OnDisable() {
            _buttons.Remove(this);
            // Leaving the tick here also stops a hidden button from having its color changed.
            GameTime.TickUnSubscribe(this);
        }
        /// <summary>
        /// True paints the active color, false the inactive one, so alternating ticks make the
        /// count blink.
        /// </summary>
        public void OnTick(bool isTick) {
            if (isTick) {
                _upgradeCountText.color = ColorTool.ActivePokemonColor;
            }
            else {
                _upgradeCountText.color = ColorTool.NotActiveTickColor;
            }
        }
        private void RefreshCount() {
            _count = PokemonTool.CalcNeedUpgradedPokemons();
            _upgradeCountText.text = _count.ToString();
            if (_count > 0) {
                _img.sprite = SpriteAccess.GetSprite(SpriteType.PokemonButton);
                // Only a positive count blinks; a count of zero keeps its normal color and leaves
                // the tick.
                GameTime.TickSubscribe(this);
            }

            else {
                _img.sprite = SpriteAccess.GetSprite(SpriteType.PokemonButtonDisabled);
                GameTime.TickUnSubscribe(this);
            }
            // Every refresh starts from the inactive color, including when the count has just
            // dropped to zero and ticks stop.
            OnTick(false);
        }
        private void OnButtonClick() {
            FrameCanvasSystem.Instanse.ShowPokeballsForm();
            AudioAccess.PlaySound(Assets.Game.Enums.SoundType.MechTick);
        }
    }
}
