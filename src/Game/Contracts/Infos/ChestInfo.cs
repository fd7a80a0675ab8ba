/*
 * Chest progress record of index, star counts and lock time. Write and Read use the same keys 0 to
 * 4 for the same fields, so a key change must be made in both methods.
 */
using Assets.GameIntegration.Serialization;
using System;

namespace Assets.Game.Contracts.Infos
{
    /// <summary>
    /// Needs its parameterless construction intact, since Read fills every field from the stored
    /// keys.
    /// </summary>
    public class ChestInfo : ISerialize
    {
        public int Index;
        public int BeginStarsCount;
        public int CurrentStarsCount;
        public int NeedStarsCount;
        public DateTime LockedTime;

        public void Write(IPropertyWriter writer)
        {
            writer.Write(0, this.Index);
            writer.Write(1, this.BeginStarsCount);
            writer.Write(2, this.CurrentStarsCount);
            writer.Write(3, this.NeedStarsCount);
            writer.Write(4, this.LockedTime);
        }

        public void Read(IPropertyReader reader)
        {
            this.Index = reader.ReadInt(0);
            this.BeginStarsCount = reader.ReadInt(1);
            this.CurrentStarsCount = reader.ReadInt(2);
            this.NeedStarsCount = reader.ReadInt(3);
            this.LockedTime = reader.ReadDateTime(4);
        }
    }
}
