/*
 * Shows the current heart count from GamePrefs. Each OnEnable refreshes the text and stores this
 * bar in the static LastInstance, which therefore holds the most recently enabled bar.
 */
using Assets.Game.Tools;
using Assets.GameIntegration.Access;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    public class HeartBar : MonoBehaviour
    {
        public static HeartBar LastInstance;
        public TextMeshProUGUI CountText;
        public void OnEnable()
        {
            LastInstance = this;
            this.RefreshHeartsText();
        }

        public void RefreshHeartsText()
        {
            this.CountText.text = GamePrefs.GetCurrentHearts().ToString();
        }
    }
}
