// Stand-in for the Google Play Billing library behind the game's GooglePlayInAppManager. No store:
// connecting always succeeds and nothing is owned, so every product answers "not bought". Only a
// test's own call to the stand-in-only TestPurchase(productId) makes a product owned: it is then
// reported to every connected client's purchases-updated listener and listed by QueryPurchases.
// Owned products live in memory only and are cleared by EngineLoop.Reset.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GooglePlayBilling
{
    public class Purchase
    {
        public string ProductId { get; private set; }
        public string PurchaseToken { get; private set; }

        public Purchase(string productId, string purchaseToken)
        {
            ProductId = productId;
            PurchaseToken = purchaseToken;
        }
    }

    public class BillingClient
    {
        private static readonly List<BillingClient> Connected = new List<BillingClient>();
        private static readonly List<Purchase> Owned = new List<Purchase>();

        private readonly Action<List<Purchase>> _purchasesUpdated;

        public bool IsReady { get; private set; }

        static BillingClient()
        {
            EngineLoop.OnReset += () =>
            {
                Connected.Clear();
                Owned.Clear();
            };
        }

        public BillingClient(Action<List<Purchase>> purchasesUpdatedListener)
        {
            _purchasesUpdated = purchasesUpdatedListener;
        }

        public void StartConnection(Action<bool> onBillingSetupFinished)
        {
            IsReady = true;

            if (!Connected.Contains(this))
                Connected.Add(this);

            onBillingSetupFinished?.Invoke(true);
        }

        /// <summary>
        /// The products owned by this account.
        /// </summary>
        public List<Purchase> QueryPurchases()
        {
            return IsReady ? Owned.ToList() : new List<Purchase>();
        }

        /// <summary>
        /// Stand-in only, for tests: the user buys productId; connected clients hear of it.
        /// </summary>
        public static void TestPurchase(string productId)
        {
            var purchase = new Purchase(productId, Guid.NewGuid().ToString("N"));
            Owned.Add(purchase);

            foreach (var client in Connected.ToList())
                client._purchasesUpdated?.Invoke(new List<Purchase> { purchase });
        }
    }
}
