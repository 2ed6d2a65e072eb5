namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Diagnostics;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    
    /// <summary>
    /// E-Commerce store to product availability service.
    /// </summary>
    /// <remarks>
    /// Service layer will wrap controller call with try catch phase and ensure any thrown exception is AXSDK exception.
    /// Any component putting in ECommerceSDK.Services package should inherit from this class to share same structure.
    /// </remarks>
    [ComVisible(false)]
    public abstract class StoreProductAvailabilityServiceBase : ServiceBase<StoreProductAvailabilityController>, IStoreProductAvailabilityService
    {
        /// <summary>
        /// Gets the product availbility for each nearby stores.
        /// </summary>
        /// <param name="latitude">The latitude.</param>
        /// <param name="longitude">The longitude.</param>
        /// <param name="items">The items to check for availability.</param>
        /// <returns>The store response.</returns>
        public virtual StoreProductAvailabilityResponse GetNearbyStoresWithAvailability(decimal latitude, decimal longitude, IEnumerable<TransactionItem> items)
        {
            var response = new StoreProductAvailabilityResponse();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                // Coordinates and items pass straight to the controller, and the search radius is
                // chosen there, not by the caller.
                response.Stores = this.Controller.GetNearbyStoresWithAvailability(latitude, longitude, items);
            });

            return response;
        }
        /// <summary>
        /// Gets the available quantitites for each listing Id.
        /// </summary>
        /// <param name="listingIds">A collection of listing Ids for which to retrieve the quantity available.</param>
        /// <returns>The response.</returns>
        public virtual ListingAvailableQuantityResponse GetListingAvailableQuantities(IEnumerable<long> listingIds)
        {
            ListingAvailableQuantityResponse response = new ListingAvailableQuantityResponse();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                // A null customer id is allowed so anonymous visitors can see quantities; when
                // present it is passed to the controller with the listing ids.
                string customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);
                response.ListingAvailableQuantities = this.Controller.GetListingAvailableQuantity(listingIds, customerId);
            });

            return response;
        }

        /// <summary>
        /// Gets the product availbility for each nearby stores.
        /// </summary>
        /// <param name="latitude">The latitude.</param>
        /// <param name="longitude">The longitude.</param>
        /// <param name="distance">Distance radius.</param>
        /// <returns>The location stores results.</returns>
        public virtual StoreLocationResponse GetNearbyStores(decimal latitude, decimal longitude, int distance)
        {
            var response = new StoreLocationResponse();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                // Calls StoreLocationController directly rather than this service's own
                // controller, while still inside the request wrapper so its exceptions are
                // converted like the others.
                response.Stores = StoreLocationController.GetNearbyStores(latitude, longitude, distance);
            });

            return response;
        }
    }
}
