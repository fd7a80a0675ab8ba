/*
 * A shop button that labels itself from its PurchaseType, shows a "Sold" image once that purchase
 * is owned, and on click either requests a rewarded video (free item) or starts a store purchase.
 * CheckPurchase must run before the label or sold image is used: it looks up the "Text" and "Sold"
 * children once, then refreshes both.
 */
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Queue;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    public class ShopItemButton : MonoBehaviour
    {
        public PurchaseType Type;

        private Image _soldImg;
        private TextMeshProUGUI _text;

        public void CheckPurchase()
        {
            // Requires children named "Text" and "Sold"; if one is missing, Find returns null and
            // this line throws.
            if (_text == null)
            {
                _text = gameObject.transform.Find("Text").GetComponent<TextMeshProUGUI>();
            }

            if (_soldImg == null)
            {
                _soldImg = gameObject.transform.Find("Sold").GetComponent<Image>();
            }

            RefreshText();
            _soldImg.enabled = PurchaseHelper.IsPurchased(Type);
        }

        void RefreshText()
        {
            switch (Type)
            {
                case PurchaseType.disableads:
                    _text.text = TranslateHelper.GetTextValue("Menu_DisableAds");
                    break;
                case PurchaseType.freebombs:
                    _text.text = TranslateHelper.GetTextValue("Menu_Gifts");
                    break;
                case PurchaseType.bombpack5:
                case PurchaseType.bombpack10:
                case PurchaseType.bombpack30:
                case PurchaseType.bombpack60:
                    // The key comes from the enum name, for example bombpack5 gives
                    // "iap_bombpack5".
                    _text.text = TranslateHelper.GetTextValue("iap_" + Type);
                    break;
                default:
                    // Any other type only logs and leaves the text as it was.
                    Debug.Log(Type + " not found");
                    break;
            }
        }

        public void OnButtonClick()
        {
            // The free item skips the shop checks below and asks for a rewarded video priced as
            // one bomb.
            if (Type == PurchaseType.freebombs)
            {
                AdHelper.LoadRewardedVideo(new Price(CurrencyType.Bomb, 1));
                return;
            }

            // A purchase starts only when the shop frame exists, has finished its connection check
            // and the item is not already owned; otherwise the click is ignored without feedback.
            if (ShopFrame.Instanse == null)
            {
                return;
            }

            if (ShopFrame.Instanse.IsConnectionChecked == false)
            {
                return;
            }

            if (PurchaseHelper.IsPurchased(Type))
            {
                return;
            }

            PurchaseHelper.Purchase(Type);
        }
    }
}
