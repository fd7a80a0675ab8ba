/*
 * Holds one day's offers: day index, price, expiry and five lists of stock items, serialized under
 * keys 0 to 7 in the same order by Read and Write. Tutorial helpers append fixed unpriced items to
 * PokemonDeals, and the IsTutorial checks infer the tutorial stage from day 1 and the size of that
 * list.
 */
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using Assets.GameIntegration.Serialization;
using System;
using System.Collections.Generic;

namespace Assets.Game.Contracts.Infos
{
    public class DailyDealsInfo : ISerialize
    {
        public int DayIndex;
        public int Price;
        public DateTime ExpiredTime;

        public List<PokemonStockItemInfo> PokemonDeals = new List<PokemonStockItemInfo>();
        public List<PokemonStockItemInfo> Cristalls = new List<PokemonStockItemInfo>();
        public List<PokemonStockItemInfo> Bombs = new List<PokemonStockItemInfo>();
        public List<PokemonStockItemInfo> Coins = new List<PokemonStockItemInfo>();
        public List<PokemonStockItemInfo> Tokens = new List<PokemonStockItemInfo>();

        public DailyDealsInfo()
        {
        
        }

        /// <summary>
        /// True when every PokemonDeals entry is sold, and also when the list is empty; the other
        /// four lists are not checked.
        /// </summary>
        public bool IsEmptyDeals()
        {
            for (int i = 0; i < PokemonDeals.Count; i++)
            {
                if (!PokemonDeals[i].IsSold)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Only day index 1 with exactly one deal counts.
        /// </summary>
        public bool IsTutorialLaserAim()
        {
            return DayIndex == 1 && PokemonDeals.Count == 1;
        }

        /// <summary>
        /// Only day index 1 with exactly two deals counts.
        /// </summary>
        public bool IsTutorialPinguine()
        {
            return DayIndex == 1 && PokemonDeals.Count == 2;
        }

        /// <summary>
        /// Adds an entry with no Price whose reward, through GetPrice, is one Rune0.
        /// </summary>
        public void AppendTutorialFirstGift()
        {
            PokemonStockItemInfo item = new PokemonStockItemInfo()
            {
                Sprite = SpriteType.Rune0_big,
                GetPrice = new Price(CurrencyType.Rune0, 1),
                Price = null
            };
            PokemonDeals.Add(item);
        }

        /// <summary>
        /// Adds ten LaserAim with no Price.
        /// </summary>
        public void AppendTutorialLaserAim()
        {
            PokemonStockItemInfo item = new PokemonStockItemInfo()
            {
                Count = 10,
                Price = null,
                Type = PokemonType.LaserAim
            };
            PokemonDeals.Add(item);
        }

        /// <summary>
        /// Adds ten FireBoom with no Price.
        /// </summary>
        public void AppendTutorialPinguine()
        {
            PokemonStockItemInfo item = new PokemonStockItemInfo()
            {
                Count = 10,
                Price = null,
                Type = PokemonType.FireBoom
            };
            PokemonDeals.Add(item);
        }

        /// <summary>
        /// Empties the lists but keeps DayIndex, Price and ExpiredTime.
        /// </summary>
        public void Clear()
        {
            PokemonDeals.Clear();
            Cristalls.Clear();
            Bombs.Clear();
            Coins.Clear();
            Tokens.Clear();
        }

        /// <summary>
        /// Replaces each list field with the list the reader returns, so references held elsewhere
        /// to the old lists are not updated.
        /// </summary>
        public void Read(IPropertyReader reader)
        {
            this.DayIndex = reader.ReadInt(0);
            this.Price = reader.ReadInt(1);
            this.ExpiredTime = reader.ReadDateTime(2);
            this.PokemonDeals = reader.ReadList<PokemonStockItemInfo>(3);
            this.Cristalls = reader.ReadList<PokemonStockItemInfo>(4);
            this.Bombs = reader.ReadList<PokemonStockItemInfo>(5);
            this.Coins = reader.ReadList<PokemonStockItemInfo>(6);
            this.Tokens = reader.ReadList<PokemonStockItemInfo>(7);
        }

        public void Write(IPropertyWriter writer)
        {
            writer.Write(0, this.DayIndex);
            writer.Write(1, this.Price);
            writer.Write(2, this.ExpiredTime);
            writer.WriteList<PokemonStockItemInfo>(3, this.PokemonDeals);
            writer.WriteList<PokemonStockItemInfo>(4, this.Cristalls);
            writer.WriteList<PokemonStockItemInfo>(5, this.Bombs);
            writer.WriteList<PokemonStockItemInfo>(6, this.Coins);
            writer.WriteList<PokemonStockItemInfo>(7, this.Tokens);
        }
    }
}
