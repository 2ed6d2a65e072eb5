// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.Client
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>Channel data: configuration, tender types, countries, categories and stores.</summary>
    public class ChannelManager
    {
        private readonly CommerceRuntime runtime;

        private ChannelManager(CommerceRuntime runtime)
        {
            this.runtime = runtime;
        }

        /// <summary>Creates a manager.</summary>
        public static ChannelManager Create(CommerceRuntime runtime)
        {
            return new ChannelManager(runtime);
        }

        /// <summary>The channel id.</summary>
        public long GetCurrentChannelId()
        {
            return this.runtime.Data.ChannelId;
        }

        /// <summary>The channel configuration.</summary>
        public ChannelConfiguration GetChannelConfiguration()
        {
            return this.runtime.Data.Configuration;
        }

        /// <summary>The categories.</summary>
        public PagedResult<Category> GetChannelCategoryHierarchy(QueryResultSettings settings)
        {
            return new PagedResult<Category>(this.runtime.Data.Categories, settings);
        }

        /// <summary>The tender types.</summary>
        public PagedResult<TenderType> GetChannelTenderTypes(QueryResultSettings settings)
        {
            return new PagedResult<TenderType>(this.runtime.Data.TenderTypes, settings);
        }

        /// <summary>The countries.</summary>
        public PagedResult<CountryRegionInfo> GetCountryRegions(QueryResultSettings settings)
        {
            return new PagedResult<CountryRegionInfo>(this.runtime.Data.Countries, settings);
        }

        /// <summary>The states of a country (none for an unknown country).</summary>
        public PagedResult<StateProvinceInfo> GetStateProvinces(string countryRegionId, QueryResultSettings settings)
        {
            CountryData country = this.runtime.Data.Countries.FirstOrDefault(c => string.Equals(c.CountryRegionId, countryRegionId, StringComparison.OrdinalIgnoreCase));
            return new PagedResult<StateProvinceInfo>(country?.States ?? new List<StateProvinceInfo>(), settings);
        }

        /// <summary>The stores within a radius of a point, nearest first.</summary>
        public ReadOnlyCollection<OrgUnitLocation> GetNearbyStores(decimal latitude, decimal longitude, decimal radius)
        {
            return this.Nearby(latitude, longitude, radius).Select(s => s.Store.At(s.Distance)).ToList().AsReadOnly();
        }

        /// <summary>The stores within a radius of a point with the quantity on hand of each item there.</summary>
        public ReadOnlyCollection<OrgUnitAvailability> GetNearbyStoresWithAvailability(decimal latitude, decimal longitude, decimal radius, IEnumerable<ItemUnit> items)
        {
            var result = new List<OrgUnitAvailability>();
            foreach (var (store, distance) in this.Nearby(latitude, longitude, radius))
            {
                var availabilities = new List<ItemAvailability>();
                foreach (ItemUnit item in items)
                {
                    foreach (var stock in store.Inventory)
                    {
                        Product product = this.runtime.FindProduct(stock.Key, out ProductVariant variant);
                        if (product != null && product.ItemId == item.ItemId && (variant?.InventoryDimensionId ?? string.Empty) == (item.VariantInventoryDimensionId ?? string.Empty))
                        {
                            availabilities.Add(new ItemAvailability { RecordId = stock.Key, ItemId = item.ItemId, VariantInventoryDimensionId = item.VariantInventoryDimensionId, InventoryLocationId = store.InventoryLocationId, AvailableQuantity = stock.Value });
                        }
                    }
                }

                result.Add(new OrgUnitAvailability { OrgUnitLocation = store.At(distance), ItemAvailabilities = availabilities });
            }

            return result.AsReadOnly();
        }

        /// <summary>The stores within a radius of a point with their distances (km, 2 decimals), nearest first.</summary>
        private IEnumerable<(StoreData Store, decimal Distance)> Nearby(decimal latitude, decimal longitude, decimal radius)
        {
            return this.runtime.Data.Stores
                .Select(s => (Store: s, Distance: Math.Round(Distance(latitude, longitude, s.Latitude, s.Longitude), 2)))
                .Where(s => s.Distance <= radius).OrderBy(s => s.Distance).ToList();
        }

        /// <summary>The great-circle (haversine) distance in kilometres between two points.</summary>
        private static decimal Distance(decimal latitude1, decimal longitude1, decimal latitude2, decimal longitude2)
        {
            const double Radian = Math.PI / 180;
            double dLat = (double)(latitude2 - latitude1) * Radian;
            double dLon = (double)(longitude2 - longitude1) * Radian;
            double a = Math.Pow(Math.Sin(dLat / 2), 2) + (Math.Cos((double)latitude1 * Radian) * Math.Cos((double)latitude2 * Radian) * Math.Pow(Math.Sin(dLon / 2), 2));
            return (decimal)(2 * 6371 * Math.Asin(Math.Sqrt(a)));
        }
    }
}
