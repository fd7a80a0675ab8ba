/*
 * Popup frame that shows a stars text and hides itself when the mouse button is released or Escape
 * is held.
 */
using Assets.Game.Core;
using Assets.Game.UI.Frames.Base;
using Assets.GameIntegration.Access;
using TMPro;
using UnityEngine;

namespace Assets.Game.UI.Controls
{
    public class CollectStarsForOpenFrame : FrameBase
    {
        [Mapping()]
        [SerializeField]
        private TextMeshProUGUI _starsCount;

        void Update()
        {
            // GetMouseButtonUp fires on any click release, including the one that may have opened
            // the frame.
            if (Input.GetMouseButtonUp(0) || Input.GetKey(KeyCode.Escape))
                gameObject.SetActive(false);
        }

        public void Open(string text)
        {
            _starsCount.text = text;
            Translate();
            gameObject.SetActive(true);
            // Raycasts are blocked so the popup catches clicks meant for the UI behind it.
            GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
    }
}
