using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Store location mapper class.
    /// </summary>
    public static class StoreLocationMapper
    {
        /// <summary>
        /// Converts the specified <see cref="OrgUnitLocation"/> data model collection into a collection of view model.
        /// </summary>
        /// <param name="data">The <see cref="OrgUnitLocation"/> collection to convert.</param>
        /// <returns>A collection of the StoreLocation view model equivalent to the provided data model.</returns>
        internal static Collection<StoreLocation> ConvertToViewModel(IEnumerable<OrgUnitLocation> data)
        {
            // A null input gives back null, not an empty collection, so callers have to tell "no
            // data" apart from "no locations".
            Collection<StoreLocation> result = null;

            if (data != null)
            {
                result = new Collection<StoreLocation>();
                foreach (OrgUnitLocation dataItem in data)
                {
                    // A null element stays in the result as a null entry, because the single-item
                    // overload returns null for it.
                    result.Add(StoreLocationMapper.ConvertToViewModel(dataItem));
                }
            }

            return result;
        }

        /// <summary>
        /// Converts the specified <see cref="OrgUnitLocation"/> data model into a view model.
        /// </summary>
        /// <param name="dataItem">The <see cref="OrgUnitLocation"/> to convert.</param>
        /// <returns>A view model equivalent to the provided data model.</returns>
        internal static StoreLocation ConvertToViewModel(OrgUnitLocation dataItem)
        {
            // Stays null when dataItem is null, so a null location maps to null and never to an
            // empty view model.
            StoreLocation result = null;

            if (dataItem != null)
            {
                result = new StoreLocation();
                result.ChannelId = dataItem.ChannelId;
                result.City = dataItem.City;
                result.Country = dataItem.Country;
                result.County = dataItem.County;
                // The distance becomes a string with two decimals and group separators in the
                // invariant culture, so 1234.5 becomes "1,234.50" whatever the thread culture is.
                result.Distance = string.Format(CultureInfo.InvariantCulture, "{0:N2}", dataItem.Distance);
                result.InventoryLocationId = dataItem.InventoryLocationId;
                result.Latitude = dataItem.Latitude;
                result.Longitude = dataItem.Longitude;
                result.State = dataItem.State;
                // The store name and store id come from the org unit name and number, not from the
                // channel fields.
                result.StoreName = dataItem.OrgUnitName;
                result.StoreId = dataItem.OrgUnitNumber;
                result.Street = dataItem.Street;
                result.ZipCode = dataItem.Zip;
                result.PostalAddressId = dataItem.PostalAddressId;
            }

            return result;
        }
    }
}
