/*
 * Checks store lookup by coordinates. It covers stores within a distance, sorted nearest first
 * with a two-decimal distance, the stock of given items per store, and available quantities per
 * listing.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests
{
    using System.Linq;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Xunit;

    public class StoreTests
    {
        [Fact]
        public void NearbyStores_WithinDistance_NearestFirstWithComputedDistance()
        {
            var shop = new Shop();
            var stores = shop.Stores.GetNearbyStores(47.6101m, -122.3421m, 20).Stores;
            // With a distance of 20 only the two nearest stores qualify. The first shows 0.00
            // because it lies at the query point.
            Assert.Equal(new[] { "S0001 Seattle Downtown 0.00", "S0002 Bellevue 10.59" }, stores.Select(s => s.StoreId + " " + s.StoreName + " " + s.Distance));
            Assert.Equal(("1500 4th Ave", "Seattle", "98101"), (stores[0].Street, stores[0].City, stores[0].ZipCode));
            Assert.Equal(new[] { "S0001", "S0002", "S0003", "S0004" }, shop.Stores.GetNearbyStores(47.6101m, -122.3421m, 200).Stores.Select(s => s.StoreId));
        }

        [Fact]
        public void Availability_PerNearbyStoreAndPerListing()
        {
            var shop = new Shop();
            var items = new[] { new TransactionItem { ItemId = "MUG-001" }, new TransactionItem { ItemId = "TSH-001", VariantInventoryDimensionId = "TSH-001-BLUE-M" } };
            // No distance is passed here, and the result covers three stores. S0003's entry
            // carries no line for the shirt variant.
            var stores = shop.Stores.GetNearbyStoresWithAvailability(47.6101m, -122.3421m, items).Stores;
            // Each availability is keyed by its variant dimension id when one is set, and by its
            // item id otherwise.
            Assert.Equal(
                new[] { "S0001 0.00 MUG-001:25 TSH-001-BLUE-M:3", "S0002 10.59 MUG-001:12 TSH-001-BLUE-M:6", "S0003 40.46 MUG-001:7" },
                stores.Select(s => string.Join(" ", new[] { s.StoreId, s.Distance }.Concat(s.ProductAvailabilities.Select(a => (a.VariantInventoryDimensionId ?? a.ItemId) + ":" + a.AvailableQuantity.ToString("0"))))));

            var quantities = shop.Stores.GetListingAvailableQuantities(new long[] { 1001, 1006, 2002, 1003 }).ListingAvailableQuantities;
            // Quantities come back in the order the listing ids were requested, not sorted.
            Assert.Equal(new[] { "1001:44", "1006:29", "2002:9", "1003:75" }, quantities.Select(q => q.ListingId + ":" + q.AvailableQuantity.ToString("0")));
        }
    }
}
