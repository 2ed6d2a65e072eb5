namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Globalization;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Wish List mapper class.
    /// </summary>
    public static class WishListMapper
    {
        /// <summary>
        /// Converts the specified <see cref="CommerceList"/> data model into a view model.
        /// </summary>
        /// <param name="wishList">The <see cref="CommerceList"/> to convert.</param>
        /// <returns>A view model equivalent to the provided data model.</returns>
        internal static WishList ConvertToViewModel(CommerceList wishList)
        {
            // wishList is used without a null check, so a null list throws rather than giving back
            // null.
            return new WishList
            {
                Id = wishList.Id,
                Name = wishList.Name,
                CustomerId = wishList.CustomerId,
                IsFavorite = wishList.IsFavorite,
                WishListLines = ConvertToViewModel(wishList.CommerceListLines)
            };
        }

        /// <summary>
        /// Converts the specified <see cref="CommerceListLine"/> data model collection into a view model collection.
        /// </summary>
        /// <param name="wishListLines">The <see cref="CommerceListLine"/> collection to convert.</param>
        /// <returns>A collection of the WishListLine view model equivalent to the provided data model.</returns>
        internal static Collection<WishListLine> ConvertToViewModel(IEnumerable<CommerceListLine> wishListLines)
        {
            // Always gives a new collection, empty for an empty input. A null input throws in the
            // foreach.
            Collection<WishListLine> viewWishListLines = new Collection<WishListLine>();
            // Each line gets its own new view object, so changing a view line leaves the
            // data-model line as it was.
            foreach (CommerceListLine commerceListLine in wishListLines)
            {
                WishListLine viewCommerceListLine = new WishListLine();
                viewCommerceListLine.WishListId = commerceListLine.CommerceListId;
                viewCommerceListLine.LineId = commerceListLine.LineId;
                viewCommerceListLine.CustomerId = commerceListLine.CustomerId;
                viewCommerceListLine.ProductId = commerceListLine.ProductId;
                viewCommerceListLine.Quantity = commerceListLine.Quantity;
                viewWishListLines.Add(viewCommerceListLine);
            }

            return viewWishListLines;
        }

        /// <summary>
        /// Converts the specified <see cref="WishList"/> view model into a data model.
        /// </summary>
        /// <param name="wishList">The <see cref="WishList"/> to convert.</param>
        /// <returns>A data model equivalent to the provided view model.</returns>
        internal static CommerceList ConvertToDataModel(WishList wishList)
        {
            // The lines are converted with the same field mapping as ConvertToViewModel, so a
            // round trip keeps id, line id, customer, product and quantity.
            return new CommerceList
            {
                Id = wishList.Id,
                Name = wishList.Name,
                CustomerId = wishList.CustomerId,
                IsFavorite = System.Convert.ToBoolean(wishList.IsFavorite, CultureInfo.InvariantCulture),
                CommerceListLines = ConvertToDataModel(wishList.WishListLines)
            };
        }

        /// <summary>
        /// Converts the specified <see cref="WishListLine"/> view model collection into a data model collection.
        /// </summary>
        /// <param name="wishListLines">The <see cref="WishListLine"/> collection to convert.</param>
        /// <returns>A collection of the CommerceListLine data model equivalent to the provided view model.</returns>
        internal static Collection<CommerceListLine> ConvertToDataModel(IEnumerable<WishListLine> wishListLines)
        {
            // A null input throws in the foreach.
            Collection<CommerceListLine> dataModelWishListLines = new Collection<CommerceListLine>();
            foreach (WishListLine wishListLine in wishListLines)
            {
                CommerceListLine dataModelCommerceListLine = new CommerceListLine();
                dataModelCommerceListLine.CommerceListId = wishListLine.WishListId;
                dataModelCommerceListLine.LineId = wishListLine.LineId;
                dataModelCommerceListLine.CustomerId = wishListLine.CustomerId;
                dataModelCommerceListLine.ProductId = wishListLine.ProductId;
                dataModelCommerceListLine.Quantity = wishListLine.Quantity;
                dataModelWishListLines.Add(dataModelCommerceListLine);
            }

            return dataModelWishListLines;
        }
    }
}
