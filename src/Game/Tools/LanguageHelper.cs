/*
 * Maps the device's SystemLanguage to the game's LanguageCode, and names the last LanguageCode
 * member, which the settings arrows use as their wrap point.
 */
using Assets.Game.Enums;
using UnityEngine;

namespace Assets.Game.Tools
{
    public static class LanguageHelper
    {
        /// <summary>
        /// The last LanguageCode member; the settings language arrows wrap around it.
        /// </summary>
        public static readonly LanguageCode LastLanguage = LanguageCode.tr;

        /// <summary>
        /// The device language as a LanguageCode; a language the game is not translated to gives
        /// en.
        /// </summary>
        public static LanguageCode Convert(SystemLanguage language)
        {
            // Each of the fifteen listed SystemLanguage values maps to one code; a code added to
            // LanguageCode is only picked from the device once a case here returns it.
            switch (language)
            {
                case SystemLanguage.Arabic:
                    return LanguageCode.ar;
                case SystemLanguage.French:
                    return LanguageCode.fr;
                case SystemLanguage.German:
                    return LanguageCode.de;
                case SystemLanguage.Hindi:
                    return LanguageCode.hi;
                case SystemLanguage.Indonesian:
                    return LanguageCode.id;
                case SystemLanguage.Italian:
                    return LanguageCode.it;
                case SystemLanguage.Japanese:
                    return LanguageCode.ja;
                case SystemLanguage.Korean:
                    return LanguageCode.ko;
                case SystemLanguage.Malay:
                    return LanguageCode.ms;
                case SystemLanguage.Polish:
                    return LanguageCode.pl;
                case SystemLanguage.Portuguese:
                    return LanguageCode.pt;
                case SystemLanguage.Russian:
                    return LanguageCode.ru;
                case SystemLanguage.Spanish:
                    return LanguageCode.es;
                case SystemLanguage.Thai:
                    return LanguageCode.th;
                case SystemLanguage.Turkish:
                    return LanguageCode.tr;
                // English needs no case of its own: it lands here with every unlisted language,
                // such as Chinese or Dutch, and gets en.
                default:
                    return LanguageCode.en;
            }
        }
    }
}
