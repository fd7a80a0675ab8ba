// Stand-in for Unity IAP, the app store's billing (service, not rebuilt): a plain local store. Connect succeeds at once; Purchase always answers unpaid (cancelled); only a test's own CompletePurchase call completes a purchase. No network.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class LocalStore
    {
        private static readonly Dictionary<string, Action<string, bool>> _listeners = new Dictionary<string, Action<string, bool>>();

        public static bool IsConnected { get; private set; }

        /// <summary>ISO code of the currency real-money prices are in.</summary>
        public static string CurrencyCode
        {
            get { return "USD"; }
        }

        public static void Connect()
        {
            IsConnected = true;
        }

        /// <summary>
        /// Asks the store for the product sku. The listener is kept for that SKU and answered at
        /// once with paid = false: nothing is ever paid here by itself.
        /// </summary>
        public static void Purchase(string sku, Action<string, bool> onResult)
        {
            _listeners[sku] = onResult;
            onResult(sku, false);
        }

        /// <summary>
        /// For tests only, never called by the game or the start: the payment for sku went through.
        /// Calls the listener of the last Purchase of that SKU with paid = true, once.
        /// </summary>
        public static void CompletePurchase(string sku)
        {
            Action<string, bool> listener;
            if (_listeners.TryGetValue(sku, out listener))
            {
                _listeners.Remove(sku);
                listener(sku, true);
            }
        }
    }
}
