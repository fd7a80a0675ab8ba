/*
 * Shop frame that starts the store connection when shown and has each ShopItemButton recheck its
 * purchase state, on refresh and once more when Update first sees the store connected.
 */
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;

namespace Assets.Game.UI.Frames
{
    /// <summary>
    /// Real-money shop of ShopItemButtons. Its buttons wait until the store connection has been
    /// checked.
    /// </summary>
    public class ShopFrame : FrameBase
    {
        public static ShopFrame Instanse;

        public bool IsConnectionChecked;

        protected override void OnFrameRefresh()
        {
            Instanse = this;

            if (!PurchaseHelper.IsConnected)
                PurchaseHelper.OpenStore();

            RefreshItems();
        }

        private void Update()
        {
            // Nothing here resets the flag, so the second refresh happens once per frame instance,
            // not per opening.
            if (!IsConnectionChecked && PurchaseHelper.IsConnected)
            {
                IsConnectionChecked = true;
                RefreshItems();
            }
        }

        private void RefreshItems()
        {
            foreach (var item in gameObject.GetComponentsInChildren<ShopItemButton>(true))
                item.CheckPurchase();
        }
    }
}
