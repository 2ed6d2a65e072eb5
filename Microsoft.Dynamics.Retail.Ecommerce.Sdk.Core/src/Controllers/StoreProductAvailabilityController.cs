namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Provides product availability in stores.
    /// </summary>
    public class StoreProductAvailabilityController : ControllerBase
    {
        /// <summary>
        /// The radius, in kilometres, of the stores searched for availability.
        /// </summary>
        private const decimal NearbyStoresRadius = 100m;

        /// <summary>
        /// Gets the nearby stores, each with the quantity on hand there of each of the items.
        /// </summary>
        /// <param name="latitude">The latitude.</param>
        /// <param name="longitude">The longitude.</param>
        /// <param name="items">The items to check for availability.</param>
        /// <returns>The stores with the items' availability.</returns>
        public virtual Collection<StoreProductAvailability> GetNearbyStoresWithAvailability(decimal latitude, decimal longitude, IEnumerable<TransactionItem> items)
        {
            ChannelManager manager = ChannelManager.Create(CrtUtilities.GetCommerceRuntime());
            var itemUnits = items.Select(i => new ItemUnit { ItemId = i.ItemId, VariantInventoryDimensionId = i.VariantInventoryDimensionId }).ToList();
            var stores = manager.GetNearbyStoresWithAvailability(latitude, longitude, NearbyStoresRadius, itemUnits);

            return StoreProductAvailabilityMapper.ConvertToViewModel(stores, items);
        }

        /// <summary>
        /// Gets the available quantity of each listing.
        /// </summary>
        /// <param name="listingIds">Listing identifiers.</param>
        /// <param name="customerId">Customer identifier.</param>
        /// <returns>The available quantity per known listing.</returns>
        public virtual IEnumerable<ListingAvailableQuantity> GetListingAvailableQuantity(IEnumerable<long> listingIds, string customerId)
        {
            ProductManager manager = ProductManager.Create(CrtUtilities.GetCommerceRuntime());

            return StoreProductAvailabilityMapper.ConvertToViewModel(manager.GetProductAvailableQuantities(listingIds));
        }
    }
}
