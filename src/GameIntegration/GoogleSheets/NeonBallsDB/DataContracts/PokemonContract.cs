/*
 * Holds one pokemon row and maps its eight columns to fields through ISerialize, with Write and
 * Read sharing indices 0 to 7.
 */
using System;
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;

using Assets.GameIntegration.Serialization;

namespace Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts
{
    public class PokemonContract : ISerialize
    {
        /// <summary>
        /// DataBase keys GetPokemons and the random-weight map by this value, so it must be unique
        /// per row.
        /// </summary>
        public PokemonType Type;
        /// <summary>
        /// DataBase.GetPokemonsRandoms passes this into each pokemon's PrefsRandomPercentValue.
        /// </summary>
        public int Rare;
        /// <summary>
        /// DataBase splits rows by Stage modulo GamePrefs.LevelsPerPage into page and stage views,
        /// both keyed by Stage.
        /// </summary>
        public int Stage;
        public int MaxLevel;
        public int StarCount;
        public SpriteType Sprite;
        public LanguageItemType Name;
        public LanguageItemType Description;

        public PokemonContract()
        {
        }

        public void Write(IPropertyWriter writer)
        {
            // Enum fields are stored as member names, so renaming a member breaks saved rows.
            writer.Write(0, Type.ToString());
            writer.Write(1, Rare);
            writer.Write(2, Stage);
            writer.Write(3, MaxLevel);
            writer.Write(4, StarCount);
            writer.Write(5, Sprite.ToString());
            writer.Write(6, Name.ToString());
            writer.Write(7, Description.ToString());
        }

        public void Read(IPropertyReader reader)
        {
            Type = reader.ReadEnum<PokemonType>(0);
            Rare = reader.ReadInt(1);
            Stage = reader.ReadInt(2);
            MaxLevel = reader.ReadInt(3);
            StarCount = reader.ReadInt(4);
            Sprite = reader.ReadEnum<SpriteType>(5);
            Name = reader.ReadEnum<LanguageItemType>(6);
            Description = reader.ReadEnum<LanguageItemType>(7);
        }
    }
}
