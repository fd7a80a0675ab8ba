/*
 * Holds one upgrade-level row with its counts, prices and gift modifier. Write and Read serialize
 * it column by column through ISerialize, sharing indices 0 to 9.
 */
using Assets.GameIntegration.Serialization;

namespace Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts
{
    public class UpgradeContract : ISerialize
    {
        /// <summary>
        /// Used as the lookup key by DataBase.GetUpgrades.
        /// </summary>
        public int Level;
        /// <summary>
        /// DataBase.GetUpgrades overwrites PuzzleCount and ForcePrice in place for levels 2 and 3
        /// when the player is new. The values in use can therefore differ from the ones read here.
        /// </summary>
        public int PuzzleCount;
        public int ForcePrice;
        public int PuzzleCoinsPrice;
        public float PuzzleCristallPrice;
        public int TokenPrice;
        public int PuzzlesFrom;
        public int PuzzlesTo;
        public int TokenCristallPrice;
        public float GiftModifier;

        public UpgradeContract()
        {
        }

        public void Write(IPropertyWriter writer)
        {
            writer.Write(0, Level);
            writer.Write(1, PuzzleCount);
            writer.Write(2, ForcePrice);
            writer.Write(3, PuzzleCoinsPrice);
            // Indices 4 and 9 hold floats and are read back with ReadFloat, while the rest use
            // ReadInt. Each column's type must match on both sides.
            writer.Write(4, PuzzleCristallPrice);
            writer.Write(5, TokenPrice);
            writer.Write(6, PuzzlesFrom);
            writer.Write(7, PuzzlesTo);
            writer.Write(8, TokenCristallPrice);
            writer.Write(9, GiftModifier);
        }

        public void Read(IPropertyReader reader)
        {
            Level = reader.ReadInt(0);
            PuzzleCount = reader.ReadInt(1);
            ForcePrice = reader.ReadInt(2);
            PuzzleCoinsPrice = reader.ReadInt(3);
            PuzzleCristallPrice = reader.ReadFloat(4);
            TokenPrice = reader.ReadInt(5);
            PuzzlesFrom = reader.ReadInt(6);
            PuzzlesTo = reader.ReadInt(7);
            TokenCristallPrice = reader.ReadInt(8);
            GiftModifier = reader.ReadFloat(9);
        }
    }
}
