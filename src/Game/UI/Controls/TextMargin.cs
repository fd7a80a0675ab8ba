/*
 * Localizes one text element, using its GameObject name in lower case as the key. The first Apply
 * caches the key, checks whether the language table contains it and turns off raycasts on the
 * text. Later calls for the same language only refresh the text; a new language also swaps the
 * font. Elements whose key is missing keep their text but still get the font.
 */
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Tools;
using TMPro;
using UnityEngine;

namespace Assets.Game.UI.Controls
{
    public class TextMargin : MonoBehaviour
    {
        [Mapping(".")]
        public TextMeshProUGUI Text;
        private string _name;
        private LanguageCode? _lang;
        private bool _isInit, _isExists;

        public void Apply(LanguageCode lang)
        {
            if (_isInit == false)
            {
                // The key is the object's name in lower case, for example "Menu_Play" becomes
                // "menu_play".
                _name = gameObject.name.ToLower();
                _isInit = true;
                _isExists = GameIntegration.GoogleSheets.NeonBallsDB.DataBase.GetStringLanguageItems().IsExists(_name);
                Text.raycastTarget = false;
            }

            // Same language as last time: the font is already set, so only the text is refreshed.
            if (_lang != null && _lang.Value == lang)
            {
                if (_isExists)
                {
                    Text.text = TranslateHelper.GetTextValue(_name);
                }

                return;
            }

            Text.font = TranslateHelper.GetCurrentFont(lang);

            if (_isExists)
            {
                Text.text = TranslateHelper.GetTextValue(_name);
            }
            // Stored last, so the first call always sets the font.
            _lang = lang;
        }
    }
}
