namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Provides the wish lists of a customer; another customer's list is not reachable.
    /// </summary>
    public class WishListController : ControllerBase
    {
        /// <summary>
        /// Gets a wish list of the customer.
        /// </summary>
        /// <param name="wishListId">Wish list identifier.</param>
        /// <param name="customerId">Customer identifier.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>The wish list.</returns>
        public virtual WishList GetWishList(string wishListId, string customerId, ISearchEngine searchEngine)
        {
            return WishListMapper.ConvertToViewModel(CreateManager().GetCommerceList(wishListId, customerId));
        }

        /// <summary>
        /// Gets the customer's wish lists.
        /// </summary>
        /// <param name="customerId">Customer identifier.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>The wish lists.</returns>
        public virtual Collection<WishList> GetWishListsForCustomer(string customerId, ISearchEngine searchEngine)
        {
            var lists = CreateManager().GetCommerceListsByCustomer(customerId);

            return new Collection<WishList>(lists.Select(l => WishListMapper.ConvertToViewModel(l)).ToList());
        }

        /// <summary>
        /// Deletes a wish list of the customer.
        /// </summary>
        /// <param name="wishListId">Wish list identifier.</param>
        /// <param name="customerId">Customer identifier.</param>
        public virtual void DeleteWishList(string wishListId, string customerId)
        {
            CreateManager().DeleteCommerceList(wishListId, customerId);
        }

        /// <summary>
        /// Creates a wish list for the customer.
        /// </summary>
        /// <param name="wishList">The wish list.</param>
        /// <param name="customerId">Customer identifier.</param>
        /// <returns>The created wish list.</returns>
        public virtual WishList CreateWishList(WishList wishList, string customerId)
        {
            wishList.CustomerId = customerId;

            return WishListMapper.ConvertToViewModel(CreateManager().CreateCommerceList(WishListMapper.ConvertToDataModel(wishList)));
        }

        /// <summary>
        /// Adds listings to a wish list; a listing already on it adds to its quantity.
        /// </summary>
        /// <param name="wishListId">Wish list identifier.</param>
        /// <param name="customerId">Customer identifier.</param>
        /// <param name="listings">The listings.</param>
        /// <returns>The wish list.</returns>
        public virtual WishList AddItemsToWishList(string wishListId, string customerId, IEnumerable<Listing> listings)
        {
            var lines = ConvertToLines(wishListId, customerId, listings);

            return WishListMapper.ConvertToViewModel(CreateManager().AddCommerceListLines(wishListId, customerId, lines));
        }

        /// <summary>
        /// Sets the quantities of listings on a wish list.
        /// </summary>
        /// <param name="wishListId">Wish list identifier.</param>
        /// <param name="customerId">Customer identifier.</param>
        /// <param name="listings">The listings.</param>
        /// <returns>The wish list.</returns>
        public virtual WishList UpdateItemsOnWishList(string wishListId, string customerId, IEnumerable<Listing> listings)
        {
            var lines = ConvertToLines(wishListId, customerId, listings);

            return WishListMapper.ConvertToViewModel(CreateManager().UpdateCommerceListLines(wishListId, customerId, lines));
        }

        /// <summary>
        /// Updates the name and favorite flag of a wish list; a null flag is left as it is.
        /// </summary>
        /// <param name="wishList">The wish list carrying its id and the new properties.</param>
        /// <param name="customerId">Customer identifier.</param>
        /// <returns>The wish list.</returns>
        public virtual WishList UpdateWishListProperties(WishList wishList, string customerId)
        {
            CommerceListManager manager = CreateManager();
            CommerceList commerceList = manager.GetCommerceList(wishList.Id, customerId);
            commerceList.Name = wishList.Name;
            commerceList.IsFavorite = wishList.IsFavorite ?? commerceList.IsFavorite;

            return WishListMapper.ConvertToViewModel(manager.UpdateCommerceListProperties(commerceList));
        }

        /// <summary>
        /// Removes a listing from a wish list.
        /// </summary>
        /// <param name="wishListId">Wish list identifier.</param>
        /// <param name="customerId">Customer identifier.</param>
        /// <param name="listingId">Listing (product) identifier.</param>
        public virtual void RemoveItemFromWishList(string wishListId, string customerId, string listingId)
        {
            long productId = long.Parse(listingId, CultureInfo.InvariantCulture);
            CreateManager().RemoveCommerceListLines(wishListId, customerId, new[] { productId });
        }

        private static CommerceListManager CreateManager()
        {
            return CommerceListManager.Create(CrtUtilities.GetCommerceRuntime());
        }

        private static List<CommerceListLine> ConvertToLines(string wishListId, string customerId, IEnumerable<Listing> listings)
        {
            return listings.Select(l => new CommerceListLine { CommerceListId = wishListId, CustomerId = customerId, ProductId = l.ListingId, Quantity = l.Quantity }).ToList();
        }
    }
}
