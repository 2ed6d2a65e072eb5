namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// The store product availability service operations; implemented by StoreProductAvailabilityServiceBase.
    /// </summary>
    public interface IStoreProductAvailabilityService
    {
        /// <summary>
        /// Gets the product availability for each nearby store.
        /// </summary>
        StoreProductAvailabilityResponse GetNearbyStoresWithAvailability(decimal latitude, decimal longitude, IEnumerable<TransactionItem> items);

        /// <summary>
        /// Gets the available quantities for each listing Id.
        /// </summary>
        ListingAvailableQuantityResponse GetListingAvailableQuantities(IEnumerable<long> listingIds);

        /// <summary>
        /// Gets the stores within a distance of a location.
        /// </summary>
        StoreLocationResponse GetNearbyStores(decimal latitude, decimal longitude, int distance);
    }
}
