/*
 * On Start, replaces a button's click listeners with one that plays the tick sound. This happens
 * only when the object has a FrameBase above it and a Button on it.
 */
using Assets.Game.Enums;
using Assets.Game.UI.Frames.Base;
using Assets.GameIntegration.Access;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    public class ButtonBehaviour : MonoBehaviour
    {
        private FrameBase _frame;
        [System.NonSerialized]
        public string Name;

        void Start()
        {
            _frame = gameObject.GetComponentInParent<FrameBase>();

            // Without a frame, the button keeps its listeners and Name stays null.
            if (_frame == null)
            {
                Debug.Log(gameObject.name + " frame not found");
                return;
            }
            
            var btn = gameObject.GetComponent<Button>();

            if (btn == null)
            {
                Debug.Log(gameObject.name + " button not found");
                return;
            }

            Name = gameObject.name;

            // Unity's RemoveAllListeners clears only listeners added from script, so click
            // handlers set up in the Inspector still run alongside the tick.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(OnButtonClick);
        }

        private void OnButtonClick()
        {
            AudioAccess.PlaySound(SoundType.MechTick, false);
        }
    }
}
