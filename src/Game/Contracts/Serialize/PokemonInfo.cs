/*
 * Stores the level and puzzle count for one PokemonType. Read and Write map the type, level and
 * puzzle count to keys 0, 1 and 2, and CloudInfo keeps a list of these under key 4.
 */
#region

using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using Assets.GameIntegration.Serialization;

#endregion

namespace Assets.Game.Contracts.Serialize
{
    public class PokemonInfo : ISerialize
    {
        public PokemonType Type;
        public int Level;
        public int PuzzlesCount;

        public void Read(IPropertyReader reader)
        {
            Type = reader.ReadEnum<PokemonType>(0);
            Level = reader.ReadInt(1);
            PuzzlesCount = reader.ReadInt(2);
        }

        public void Write(IPropertyWriter writer)
        {
            writer.WriteEnum<PokemonType>(0, Type);
            writer.Write(1, Level);
            writer.Write(2, PuzzlesCount);
        }
    }
}
