/*
 * Shop entry button that shows the count of unlooked daily deals and opens the shop scrolled to
 * the top. RefreshShop reads the deals and their count, and while the count is positive makes it
 * blink through GameTime ticks. If the chest animation is still on its first frame, RefreshShop
 * also plays it once after a 2.3 second delay. Ticks are subscribed only in RefreshShop, so after
 * the object is disabled and enabled again the count stays still until the next refresh.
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
using Assets.Game.UI.Animations;
using Assets.Game.UI.Frames;
using Assets.Game.UI.Frames.Base;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;

using System.Collections;

namespace Assets.Game.UI.Controls.Pokemons
{
    public class PokemonShopButton : MonoBehaviour, ITick {
        [Mapping(".")]
        public ImageAnimation       OpenAnimation;
        [Mapping(".")]
        public Button               Btn;
        [Mapping]
        public TextMeshProUGUI      CountText;

        private int _count;

        private void Awake() {
            Btn.onClick.AddListener(OnButtonClick);
        }
        private void OnDisable() {
            GameTime.TickUnSubscribe(this);
        }
        public void RefreshShop() {
            // Deals are requested with false here, while the forced refresh passes true; the count
            // is read after this call.
            PokemonTool.GetDailyDeals(false);
            _count = PokemonTool.UnlookedDealsCount.GetValue();
            // The color is reset first, so a refresh always starts unhighlighted, whatever the
            // last tick left.
            CountText.color = ColorTool.NotActiveTickColor;
            CountText.text = _count.ToString();
            if (_count > 0) {
                GameTime.TickSubscribe(this);
            }
            else {
                GameTime.TickUnSubscribe(this);
            }
            // IsFirst stops the delayed opening from running again once the animation has moved
            // on. Unity will not start a coroutine on an inactive object, so this call needs the
            // button to be active.
            if (OpenAnimation.IsFirst())
            {
                StartCoroutine(OpenChest());
            }
        }

        /// <summary>
        /// Waits 2.3 seconds of scaled game time, then starts the sound and the animation together.
        /// </summary>
        private IEnumerator OpenChest()
        {
            yield return new WaitForSeconds(2.3f);
            AudioAccess.PlaySound(Assets.Game.Enums.SoundType.OpenChest);
            OpenAnimation.Play();
            yield return null;
        }


        private void OnButtonClick() {
            FrameCanvasSystem.Instanse.ShowShop().ScrollToTop();
        }
        /// <summary>
        /// Same alternation as PokemonButton, but with ActiveTickColor for the highlighted phase.
        /// </summary>
        public void OnTick(bool isTick) {
            if (isTick) {
                CountText.color = ColorTool.ActiveTickColor;
            }
            else {
                CountText.color = ColorTool.NotActiveTickColor;
            }
        }
    }
}
