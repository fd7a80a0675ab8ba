using System.Collections.Generic;
using Assets.Game.Contracts.Infos;
using Assets.Game.Core.Pooling;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Controls.Pokemons;
using Assets.Game.UI.Frames.Base;
using Assets.GameIntegration.Access.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    /// <summary>
    /// Daily-deals shop. Each list of the deals has its own section of pooled tiles; creature
    /// slots not yet unlocked on the current shop page are shown locked.
    /// </summary>
    public class ShopPokemonFrame : FrameBase
    {
        public static ShopPokemonFrame Instance;

        public BuyControl BuyFrame;
        public RefreshActionControl RefreshAction;

        public RectTransform Content;
        public RectTransform PokemonDealsContent;
        public RectTransform CristallsContent;
        public RectTransform BombsContent;
        public RectTransform CoinsContent;
        public RectTransform TokensContent;

        /// <summary>
        /// One pool per section, in the order of the deal lists: creatures, sapphires, bombs,
        /// coins, tokens.
        /// </summary>
        private SimpleGamePooling<PokemonStockItem>[] _sections;
        private bool _isStoreConnected;

        protected override void OnFrameBegin()
        {
            _sections = new SimpleGamePooling<PokemonStockItem>[]
            {
                CreatePooling(PokemonDealsContent), CreatePooling(CristallsContent), CreatePooling(BombsContent),
                CreatePooling(CoinsContent), CreatePooling(TokensContent)
            };
            BuyFrame.OnBuy += RefreshDeals;
        }

        private SimpleGamePooling<PokemonStockItem> CreatePooling(Transform parent)
        {
            var pooling = new SimpleGamePooling<PokemonStockItem>(PrefabType.PokemonStockItem);
            pooling.SetParent(parent);
            return pooling;
        }

        private void Update()
        {
            // Real-money tiles wait for the store; once it has connected they show their prices.
            if (!_isStoreConnected && PurchaseHelper.IsConnected)
            {
                _isStoreConnected = true;
                RefreshDeals();
            }
        }

        protected override void OnFrameRefresh()
        {
            Instance = this;
            if (!PurchaseHelper.IsConnected)
                PurchaseHelper.OpenStore();

            BuyFrame.gameObject.SetActive(false);
            RefreshAction.gameObject.SetActive(false);
            RefreshDeals();
            ScrollToTop();
            // The deals are seen here, so the shop buttons stop counting them.
            PokemonTool.UnlookedDealsCount.SetValue(0);

            // With every creature deal sold there is nothing left to buy, so new deals are offered.
            if (PokemonTool.GetDailyDeals(false).IsEmptyDeals())
                RefreshAction.Open();
        }

        public void RefreshDeals()
        {
            DailyDealsInfo deals = PokemonTool.GetDailyDeals(false);

            Fill(_sections[0], deals.PokemonDeals);
            Fill(_sections[1], deals.Cristalls);
            Fill(_sections[2], deals.Bombs);
            Fill(_sections[3], deals.Coins);
            Fill(_sections[4], deals.Tokens);

            // Slots come three to a shop page; the rest of the unlocked page shows the stage that
            // opens each slot.
            int page = PokemonTool.GetUnlockPokemonShopPage(GamePrefs.GetFirstNotPlayedLevel(GamePrefs.GetLevels()));
            int slots = Mathf.Min((page + 1) * 3, PokemonTool.UnlockStages.Length);
            for (int i = deals.PokemonDeals.Count; i < slots; i++)
                _sections[0].Create().SetAsLocked(PokemonTool.UnlockStages[i]);
        }

        private void Fill(SimpleGamePooling<PokemonStockItem> pooling, List<PokemonStockItemInfo> items)
        {
            pooling.DestroyAll();
            for (int i = 0; i < items.Count; i++)
                pooling.Create().SetStockItem(items[i]);
        }

        /// <summary>
        /// Marks the tile that sold a completed in-app purchase.
        /// </summary>
        public void OnConsumed(PurchaseType type)
        {
            foreach (var section in _sections)
                foreach (var item in section.ActiveArray)
                    item.OnConsumed(type);

            RefreshDeals();
        }

        /// <summary>
        /// Back from the creature page returns to the deals, not to the buy dialog.
        /// </summary>
        public void OnCurrentPokemonOpen()
        {
            BuyFrame.gameObject.SetActive(false);
        }

        public void ScrollToTop()
        {
            ScrollToSection(PokemonDealsContent);
        }

        public void ScrollToBuyBombs()
        {
            ScrollToSection(BombsContent);
        }

        public void ScrollTo(CurrencyType type)
        {
            switch (type)
            {
                case CurrencyType.Sapphire:
                    ScrollToSection(CristallsContent);
                    break;
                case CurrencyType.Coins:
                    ScrollToSection(CoinsContent);
                    break;
                case CurrencyType.Bomb:
                case CurrencyType.Electro:
                case CurrencyType.Multy:
                    ScrollToBuyBombs();
                    break;
                case CurrencyType.Rune0:
                case CurrencyType.Rune1:
                case CurrencyType.Rune2:
                case CurrencyType.Rune3:
                    ScrollToSection(TokensContent);
                    break;
                default:
                    ScrollToTop();
                    break;
            }
        }

        private void ScrollToSection(RectTransform section)
        {
            Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, -section.anchoredPosition.y);
        }

        public override void OnButtonClick(Button button)
        {
            base.OnButtonClick(button);

            switch (button.name)
            {
                case "RefreshButton":
                    RefreshAction.Open();
                    break;
                case "ShopButton":
                    FrameCanvasSystem.Instanse.ShowShopFrame();
                    break;
                case "MenuButton":
                    FrameCanvasSystem.Instanse.ShowSplash();
                    break;
            }
        }
    }
}
