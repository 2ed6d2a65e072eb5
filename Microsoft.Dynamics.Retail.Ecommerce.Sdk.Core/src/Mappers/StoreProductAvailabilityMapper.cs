namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Store product availability mapper class.
    /// </summary>
    public static class StoreProductAvailabilityMapper
    {
        /// <summary>
        /// Converts the specified <see cref="OrgUnitAvailability"/> data model collection into a collection of view model.
        /// </summary>
        /// <param name="data">The <see cref="OrgUnitAvailability"/> collection to convert.</param>
        /// <param name="shoppingCartItems">Items in shopping cart.</param>
        /// <returns>A collection of the StoreProductAvailability view model equivalent to the provided data model.</returns>
        internal static Collection<StoreProductAvailability> ConvertToViewModel(IEnumerable<OrgUnitAvailability> data, IEnumerable<TransactionItem> shoppingCartItems)
        {
            // A null input gives back null, while the ProductAvailableQuantity overload below
            // gives back an empty list instead.
            Collection<StoreProductAvailability> result = null;

            if (data != null)
            {
                result = new Collection<StoreProductAvailability>();
                foreach (OrgUnitAvailability dataItem in data)
                {
                    // The same cart items are passed to every store, so each store's lines are
                    // matched against the whole cart.
                    result.Add(StoreProductAvailabilityMapper.ConvertToViewModel(dataItem, shoppingCartItems));
                }
            }

            return result;
        }

        /// <summary>
        /// Converts the specified <see cref="OrgUnitAvailability"/> data model into a view model.
        /// </summary>
        /// <param name="dataItem">The <see cref="OrgUnitAvailability"/> to convert.</param>
        /// <param name="shoppingCartItems">Items in shopping cart.</param>
        /// <returns>A view model equivalent to the provided data model.</returns>
        internal static StoreProductAvailability ConvertToViewModel(OrgUnitAvailability dataItem, IEnumerable<TransactionItem> shoppingCartItems)
        {
            StoreProductAvailability result = null;

            if (dataItem != null)
            {
                result = new StoreProductAvailability();
                // OrgUnitLocation is read without a null check, so an availability record with no
                // location throws here.
                result.ChannelId = dataItem.OrgUnitLocation.ChannelId;
                result.City = dataItem.OrgUnitLocation.City;
                result.Country = dataItem.OrgUnitLocation.Country;
                result.County = dataItem.OrgUnitLocation.County;
                // Formatted the same way as in StoreLocationMapper (for example 3.456 becomes
                // "3.46"), so both views show distance alike.
                result.Distance = string.Format(CultureInfo.InvariantCulture, "{0:N2}", dataItem.OrgUnitLocation.Distance);
                result.InventoryLocationId = dataItem.OrgUnitLocation.InventoryLocationId;
                result.Latitude = dataItem.OrgUnitLocation.Latitude;
                result.Longitude = dataItem.OrgUnitLocation.Longitude;
                result.State = dataItem.OrgUnitLocation.State;
                result.StoreName = dataItem.OrgUnitLocation.OrgUnitName;
                result.StoreId = dataItem.OrgUnitLocation.OrgUnitNumber;
                result.Street = dataItem.OrgUnitLocation.Street;
                result.ZipCode = dataItem.OrgUnitLocation.Zip;
                result.PostalAddressId = dataItem.OrgUnitLocation.PostalAddressId;

                // Lines are added to ProductAvailabilities as the view model creates it, and
                // ItemAvailabilities is walked without a null check.
                foreach (var itemAvailability in dataItem.ItemAvailabilities)
                {
                    result.ProductAvailabilities.Add(StoreProductAvailabilityMapper.ConvertToViewModel(itemAvailability, shoppingCartItems));
                }
            }

            return result;
        }

        /// <summary>
        /// Converts the specified <see cref="ItemAvailability"/> data model collection into a collection of view model.
        /// </summary>
        /// <param name="data">The <see cref="ItemAvailability"/> collection to convert.</param>
        /// <param name="shoppingCartItems">Items in shopping cart.</param>
        /// <returns>A collection of the StoreProductAvailability view model equivalent to the provided data model.</returns>
        internal static Collection<StoreProductAvailabilityItem> ConvertToViewModel(IEnumerable<ItemAvailability> data, IEnumerable<TransactionItem> shoppingCartItems)
        {
            // Stays null for null input, as the other collection overloads here do.
            Collection<StoreProductAvailabilityItem> result = null;

            if (data != null)
            {
                result = new Collection<StoreProductAvailabilityItem>();
                foreach (ItemAvailability dataItem in data)
                {
                    result.Add(StoreProductAvailabilityMapper.ConvertToViewModel(dataItem, shoppingCartItems));
                }
            }

            return result;
        }

        /// <summary>
        /// Converts the specified <see cref="ItemAvailability"/> data model into a view model.
        /// </summary>
        /// <param name="dataItem">The <see cref="ItemAvailability"/> to convert.</param>
        /// <param name="shoppingCartItems">Items in shopping cart.</param>
        /// <returns>A view model equivalent to the provided data model.</returns>
        internal static StoreProductAvailabilityItem ConvertToViewModel(ItemAvailability dataItem, IEnumerable<TransactionItem> shoppingCartItems)
        {
            StoreProductAvailabilityItem result = null;

            if (dataItem != null)
            {
                result = new StoreProductAvailabilityItem();
                // Product details are looked up only when the cart has items. With an empty or
                // null cart, ProductDetails keeps its default value.
                if (shoppingCartItems != null && shoppingCartItems.Any())
                {
                    // A cart item matches only when both the item id and the variant dimension id
                    // are equal. Comparing by item id alone would mix up variants of one product.
                    // If several cart lines match, the first one wins.
                    var cartItem = shoppingCartItems.FirstOrDefault(item => item.ItemId == dataItem.ItemId && item.VariantInventoryDimensionId == dataItem.VariantInventoryDimensionId);
                    // A store item that is in no cart line keeps the default ProductDetails.
                    if (cartItem != null)
                    {
                        result.ProductDetails = cartItem.ProductDetails;
                    }
                }

                result.RecordId = dataItem.RecordId;
                result.ItemId = dataItem.ItemId;
                result.VariantInventoryDimensionId = dataItem.VariantInventoryDimensionId;
                result.InventoryLocationId = dataItem.InventoryLocationId;
                result.AvailableQuantity = dataItem.AvailableQuantity;
            }

            return result;
        }

        /// <summary>
        /// Converts the specified <see cref="ProductAvailableQuantity"/> data model into a view model.
        /// </summary>
        /// <param name="itemAvailability">The <see cref="ProductAvailableQuantity"/> to convert.</param>
        /// <returns>A view model equivalent to the provided data model.</returns>
        internal static ListingAvailableQuantity ConvertToViewModel(ProductAvailableQuantity itemAvailability)
        {
            // A null input maps to null, and the list overload below skips those nulls.
            ListingAvailableQuantity result = null;

            if (itemAvailability != null)
            {
                result = new ListingAvailableQuantity();
                result.ListingId = itemAvailability.ProductId;
                result.UnitOfMeasure = itemAvailability.UnitOfMeasure;
                result.AvailableQuantity = itemAvailability.AvailableQuantity;
            }

            return result;
        }

        /// <summary>
        /// Converts the specified <see cref="ProductAvailableQuantity"/> data model into a view model.
        /// </summary>
        /// <param name="itemAvailabilities">The <see cref="ProductAvailableQuantity"/> to convert.</param>
        /// <returns>A view model equivalent to the provided data model.</returns>
        internal static IEnumerable<ListingAvailableQuantity> ConvertToViewModel(IEnumerable<ProductAvailableQuantity> itemAvailabilities)
        {
            // Unlike the other collection overloads, this one never returns null. A null or empty
            // input gives an empty list.
            List<ListingAvailableQuantity> result = new List<ListingAvailableQuantity>();
            if (itemAvailabilities != null)
            {
                ListingAvailableQuantity viewModel;
                foreach (var itemAvailability in itemAvailabilities)
                {
                    viewModel = ConvertToViewModel(itemAvailability);
                    // Null elements are dropped, so the result can hold fewer entries than the
                    // input.
                    if (viewModel != null)
                    {
                        result.Add(viewModel);
                    }
                }
            }

            return result;
        }
    }
}
