using System;
using System.Collections.Generic;
using GooglePlayBilling;
using UnityEngine;
using Zenject;

namespace Store
{
    /// <summary>
    /// Google Play billing: owned purchases mark the products in InAppDictionary. Only the store's
    /// answer marks a product bought.
    /// </summary>
    public class GooglePlayInAppManager : IInAppManager
    {
        [Inject] private readonly InAppDictionary _inAppDictionary;

        public event Action<InAppProduct> OnPurchaseSuccess = product => { };

        private BillingClient _billingClient;

        public void Connection()
        {
            if (_billingClient == null)
                _billingClient = new BillingClient(OnPurchasesUpdated);

            if (_billingClient.IsReady)
                return;

            _billingClient.StartConnection(OnSetupFinished);
        }

        private void OnSetupFinished(bool ready)
        {
            $"GooglePlayInAppManager connected: {ready}".LogEditor(Color.white);

            if (ready)
                OnPurchasesUpdated(_billingClient.QueryPurchases());
        }

        private void OnPurchasesUpdated(List<Purchase> purchases)
        {
            foreach (var purchase in purchases)
            {
                var data = _inAppDictionary.FindByProductId(purchase.ProductId);

                // Unknown products and products already marked are skipped, so each raises once.
                if (data == null || data.IsPurchased.Value)
                    continue;

                data.IsPurchased.Value = true;
                OnPurchaseSuccess(data.Product);
            }
        }
    }
}
