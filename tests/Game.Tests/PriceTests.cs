using Assets.Game.Contracts.Infos;
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.GameIntegration.Serialization;
using Xunit;

namespace Game.Tests
{
    public class PriceTests
    {
        [Fact]
        public void DiscountTakesItsPercentOffTheValue()
        {
            Assert.Equal(159.2f, new Price(CurrencyType.Sapphire, 199, 20).CalcValue());
            Assert.Equal(15f, new Price(CurrencyType.Coins, 75, 80).CalcValue());
        }

        [Fact]
        public void DiscountedPriceSurvivesTheSavedDeal()
        {
            var deal = new PokemonStockItemInfo
            {
                Price = new Price(CurrencyType.Sapphire, 199, 40),
                GetPrice = new Price(CurrencyType.Coins, 1500)
            };

            PokemonStockItemInfo read = SerializeHelper.Clone(deal);

            Assert.Equal(CurrencyType.Sapphire, read.Price.Type);
            Assert.Equal(199, read.Price.Value);
            Assert.Equal(40, read.Price.Discount);
            Assert.Equal(CurrencyType.Coins, read.GetPrice.Type);
            Assert.Equal(1500, read.GetPrice.Value);
        }
    }
}
