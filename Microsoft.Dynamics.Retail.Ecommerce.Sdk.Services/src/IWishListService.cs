namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// The wish list service operations; implemented by WishListServiceBase.
    /// </summary>
    public interface IWishListService
    {
        /// <summary>
        /// Gets a wish list by id.
        /// </summary>
        WishListResponse GetWishList(string wishListId);

        /// <summary>
        /// Gets wish lists for the current customer.
        /// </summary>
        WishListCollectionResponse GetWishListsForCurrentCustomer();

        /// <summary>
        /// Deletes a wish list.
        /// </summary>
        NullResponse DeleteWishList(string wishListId);

        /// <summary>
        /// Adds an empty wish list.
        /// </summary>
        WishListResponse CreateWishList(string wishListName);

        /// <summary>
        /// Adds items to a wish list.
        /// </summary>
        WishListResponse AddItemsToWishList(string wishListId, IEnumerable<Listing> listings);

        /// <summary>
        /// Updates quantity and delivery options of items on a wishlist.
        /// </summary>
        WishListResponse UpdateItemsOnWishList(string wishListId, IEnumerable<Listing> listings);

        /// <summary>
        /// Updates properties on a wish list.
        /// </summary>
        WishListResponse UpdateWishListProperties(string wishListId, string wishListName, bool? isFavorite);

        /// <summary>
        /// Removes an item from a wish list.
        /// </summary>
        NullResponse RemoveItemFromWishList(string wishListId, string listingId);
    }
}
