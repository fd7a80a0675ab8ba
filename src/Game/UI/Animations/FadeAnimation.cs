/*
 * Wraps the display of the win or lose frame in a fade-out followed by a fade-in, using two
 * EASYFader components. ShowWinForm and ShowLoseForm record which frame to show, enable both
 * faders and start the fade-out. Its completion callback shows the chosen frame through
 * FrameCanvasSystem, resets the fader values and starts the fade-in. The fade-in's completion
 * disables both faders again. Start registers these callbacks and publishes the instance in
 * Instanse, so the most recently started instance is the one reached that way.
 */
using UnityEngine;

namespace Assets.Game.UI.Animations
{
	public class FadeAnimation : MonoBehaviour 
	{
        public static FadeAnimation Instanse;
        public EASYFader easyFader;
        public EASYFader easyFaderIn;

        private bool _isWinForm;

        #region [Unity-methods]

        private void Start()
        {
            Instanse = this;

            easyFader.enabled = false;
            easyFaderIn.enabled = false;

            easyFaderIn.OnFadeInComplete(OnFadeInComplete);
            easyFader.OnFadeOutComplete(OnFadeOutComplete);
        }
        #endregion

        #region [Editor-methods]

        public void ShowWinForm()
        {
            _isWinForm = true;

            easyFader.enabled = true;
            easyFaderIn.enabled = true;

            OnClickFadeOut();
        }

        public void ShowLoseForm()
        {
            _isWinForm = false;

            easyFader.enabled = true;
            easyFaderIn.enabled = true;

            OnClickFadeOut();
        }

        #endregion

        private void OnClickFadeIn()
        {
			easyFaderIn.DoFadeIn();
        }

        private void OnClickFadeOut()
        {
			easyFader.DoFadeOut();
        }

        public void OnFadeInComplete()
        {
			easyFader.enabled = false;
			easyFaderIn.enabled = false;
        }

        public void OnFadeOutComplete()
        {
            // The flag set by ShowWinForm or ShowLoseForm decides the frame, so a second call
            // before the fade-out ends changes which frame appears.
            if (_isWinForm)
            {
                Frames.FrameCanvasSystem.Instanse.ShowWinForm();
            }
            else
            {
                Frames.FrameCanvasSystem.Instanse.ShowLoseForm();
            }

            easyFader.value = 0;
            easyFaderIn.value = 1;

            OnClickFadeIn();
        }
	}
}
