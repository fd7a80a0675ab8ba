/*
 * Lists the times of the three gifts from QuestPrefs each time the frame is enabled, retranslates
 * its texts, and hides itself on the next mouse press or Escape.
 */
using Assets.Game.Quests;
using Assets.Game.UI.Frames.Base;
using TMPro;
using UnityEngine;

namespace Assets.Game.UI.Frames
{
    public class GiftsFrame : FrameBase
    {
        public TextMeshProUGUI FirstGiftText;
        public TextMeshProUGUI SecondGiftText;
        public TextMeshProUGUI ThirdGiftText;

        private void OnEnable()
        {
            FirstGiftText.text = QuestPrefs.GetGiftTime(0);
            SecondGiftText.text = QuestPrefs.GetGiftTime(1);
            ThirdGiftText.text = QuestPrefs.GetGiftTime(2);

            // Called directly when the frame is enabled, not through RefreshFrame.
            Translate();
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0) || Input.GetKey(KeyCode.Escape))
            {
                if (gameObject.activeSelf)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
