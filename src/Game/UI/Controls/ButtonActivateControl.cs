/*
 * Swaps a button's sprite and its interactable state together, so a button that looks inactive
 * cannot be clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    [RequireComponent(typeof(Button))]
    public class ButtonActivateControl : MonoBehaviour
    {
        public Sprite ActiveSprite;
        public Sprite NotActiveSprite;

        private Button _btn;

        public void SetButtonActive(bool isActive)
        {
            // The Button is looked up lazily; RequireComponent makes sure one is present.
            if (_btn == null)
                _btn = gameObject.GetComponent<Button>();

            ((Image)_btn.targetGraphic).sprite = isActive ? ActiveSprite : NotActiveSprite;
            _btn.interactable = isActive;
        }
    }
}
