/*
 * One offer entry with purchase kind, sprite, pokemon type, count, cost and reward prices, and a
 * sold flag, stored under keys 0 to 6 by both Write and Read. Count and IsSold are obscured
 * anti-cheat types: they are written as plain int and bool and assigned back from plain values on
 * read.
 */
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using Assets.GameIntegration.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

namespace Assets.Game.Contracts.Infos
{
    public class PokemonStockItemInfo : ISerialize
    {
        public PurchaseType Purchase;
        public SpriteType Sprite;
        public PokemonType Type;
        public ObscuredInt Count;
        public Price Price;
        public Price GetPrice;
        public ObscuredBool IsSold;

        public PokemonStockItemInfo()
        {
           
        }

        public void Write(IPropertyWriter writer)
        {
            writer.WriteEnum<PurchaseType>(0, Purchase);
            writer.WriteEnum<SpriteType>(1, Sprite);
            writer.WriteEnum<PokemonType>(2, Type);

            // The explicit casts turn the obscured values into plain ones before writing.
            writer.Write(3, (int)this.Count);
            writer.Write<Price>(4, this.Price);
            writer.Write<Price>(5, this.GetPrice);
            writer.Write(6, (bool)this.IsSold);
        }

        public void Read(IPropertyReader reader)
        {
            this.Purchase = reader.ReadEnum<PurchaseType>(0);
            this.Sprite = reader.ReadEnum<SpriteType>(1);
            this.Type = reader.ReadEnum<PokemonType>(2);



            // The plain values read here convert back into the obscured types when assigned.
            this.Count = reader.ReadInt(3);
            this.Price = reader.Read<Price>(4);
            this.GetPrice = reader.Read<Price>(5);
            this.IsSold = reader.ReadBool(6);
        }
    }
}
