using System;

namespace Store
{
    public interface IInAppManager
    {
        /// <summary>
        /// Raised once for each product that becomes owned, bought now or found owned on connection.
        /// </summary>
        event Action<InAppProduct> OnPurchaseSuccess;

        bool IsConnected { get; }

        /// <summary>
        /// Connects to the store and loads the products already owned.
        /// </summary>
        void Connection();
    }
}
