using System;
using Assets.Game.Enums;
using Assets.GameIntegration.Access.Enums;

namespace Assets.Game.Tools
{
    /// <summary>
    /// Currency to sprite by name: the SpriteType values of same-named members differ from the
    /// CurrencyType values, so nothing here casts between the two enums.
    /// </summary>
    public static class CurrencyTypeHelper
    {
        /// <summary>
        /// The token of an upgrade level, 0 to 3.
        /// </summary>
        public static CurrencyType GetRune(int level)
        {
            switch (level)
            {
                case 0: return CurrencyType.Rune0;
                case 1: return CurrencyType.Rune1;
                case 2: return CurrencyType.Rune2;
                case 3: return CurrencyType.Rune3;
                default: throw new NotSupportedException(level.ToString());
            }
        }

        /// <summary>
        /// The large token picture of the shop's token deals.
        /// </summary>
        public static SpriteType ToBigSpriteType(CurrencyType type)
        {
            switch (type)
            {
                case CurrencyType.Rune0: return SpriteType.Rune0_big;
                case CurrencyType.Rune1: return SpriteType.Rune1_big;
                case CurrencyType.Rune2: return SpriteType.Rune2_big;
                case CurrencyType.Rune3: return SpriteType.Rune3_big;
                default: throw new NotSupportedException(type.ToString());
            }
        }

        /// <summary>
        /// The small icon of a currency, as counters and token buttons show it. None and Real
        /// have no icon.
        /// </summary>
        public static SpriteType ToSpriteType(this CurrencyType type)
        {
            switch (type)
            {
                case CurrencyType.Rune0: return SpriteType.Rune0_Sprite;
                case CurrencyType.Rune1: return SpriteType.Rune1_Sprite;
                case CurrencyType.Rune2: return SpriteType.Rune2_Sprite;
                case CurrencyType.Rune3: return SpriteType.Rune3_Sprite;
                case CurrencyType.Coins: return SpriteType.Coin_Sprite;
                case CurrencyType.Sapphire: return SpriteType.Sapphire_Sprite;
                case CurrencyType.Hearts: return SpriteType.Hearts;
                case CurrencyType.Bomb: return SpriteType.Bomb;
                case CurrencyType.Multy: return SpriteType.Multy;
                case CurrencyType.Electro: return SpriteType.Electro;
                default: throw new NotSupportedException(type.ToString());
            }
        }
    }
}
