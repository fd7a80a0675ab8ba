/*
 * Base behaviour for UI frames: a canvas system calls RefreshFrame, OpenFrame and CloseFrame, and
 * subclasses react through four empty virtual hooks and an overridable button handler.
 * RefreshFrame retranslates texts when the language changes. On its first call only, it wires
 * every button in Buttons to OnButtonClick and runs OnFrameBegin, so OnFrameBegin runs once per
 * instance. Opening and closing toggle both raycast blocking on the CanvasGroup and the
 * GameObject's active state before calling their hooks.
 */
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.GameIntegration.Access;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames.Base
{
    public class FrameBase : MonoBehaviour
    {
        /// <summary>
        /// Language the Margins were last translated into; null until the first translation.
        /// </summary>
        private LanguageCode? _lang;

        /// <summary>
        /// Set by BeginFrame so buttons are subscribed and OnFrameBegin runs only on the first
        /// refresh.
        /// </summary>
        private bool _isBegin;


        [Mapping(".")]
        public CanvasGroup Renderer;

        [Mapping(".")]
        public Button[] Buttons;

        [Mapping(".")]
        public TextMargin[] Margins;

        private void BeginFrame()
        {
            _isBegin = true;
            SubscribeButtons();
            OnFrameBegin();
        }

        public void RefreshFrame()
        {
            // Runs before BeginFrame, so OnFrameBegin and OnFrameRefresh see already translated
            // texts.
            Translate();

            if (!_isBegin)
            {
                BeginFrame();
            }

            OnFrameRefresh();
        }

        public void OpenFrame()
        {
            Renderer.blocksRaycasts = true;

            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            OnFrameOpen();
        }

        public void CloseFrame()
        {
            Renderer.blocksRaycasts = false;

            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }

            OnFrameClose();
        }

        protected virtual void OnFrameOpen()
        {
        }

        protected virtual void OnFrameClose()
        {
        }

        protected virtual void OnFrameBegin()
        {
        }

        protected virtual void OnFrameRefresh()
        {
        }

        protected virtual void Translate()
        {
            // Retranslates only when the saved language differs from the last one used; a null
            // _lang always differs, so the first call translates.
            if (_lang != GamePrefs.GetLanguage() || !_lang.HasValue)
            {
                TranslateHelper.Translate(Margins);
                _lang = GamePrefs.GetLanguage();
            }
        }

        private void SubscribeButtons()
        {
            for (int i = 0; i < Buttons.Length; i++)
            {
                // Copied to a loop-local variable so each lambda captures its own button.
                Button btn = Buttons[i];
                // Clearing listeners first keeps a button from firing OnButtonClick twice if it
                // was wired before.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => OnButtonClick(btn));
            }
        }

        /// <summary>
        /// Overrides that call the base play the tick sound and let a button named "BackButton"
        /// close the current frame through FrameCanvasSystem.
        /// </summary>
        public virtual void OnButtonClick(Button button)
        {
            AudioAccess.PlaySound(SoundType.MechTick);

            if (button.name == "BackButton")
            {
                FrameCanvasSystem.Instanse.OnCloseButton();
            }
        }
    }
}
