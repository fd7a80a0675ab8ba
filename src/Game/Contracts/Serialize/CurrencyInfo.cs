/*
 * Pairs one currency type with its amount. Read and Write must use the same keys: 0 holds the type
 * as an enum and 1 holds the value as a float.
 */
#region

using Assets.Game.Enums;
using Assets.GameIntegration.Serialization;

#endregion

namespace Assets.Game.Contracts.Serialize
{
    public class CurrencyInfo : ISerialize
    {
        public CurrencyType Type;
        public float Value;

        public void Read(IPropertyReader reader)
        {
            Type = reader.ReadEnum<CurrencyType>(0);
            Value = reader.ReadFloat(1);
        }

        public void Write(IPropertyWriter writer)
        {
            writer.WriteEnum<CurrencyType>(0, Type);
            writer.Write(1, Value);
        }
    }
}
