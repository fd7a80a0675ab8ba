/*
 * Resolves the UI language from GamePrefs and caches it in a static field. It uses that language
 * to pick a TextMeshPro font and to look up translated strings from the DataBase language tables.
 * The Translate overloads first call CheckLanguage to bring the cache in line with the saved
 * preference. They then call Apply on each TextMargin, either from a given list or from those
 * gathered under a GameObject by RefreshLabels. The GetTextValue overloads fetch a
 * LanguageContract by enum id or by lowercased name and return the field for the cached language.
 * Errors on the translate path are logged with Debug.Log and swallowed, while the string lookups
 * let exceptions propagate.
 */
using System;
using System.Collections.Generic;
using Assets.Game.UI.Controls;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using Assets.Game.Enums;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Game.Tools
{
	public static class TranslateHelper
    {
        /// <summary>
        /// The font fields are loaded lazily from Resources on the first GetCurrentFont call. Any
        /// font whose load returned null is tried again on every later call.
        /// </summary>
        private static TMP_FontAsset ArabicFont;
        private static TMP_FontAsset ThaiFont;
        private static TMP_FontAsset KoreanFont;
        private static TMP_FontAsset JapanFont;
        private static TMP_FontAsset MainFont;
        private static TMP_FontAsset HindiFont;

        /// <summary>
        /// An explicit lang overrides the saved preference; otherwise GamePrefs.GetLanguage is read
        /// on every call, not _currentLanguage. Only ar, ko, ja, th and hi get their own fonts;
        /// every other code, such as de or ru, falls back to MainFont.
        /// </summary>
        public static TMP_FontAsset GetCurrentFont(LanguageCode? lang = null)
        {
            if (ArabicFont == null)
            {
                ArabicFont = Resources.Load<TMP_FontAsset>("Fonts/Arabic");
            }

            if (ThaiFont == null)
            {
                ThaiFont = Resources.Load<TMP_FontAsset>("Fonts/Thai");
            }

            if (KoreanFont == null)
            {
                KoreanFont = Resources.Load<TMP_FontAsset>("Fonts/Korean");
            }

            if (JapanFont == null)
            {
                JapanFont = Resources.Load<TMP_FontAsset>("Fonts/Japan");
            }

            if (MainFont == null)
            {
                MainFont = Resources.Load<TMP_FontAsset>("Fonts/Main");
            }

            if (HindiFont == null)
            {
                HindiFont = Resources.Load<TMP_FontAsset>("Fonts/Hindi");
            }

            switch (lang ?? GamePrefs.GetLanguage())
            {
                case LanguageCode.ar:
                    return ArabicFont;

                case LanguageCode.ko:
                    return KoreanFont;

                case LanguageCode.ja:
                    return JapanFont;

                case LanguageCode.th:
                    return ThaiFont;
                case LanguageCode.hi:
                    return HindiFont;
                default:
                    return MainFont;
            }
        }

        /// <summary>
        /// Language used by Apply and the string lookups. It stays null until ChangeLanguage,
        /// CheckLanguage or one of the lazy fills below sets it.
        /// </summary>
        private static LanguageCode? _currentLanguage;

        /// <summary>
        /// The cache is set before saving, so the next CheckLanguage sees it equal to the
        /// preference and returns early.
        /// </summary>
        public static void ChangeLanguage(LanguageCode lang)
        {
            _currentLanguage = lang;
            GamePrefs.SaveLanguage(lang);
        }

        /// <summary>
        /// Returns early when the cache already equals the saved preference. Otherwise it copies
        /// the preference into the cache through ChangeLanguage, which also saves it again, and
        /// logs any exception instead of throwing.
        /// </summary>
        private static void CheckLanguage()
        {
            if (_currentLanguage.HasValue && _currentLanguage.Value == GamePrefs.GetLanguage())
            {
                return;
            }
            try
            {
                ChangeLanguage(GamePrefs.GetLanguage());
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }

        public static void Translate(IList<TextMargin> labels)
        {
            CheckLanguage();
            try
            {
                // Fallback for when CheckLanguage failed before the cache was set. If GetLanguage
                // throws here as well, the catch below logs it and no label is updated.
                if (_currentLanguage == null)
                {
                    _currentLanguage = GamePrefs.GetLanguage();
                }
                for (int i = 0; i < labels.Count; i++)
                {
                    // An exception from one label ends the loop, so the labels after it keep their
                    // old text.
                    labels[i].Apply(_currentLanguage.Value);
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }

        public static void Translate(GameObject gameObject)
        {
            try
            {
                CheckLanguage();
                RefreshLabels(gameObject);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }

        /// <summary>
        /// Formatting runs only when args is non-empty, so text containing braces is returned
        /// untouched when no args are given. For example, "Level {0}" with args 5 becomes "Level
        /// 5".
        /// </summary>
        public static string GetTextValue(LanguageItemType type, params object[] args)
        {
            var item = DataBase.GetLanguageItems().GetById(type);
            string text = GetTextValue(item);
            
            if (args != null && args.Length > 0)
            {
                text = string.Format(text, args);
            }

            return text;
        }


        /// <summary>
        /// Selects the column of the item that matches the cached language. Any LanguageCode
        /// without a case here throws NotSupportedException, so every code that can be saved needs
        /// a column.
        /// </summary>
        private static string GetTextValue(LanguageContract item)
        {
            if (_currentLanguage == null)
            {
                _currentLanguage = GamePrefs.GetLanguage();
            }

            switch (_currentLanguage.Value)
            {
                case LanguageCode.ar:
                    return item.ar;
                case LanguageCode.de:
                    return item.de;
                case LanguageCode.en:
                    return item.en;
                case LanguageCode.es:
                    return item.es;
                case LanguageCode.fr:
                    return item.fr;
                case LanguageCode.hi:
                    return item.hi;
                case LanguageCode.id:
                    return item.id;
                case LanguageCode.it:
                    return item.it;
                case LanguageCode.ja:
                    return item.ja;
                case LanguageCode.ko:
                    return item.ko;
                case LanguageCode.ms:
                    return item.ms;
                case LanguageCode.pl:
                    return item.pl;
                case LanguageCode.pt:
                    return item.pt;
                case LanguageCode.ru:
                    return item.ru;
                case LanguageCode.th:
                    return item.th;
                case LanguageCode.tr:
                    return item.tr;
                default:
                    throw new NotSupportedException(_currentLanguage.Value.ToString());
            }
        }


        /// <summary>
        /// The name is lowercased before lookup, so "GOOD" and "good" resolve to the same item.
        /// </summary>
        public static string GetTextValue(string name)
        {
            var item = DataBase.GetStringLanguageItems().GetById(name.ToLower());

            return GetTextValue(item);
        }

        private static void RefreshLabels(GameObject gameObject)
        {
            try
            {
                if (_currentLanguage == null)
                {
                    _currentLanguage = GamePrefs.GetLanguage();
                }

                List<TextMargin> texts = GlobalTool.GetAllComponents<TextMargin>(gameObject, true);

                for (int i = 0; i < texts.Count; i++)
                {
                    // As in the list overload, a failing label stops the rest, and the catch below
                    // only logs.
                    texts[i].Apply(_currentLanguage.Value);
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }
    }
}
