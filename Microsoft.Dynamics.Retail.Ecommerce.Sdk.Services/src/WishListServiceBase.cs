namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Base class for a wishlist service.
    /// You must implement this to be able to use Wishlists API.
    /// </summary>
    [ComVisible(false)]
    public abstract class WishListServiceBase : ServiceBase<WishListController>, IWishListService
    {
        /// <summary>
        /// Gets a wish list by id.
        /// </summary>
        /// <param name="wishListId">The wish list id.</param>
        /// <returns>Wish list.</returns>
        public virtual WishListResponse GetWishList(string wishListId)
        {
            // A new response is built per call, so errors recorded during one request never carry
            // into another.
            var response = new WishListResponse();

            // The delegate runs only once the request has passed validation; any error it raises
            // is expected to land in this response rather than escape to the caller.
            this.ExecuteAfterRequestValidation(response, delegate
            {
                // The customer id is resolved inside the delegate, so a missing signed-in customer
                // becomes part of this call's validated execution instead of failing before it.
                string requiredCustomerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: true);

                // The list is looked up together with the customer id, so the controller can
                // confine the result to lists that customer owns.
                response.WishList = this.Controller.GetWishList(wishListId, requiredCustomerId, this.SearchEngine);
            });

            return response;
        }

        /// <summary>
        /// Gets wish lists for the current customer.
        /// </summary>
        /// <returns>Collection of wish lists.</returns>
        public virtual WishListCollectionResponse GetWishListsForCurrentCustomer()
        {
            // Left without wish lists set if the delegate does not complete, so callers should
            // check HasErrors before reading WishLists.
            var response = new WishListCollectionResponse();

            this.ExecuteAfterRequestValidation(response, delegate
            {
                // The mandatory flag asks for a customer id that must be present; this call has no
                // anonymous path.
                string requiredCustomerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: true);

                response.WishLists = this.Controller.GetWishListsForCustomer(requiredCustomerId, this.SearchEngine);
            });

            return response;
        }

        /// <summary>
        /// Deletes a wish list.
        /// </summary>
        /// <param name="wishListId">The wish list id.</param>
        /// <returns>Null response.</returns>
        public virtual NullResponse DeleteWishList(string wishListId)
        {
            var response = new NullResponse();

            this.ExecuteAfterRequestValidation(response, delegate
            {
                // Deletion is keyed by both list id and customer id, so one customer's id cannot
                // by itself name another customer's list.
                string requiredCustomerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: true);

                this.Controller.DeleteWishList(wishListId, requiredCustomerId);
            });

            return response;
        }

        /// <summary>
        /// Adds an empty wish list.
        /// </summary>
        /// <param name="wishListName">The wish list name.</param>
        /// <returns>The newly created wish list.</returns>
        public virtual WishListResponse CreateWishList(string wishListName)
        {
            var response = new WishListResponse();
            // The new list carries only the name; its id and owner are left for the controller,
            // which receives the customer id separately.
            var wishList = new WishList()
            {
                Name = wishListName,
            };

            this.ExecuteAfterRequestValidation(response, delegate
            {
                string requiredCustomerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: true);

                response.WishList = this.Controller.CreateWishList(wishList, requiredCustomerId);
            });

            return response;
        }

        /// <summary>
        /// Adds items to a wish list.
        /// </summary>
        /// <param name="wishListId">The wish list id.</param>
        /// <param name="listings">The listings.</param>
        /// <returns>The updated wish list.</returns>
        public virtual WishListResponse AddItemsToWishList(string wishListId, IEnumerable<Listing> listings)
        {
            var response = new WishListResponse();

            this.ExecuteAfterRequestValidation(response, delegate
            {
                // Every item change is made for the signed-in customer, never for a customer id
                // supplied by the request.
                string requiredCustomerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: true);

                response.WishList = this.Controller.AddItemsToWishList(wishListId, requiredCustomerId, listings);
            });

            return response;
        }

        /// <summary>
        /// Updates quantity and delivery options of items on a wishlist.
        /// </summary>
        /// <param name="wishListId">The wish list id.</param>
        /// <param name="listings">The updated listings.</param>
        /// <returns>The updated wish list.</returns>
        public virtual WishListResponse UpdateItemsOnWishList(string wishListId, IEnumerable<Listing> listings)
        {
            var response = new WishListResponse();

            this.ExecuteAfterRequestValidation(response, delegate
            {
                string requiredCustomerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: true);

                response.WishList = this.Controller.UpdateItemsOnWishList(wishListId, requiredCustomerId, listings);
            });

            return response;
        }

        /// <summary>
        /// Updates properties on a wish list.
        /// </summary>
        /// <param name="wishListId">The wish list id.</param>
        /// <param name="wishListName">The wish list name.</param>
        /// <param name="isFavorite">A value indicating whether it is the customer's favorite list.</param>
        /// <returns>The updated wish list.</returns>
        public virtual WishListResponse UpdateWishListProperties(string wishListId, string wishListName, bool? isFavorite)
        {
            var response = new WishListResponse();
            // Unlike the other methods, the customer id is read before validation runs, so a
            // failure here happens outside ExecuteAfterRequestValidation and is not recorded in
            // the response errors.
            string requiredCustomerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: true);
            // A null isFavorite leaves that property unset on the list object, which is how a
            // caller asks to change only the name.
            var wishList = new WishList()
            {
                Id = wishListId,
                Name = wishListName,
                IsFavorite = isFavorite,
                CustomerId = requiredCustomerId,
            };

            this.ExecuteAfterRequestValidation(response, delegate
            {
                response.WishList = this.Controller.UpdateWishListProperties(wishList, requiredCustomerId);
            });

            return response;
        }

        /// <summary>
        /// Removes an item from a wish list.
        /// </summary>
        /// <param name="wishListId">The wish list id.</param>
        /// <param name="listingId">The listing id.</param>
        /// <returns>Null response.</returns>
        public virtual NullResponse RemoveItemFromWishList(string wishListId, string listingId)
        {
            var response = new NullResponse();

            this.ExecuteAfterRequestValidation(response, delegate
            {
                // Removal names the list, the owner and the single listing, so only that one entry
                // is targeted.
                string requiredCustomerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: true);

                this.Controller.RemoveItemFromWishList(wishListId, requiredCustomerId, listingId);
            });

            return response;
        }
    }
}
