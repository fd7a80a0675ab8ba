#region

using Assets.Game.Enums;
using Assets.GameIntegration.Serialization;

#endregion

namespace Assets.Game.Core
{
    /// <summary>
    /// An amount of one currency with an optional discount in percent. A Real price has no amount.
    /// </summary>
    public class Price : ISerialize
    {
        public CurrencyType Type;
        public int Value;
        public int Discount;

        public Price()
        {
        }

        public Price(CurrencyType type)
            : this(type, 0)
        {
        }

        public Price(CurrencyType type, int value)
            : this(type, value, 0)
        {
        }

        public Price(CurrencyType type, int value, int discount)
        {
            Type = type;
            Value = value;
            Discount = discount;
        }

        /// <summary>
        /// Value less Discount percent, unrounded: 199 at 20% gives 159.2.
        /// </summary>
        public float CalcValue()
        {
            return Value - Value * Discount / 100f;
        }

        /// <summary>
        /// Keys 0 to 2 must stay aligned with Read to keep existing saves readable.
        /// </summary>
        public void Write(IPropertyWriter writer)
        {
            writer.WriteEnum<CurrencyType>(0, Type);
            writer.Write(1, Value);
            writer.Write(2, Discount);
        }

        public void Read(IPropertyReader reader)
        {
            Type = reader.ReadEnum<CurrencyType>(0);
            Value = reader.ReadInt(1);
            Discount = reader.ReadInt(2);
        }
    }
}
