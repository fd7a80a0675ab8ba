/*
 * Plain record pairing a store SKU and purchase type with its price and currency code.
 */
using Assets.Game.Enums;

namespace Assets.Game.Tools.DataContracts
{
    public class PurchaseItem
    {
        public string SKU;
        public PurchaseType Type;
        public float Price;
        public string CurrencyCode;
    }
}
