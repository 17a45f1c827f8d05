using System;

namespace Store
{
    public interface IInAppManager
    {
        /// <summary>
        /// Raised once for each product that becomes owned, bought now or found owned on connection.
        /// </summary>
        event Action<InAppProduct> OnPurchaseSuccess;

        /// <summary>
        /// Connects to the store and loads the products already owned.
        /// </summary>
        void Connection();
    }
}
