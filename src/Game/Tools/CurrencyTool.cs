/*
 * Holds the player's balance for each currency type in one persisted, enum-keyed value. Earning,
 * spending and purchase checks all go through that value, and each of them also reports an
 * analytics event through FirebaseTool. Earning and purchasing also refresh the on-screen currency
 * controls. Per-type lookup tables (localised name, sprite enum, inline rich-text sprite tag,
 * colour) feed the string builders, which put a coloured amount next to its sprite tag on the
 * chosen side and can add a discount badge. ApplyCurrencies and ReadCurrencies convert the whole
 * set of balances to and from a list of CurrencyInfo records.
 */
using Assets.Game.Contracts.Serialize;
using Assets.Game.Core;
using Assets.Game.Core.Prefs;
using Assets.Game.Enums;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Game.Tools
{
    public static class CurrencyTool
    {
        /// <summary>
        /// Any type without a default here starts at 0. The heart default comes from
        /// GamePrefs.GetMaxHearts(), which is read once, when the static initializer runs on first
        /// use of CurrencyTool.
        /// </summary>
        public static PrefsEnumValue<CurrencyType, float> Currency = new PrefsEnumValue<CurrencyType, float>(0)
            .SetDefaultValue(CurrencyType.Hearts, GamePrefs.GetMaxHearts())
            .SetDefaultValue(CurrencyType.Sapphire, 10)
            .SetDefaultValue(CurrencyType.Coins, 100)
            .SetDefaultValue(CurrencyType.Rune0, 2)
            .SetDefaultValue(CurrencyType.Rune1, 2);

        /// <summary>
        /// Grants count of each of the three booster types. Each grant goes through AppendCurrency
        /// separately, so one call produces three earn events and three control refreshes.
        /// </summary>
        public static void AppendBombPack(Affilation affilation, int count = 1)
        {
            CurrencyTool.AppendCurrency(affilation, CurrencyType.Bomb, count, 0.5f, false);
            CurrencyTool.AppendCurrency(affilation, CurrencyType.Electro, count, 0.5f, false);
            CurrencyTool.AppendCurrency(affilation, CurrencyType.Multy, count, 0.5f, false);
        }

        /// <summary>
        /// A null list is ignored. SetValue overwrites a balance instead of adding to it. Types
        /// missing from the list keep their current balance, and if a type appears twice, its last
        /// entry wins.
        /// </summary>
        public static void ApplyCurrencies(List<CurrencyInfo> currencies)
        {
            if (currencies == null)
            {
                return;
            }
            foreach (CurrencyInfo info in currencies)
            {
                CurrencyTool.Currency.SetValue(info.Type, info.Value);
            }
        }

        /// <summary>
        /// Returns one entry for every enum member except None, including boosters and Real.
        /// Passing the result to ApplyCurrencies restores the same balances.
        /// </summary>
        public static List<CurrencyInfo> ReadCurrencies()
        {
            List<CurrencyInfo> list = new List<CurrencyInfo>();
            foreach (CurrencyType type in Enum.GetValues(typeof(CurrencyType)))
            {
                if (type == CurrencyType.None)
                {
                    continue;
                }
                list.Add(new CurrencyInfo { Type = type, Value = CurrencyTool.Currency.GetValue(type) });
            }
            return list;
        }

        /// <summary>
        /// Only runes, coins, sapphire and hearts have a localised name. Any other type logs an
        /// error and gets LanguageItemType.None, which callers should expect.
        /// </summary>
        public static LanguageItemType GetCurrencyName(CurrencyType type)
        {
            switch (type)
            {
                case CurrencyType.Rune0:
                case CurrencyType.Rune1:
                case CurrencyType.Rune2:
                case CurrencyType.Rune3:
                    return LanguageItemType.Menu_Token;
                case CurrencyType.Coins:
                    return LanguageItemType.Menu_Coins;
                case CurrencyType.Sapphire:
                    return LanguageItemType.Menu_Cristalls;
                case CurrencyType.Hearts:
                    return LanguageItemType.Menu_ExtraLife;
                default:
                    Debug.LogError(type + " not found");
                    return LanguageItemType.None;
            }
        }

        /// <summary>
        /// Types without their own icon fall back to the Check sprite instead of failing.
        /// </summary>
        public static SpriteType GetCurrencySpriteType(CurrencyType type)
        {
            switch (type)
            {
                case CurrencyType.Rune0:
                    return SpriteType.Rune0_Sprite;
                case CurrencyType.Rune1:
                    return SpriteType.Rune1_Sprite;
                case CurrencyType.Rune2:
                    return SpriteType.Rune2_Sprite;
                case CurrencyType.Rune3:
                    return SpriteType.Rune3_Sprite;
                case CurrencyType.Coins:
                    return SpriteType.Coins3000;
                case CurrencyType.Sapphire:
                    return SpriteType.Gems100;
                case CurrencyType.Hearts:
                    return SpriteType.BigHeart;
                default:
                    return SpriteType.Check;
            }
        }

        /// <summary>
        /// Real returns the store currency code as plain text, because real-money prices have no
        /// inline icon. The other tags select glyphs from the rich-text sprite asset by index.
        /// Unlisted types return an empty string, so no icon appears next to the amount.
        /// </summary>
        public static string GetCurrencySprite(CurrencyType type)
        {
            switch (type)
            {
                case CurrencyType.Real:
                    return PurchaseHelper.CurrencyCode;
                case CurrencyType.Rune0:
                    return "<sprite=2>";
                case CurrencyType.Rune1:
                    return "<sprite=3>";
                case CurrencyType.Rune2:
                    return "<sprite=4>";
                case CurrencyType.Rune3:
                    return "<sprite=5>";
                case CurrencyType.Coins:
                    return "<sprite=0>";
                case CurrencyType.Sapphire:
                    return "<sprite=6>";
                case CurrencyType.Hearts:
                    return "<sprite=1>";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// For example, size 30 and discount 20 give "&lt;size=30&gt;
        /// &lt;color=green&gt;20%&lt;/color&gt; &lt;sprite=14&gt;&lt;/size&gt;". The leading space
        /// keeps the badge apart from the amount it follows.
        /// </summary>
        public static string GetDiscountString(int size, int discount)
        {
            return string.Format("<size={1}> <color=green>{0}%</color> <sprite=14></size>", discount, size);
        }

        public static string GetFullCurrencyString(Price price, int discountSize, CurrencyDockingType dockingType, bool withColor = true)
        {
            // The amount comes from price.CalcValue() and is always built without colour tags.
            string result = GetCurrencyString(price.Type, price.CalcValue(), dockingType, false);
            // The badge is added only for a positive discount, so a zero or negative Discount
            // shows the bare amount.
            if (price.Discount > 0)
            {
                result += GetDiscountString(discountSize, price.Discount);
            }
            return result;
        }

        public static string GetFullCurrencyString(Price price, int discountSize, bool withColor = true)
        {
            return GetFullCurrencyString(price, discountSize, CurrencyDockingType.Right, withColor);
        }

        public static string GetCurrencyString(CurrencyType type, float value, CurrencyDockingType dockingType, bool withColor = true)
        {
            // float.ToString() uses the current culture, so 2.5 may come out as "2,5". It also
            // means the bomb-pack lookup below only matches whole numbers such as 5f, which
            // formats as "5".
            return GetCurrencyString(type, value.ToString(), dockingType, withColor);
        }

        public static string GetCurrencyString(CurrencyType type, string value, CurrencyDockingType dockingType, bool withColor = true)
        {
            string text = string.Empty;
            // Left docking puts the icon before the amount and Right puts it after. Any other
            // docking value shows no icon at all.
            if (dockingType == CurrencyDockingType.Left)
            {
                text += GetCurrencySprite(type) + " ";
            }
            // For bombs, the exact strings "5", "10", "30" and "60" are swapped for the localised
            // pack names. Any other bomb amount is shown as it is.
            if (type == CurrencyType.Bomb)
            {
                switch (value)
                {
                    case "5":
                        value = TranslateHelper.GetTextValue(LanguageItemType.IAP_BOMBPACK5);
                        break;
                    case "10":
                        value = TranslateHelper.GetTextValue(LanguageItemType.IAP_BOMBPACK10);
                        break;
                    case "30":
                        value = TranslateHelper.GetTextValue(LanguageItemType.IAP_BOMBPACK30);
                        break;
                    case "60":
                        value = TranslateHelper.GetTextValue(LanguageItemType.IAP_BOMBPACK60);
                        break;
                }
            }
            if (withColor)
            {
                // For example, Coins "50" with Right docking gives the amount wrapped in a colour
                // tag built from GetColor(Coins), then " <sprite=0>".
                text += $"<color={GlobalTool.ConvertToHex(GetColor(type))}>{value}</color>";
            }
            else
            {
                text += value;
            }
            if (dockingType == CurrencyDockingType.Right)
            {
                text = text + " " + GetCurrencySprite(type);
            }
            return text;
        }

        public static string GetCurrencyString(CurrencyType type, float value, bool withColor = true)
        {
            return GetCurrencyString(type, value, CurrencyDockingType.Right, withColor);
        }

        public static string GetCurrencyString(CurrencyType type, string value, bool withColor = true)
        {
            return GetCurrencyString(type, value, CurrencyDockingType.Right, withColor);
        }

        public static bool SpendCurrency(string itemType, CurrencyType type, float count)
        {
            // The sign of count is dropped, so a negative request can never raise the balance.
            count = Math.Abs(count);
            float value = CurrencyTool.Currency.GetValue(type);
            // When the balance is too low, nothing changes and the method returns false. Unlike
            // Purchase, it shows no not-enough notice and does no control refresh, so callers must
            // do both themselves.
            if (value >= count)
            {
                CurrencyTool.Currency.AppendValue(type, count * -1f);
                // The analytics value is rounded with Convert.ToInt32, which rounds halves to
                // even, so 2.5 is reported as 2.
                FirebaseTool.OnSpendVirtualCurrency(itemType, type.ToString(), Convert.ToInt32(count));
                return true;
            }
            return false;
        }

        /// <summary>
        /// count is added as given, so a negative count lowers the balance. The analytics event
        /// still reports its absolute value. time and silent only control how CurrencyControl
        /// animates the refresh.
        /// </summary>
        public static void AppendCurrency(Affilation affilation, CurrencyType type, float count, float time = 0.5f, bool silent = false)
        {
            CurrencyTool.Currency.AppendValue(type, count);
            FirebaseTool.OnEarnVirtualCurrency(affilation, type.ToString(), Convert.ToInt32(count));
            CurrencyControl.RefreshAll(type, time, silent);
        }

        public static bool Purchase(string itemName, Price price)
        {
            float value = CurrencyTool.Currency.GetValue(price.Type);
            // The price is rounded to an integer before the comparison, with halves going to the
            // even number: 99.5 becomes 100 and 98.5 becomes 98. The balance is then checked and
            // reduced by that rounded amount.
            int num = Convert.ToInt32(price.CalcValue());
            if (value >= num)
            {
                // The new balance is set directly from the value read above and is not appended,
                // so it depends on nothing changing the balance in between.
                CurrencyTool.Currency.SetValue(price.Type, value - num);
                CurrencyControl.RefreshAll(price.Type, 0.5f, false);
                FirebaseTool.OnSpendVirtualCurrency(itemName, price.Type.ToString(), num);
                return true;
            }
            // On failure the not-enough-currency frame is shown with the rounded amount, and the
            // balance is left untouched.
            FrameCanvasSystem.Instanse.ShowNotEnoughtCurrency(price.Type, num);
            return false;
        }

        /// <summary>
        /// None has its own colour; the boosters and real-money prices, which have none, are white.
        /// </summary>
        public static Color GetColor(CurrencyType type)
        {
            // GetCurrencyString turns this colour into hex for its rich-text tag. Runes and None
            // pass an explicit alpha of 200, while coins, sapphire and hearts use ConvertToColor's
            // three-argument form.
            switch (type)
            {
                case CurrencyType.None:
                    return GlobalTool.ConvertToColor(110, 253, 59, 200);
                case CurrencyType.Rune0:
                    return GlobalTool.ConvertToColor(35, 187, 194, 200);
                case CurrencyType.Rune1:
                    return GlobalTool.ConvertToColor(byte.MaxValue, 248, 0, 200);
                case CurrencyType.Rune2:
                    return GlobalTool.ConvertToColor(byte.MaxValue, 0, 0, 200);
                case CurrencyType.Rune3:
                    return GlobalTool.ConvertToColor(209, 0, 255, 200);
                case CurrencyType.Coins:
                    return GlobalTool.ConvertToColor(byte.MaxValue, 154, 4);
                case CurrencyType.Sapphire:
                    return GlobalTool.ConvertToColor(88, byte.MaxValue, 54);
                case CurrencyType.Hearts:
                    return GlobalTool.ConvertToColor(230, 35, 78);
                default:
                    return Color.white;
            }
        }
    }
}
