/*
 * Shows the localized combo label followed by the combo number. A shake, the ComboAnimation clip
 * and a combo sound start only when that clip is not already playing. The static Instanse is set
 * in Start.
 */
using static Assets.Game.Enviroments.CameraShake;
using Assets.Game.Tools;
using Assets.GameIntegration.Access;
using TMPro;
using UnityEngine;

namespace Assets.Game.UI
{
    public class ComboBehaviour : MonoBehaviour
    {
        private TextMeshProUGUI _text;
        public static ComboBehaviour Instanse;

        public void Start()
        {
            Instanse = this;
        }

        public void Stop()
        {
            // The text is fetched lazily because Start does not look it up, so Stop or PlayCombo
            // may run first.
            if (_text == null)
                _text = gameObject.GetComponent<TextMeshProUGUI>();

            _text.enabled = false;
        }

        public void PlayCombo(int comboIndex)
        {
            if (_text == null)
                _text = gameObject.GetComponent<TextMeshProUGUI>();

            _text.enabled = true;

            _text.text = TranslateHelper.GetTextValue("Menu_Combo") + " " + comboIndex;

            // While the clip is still playing, later combos only update the number, with no new
            // shake or sound.
            if (!GetComponent<Animation>().IsPlaying("ComboAnimation"))
            {
                ComboShaker.Shake(comboIndex);
                GetComponent<Animation>().Play("ComboAnimation");
                AudioAccess.PlayCombo(comboIndex);
            }
        }
    }
}
