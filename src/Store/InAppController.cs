/*
 * Re-raises the injected store manager's purchase events as its own event: Construct subscribes
 * once injection is done, and OnDestroy unsubscribes.
 */
using System;
using UnityEngine;
using Zenject;

namespace Store
{
    /// <summary>
    /// Lives on the store-connection screen; passes each successful purchase on to the game.
    /// </summary>
    public class InAppController : MonoBehaviour
    {
        [Inject] private readonly IInAppManager _inAppManager;

        public event Action<InAppProduct> OnPurchaseSuccesses = product => { };

        /// <summary>
        /// Zenject calls this after the [Inject] fields are set, so _inAppManager is available
        /// here.
        /// </summary>
        [Inject]
        private void Construct()
        {
            _inAppManager.OnPurchaseSuccess += PurchaseSuccessHandler;
        }

        private void OnDestroy()
        {
            // The field is still null if the object is destroyed before injection.
            if (_inAppManager != null)
                _inAppManager.OnPurchaseSuccess -= PurchaseSuccessHandler;
        }

        private void PurchaseSuccessHandler(InAppProduct product)
        {
            OnPurchaseSuccesses(product);
        }
    }
}
