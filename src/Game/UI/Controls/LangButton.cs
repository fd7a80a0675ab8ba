/*
 * A language button: clicking it switches the game language to Lang and closes the current frame
 * through FrameCanvasSystem. RefreshSelected applies the sprite and text color the caller passes
 * to the ButtonImage and Text children, which are looked up once and then cached.
 */
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
	public class LangButton : MonoBehaviour
	{
		public LanguageCode Lang;
		private Image _buttonImg;
		private TMPro.TextMeshProUGUI _buttonText;
		public void OnLanguageClick()
		{
			TranslateHelper.ChangeLanguage(Lang);
			FrameCanvasSystem.Instanse.OnCloseButton();
		}

		public void RefreshSelected(Sprite buttonSprite, Color textColor)
		{
			if (this._buttonImg == null)
			{
				this._buttonImg = this.gameObject.transform.Find("ButtonImage").GetComponent<Image>();
			}
			if (this._buttonText == null)
				this._buttonText = this.gameObject.transform.Find("Text").GetComponent<TMPro.TextMeshProUGUI>();

			this._buttonImg.sprite = buttonSprite;
			this._buttonText.color = textColor;
		}
	}
}
