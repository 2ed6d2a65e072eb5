namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// E-Commerce Shopping Cart Service.
    /// </summary>
    /// <remarks>
    /// Service layer will wrap controller call with try catch phase and ensure any thrown exception is AXSDK exception.
    /// Any component putting in ECommerceSDK.Services package should inherit from this class to share same structure.
    /// </remarks>    
    [ComVisible(false)]
    public abstract class ShoppingCartServiceBase : ServiceBase<ShoppingCartController>, IShoppingCartService
    {
        /// <summary>
        /// Gets the shopping cart.
        /// </summary>
        /// <param name="isCheckoutSession">Whether it is in a checkout session.</param>
        /// <param name="dataLevel">Data detail level.</param>
        /// <returns>Shopping cart object.</returns>
        public virtual ShoppingCartResponse GetShoppingCart(bool isCheckoutSession, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();
            CartType cartType = ServiceUtility.GetCurrentCartType(isCheckoutSession);
            SessionType sessionType = ServiceUtility.GetSessionType();

            // Cart and session type are read before the delegate runs, so a failure reading them
            // is not wrapped by the request validation and exception conversion.
            this.ExecuteAfterRequestValidation(response, () =>
            {
                if (cartType == CartType.Shopping)
                {
                    response.ShoppingCart = this.GetShoppingCart(sessionType: sessionType, dataLevel: dataLevel);
                }
                else if (cartType == CartType.Checkout)
                {
                    response.ShoppingCart = this.GetCheckoutCart(sessionType: sessionType, dataLevel: dataLevel);
                }
                else
                {
                    string msg = string.Format("Invalid cart type encountered: {0}.", cartType);
                    throw new InvalidOperationException(msg);
                }

                // This could be the case when the session type is anonymous and the cart has already been check out and deleted.
                string cartId = string.Empty;
                if (response.ShoppingCart != null)
                {
                    cartId = response.ShoppingCart.CartId;
                }

                // Runs after the fetch, which for an authenticated shopping cart may have claimed
                // or merged the anonymous cart, so storage ends up holding the id of the cart
                // actually returned.
                this.ServiceUtility.SetCartIdInPersistenceStorage(sessionType: sessionType, cartType: cartType, cartId: cartId);
            });

            return response;
        }

        /// <summary>
        /// Add items to shopping cart.
        /// </summary>
        /// <param name="isCheckoutSession">Whether it is in a checkout session.</param>
        /// <param name="listings">The listings to be added.</param>
        /// <param name="dataLevel">Data detail level.</param>
        /// <returns>Shopping Cart object.</returns>
        public virtual ShoppingCartResponse AddItems(bool isCheckoutSession, IEnumerable<Listing> listings, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();
            CartType cartType = ServiceUtility.GetCurrentCartType(isCheckoutSession);
            SessionType sessionType = ServiceUtility.GetSessionType();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                string customerId = string.Empty;

                if (sessionType == SessionType.Authenticated)
                {
                    // Authenticated adds pass a null cart id and rely on the customer id alone to
                    // find the cart, so the checkout flag has no effect on which cart receives the
                    // items here.
                    customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: true);

                    // Since the two carts are combined, there's no need to operate on a checkout cart
                    response.ShoppingCart = this.Controller.AddItems(shoppingCartId: null, customerId: customerId, listings: listings, dataLevel: dataLevel, productValidator: this.ProductValidator, searchEngine: this.SearchEngine);
                }
                else if (sessionType == SessionType.Anonymous)
                {
                    // An anonymous session has no customer id, so the stored cart id is the only
                    // link to the cart; when it is empty the controller receives an empty id and
                    // customerId stays empty.
                    string transactionId = this.ServiceUtility.GetCartIdFromPersistenceStorage(sessionType: sessionType, cartType: cartType);
                    response.ShoppingCart = this.Controller.AddItems(shoppingCartId: transactionId, customerId: customerId, listings: listings, dataLevel: dataLevel, productValidator: this.ProductValidator, searchEngine: this.SearchEngine);
                }
                else
                {
                    string msg = string.Format("Invalid session type encountered: {0}.", sessionType);
                    throw new InvalidOperationException(msg);
                }

                // Stores the returned cart id so a cart created by this add is found again on the
                // next request; a null cart leaves storage unchanged.
                if (response.ShoppingCart != null)
                {
                    this.ServiceUtility.SetCartIdInPersistenceStorage(sessionType: sessionType, cartType: cartType, cartId: response.ShoppingCart.CartId);
                }
            });

            return response;
        }

        /// <summary>
        /// Remove items in shopping cart.
        /// </summary>
        /// <param name="isCheckoutSession">Whether it is in a checkout session.</param>
        /// <param name="lineIds">The line Ids to be removed.</param>
        /// <param name="dataLevel">Data detail level.</param>
        /// <returns>Shopping Cart object.</returns>
        public virtual ShoppingCartResponse RemoveItems(bool isCheckoutSession,  IEnumerable<string> lineIds, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();
            CartType cartType = ServiceUtility.GetCurrentCartType(isCheckoutSession);

            this.ExecuteAfterRequestValidation(response, () =>
            {
                // A null customer id is allowed so anonymous sessions can remove lines too.
                string customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);

                if (cartType == CartType.Checkout)
                {
                    string checkoutCartId = this.ServiceUtility.GetCheckoutCartId();
                    // The checkout cart result is the one returned; the shopping cart is then
                    // given the same line ids so the two carts stay in step.
                    response.ShoppingCart = this.Controller.RemoveItems(shoppingCartId: checkoutCartId, customerId: customerId, lineIds: lineIds, dataLevel: dataLevel, productValidator: this.ProductValidator, searchEngine: this.SearchEngine);
                    // The second removal's result is discarded; if the shopping cart is gone the
                    // call still runs with whatever id storage returns, and any exception it
                    // throws fails the whole request even though the checkout removal already
                    // happened.
                    string shoppingCartId = this.ServiceUtility.GetShoppingCartId();
                    
                    // Do removal if the shopping cart is still there.
                    this.Controller.RemoveItems(shoppingCartId: shoppingCartId, customerId: customerId, lineIds: lineIds, dataLevel: dataLevel, productValidator: this.ProductValidator, searchEngine: this.SearchEngine);
                }
                else if (cartType == CartType.Shopping)
                {
                    string shoppingCartId = this.ServiceUtility.GetShoppingCartId();
                    response.ShoppingCart = this.Controller.RemoveItems(shoppingCartId: shoppingCartId, customerId: customerId, lineIds: lineIds, dataLevel: dataLevel, productValidator: this.ProductValidator, searchEngine: this.SearchEngine);
                }
                else
                {
                    string msg = string.Format("Invalid cart type encountered: {0}.", cartType);
                    throw new InvalidOperationException(msg);
                }

            });

            return response;
        }

        /// <summary>
        /// Update items in shopping cart.
        /// </summary>
        /// <param name="isCheckoutSession">Whether it is in a checkout session.</param>
        /// <param name="items">The items to be updated.</param>
        /// <param name="dataLevel">Data detail level.</param>
        /// <returns>Shopping Cart object.</returns>
        public virtual ShoppingCartResponse UpdateItems(bool isCheckoutSession, IEnumerable<TransactionItem> items, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();
            CartType cartType = ServiceUtility.GetCurrentCartType(isCheckoutSession);

            this.ExecuteAfterRequestValidation(response, () =>
            {
                string customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);

                if (cartType == CartType.Checkout)
                {
                    string checkoutCartId = this.ServiceUtility.GetCheckoutCartId();
                    // Same order as removal: the checkout cart is updated first and returned, then
                    // the shopping cart is given the same items.
                    response.ShoppingCart = this.Controller.UpdateItems(shoppingCartId: checkoutCartId, customerId: customerId, items: items, dataLevel: dataLevel, productValidator: this.ProductValidator, searchEngine: this.SearchEngine);
                    // The shopping cart update result is discarded; an exception from it still
                    // surfaces through the request wrapper after the checkout cart has changed.
                    string shoppingCartId = this.ServiceUtility.GetShoppingCartId();

                    // Do update on best effort if the shopping cart is still there.
                    this.Controller.UpdateItems(shoppingCartId: shoppingCartId, customerId: customerId, items: items, dataLevel: dataLevel, productValidator: this.ProductValidator, searchEngine: this.SearchEngine);
                }
                else if (cartType == CartType.Shopping)
                {
                    string shoppingCartId = this.ServiceUtility.GetShoppingCartId();
                    response.ShoppingCart = this.Controller.UpdateItems(shoppingCartId: shoppingCartId, customerId: customerId, items: items, dataLevel: dataLevel, productValidator: this.ProductValidator, searchEngine: this.SearchEngine);
                }
                else
                {
                    string msg = string.Format("Invalid cart type encountered: {0}.", cartType);
                    throw new InvalidOperationException(msg);
                }
            });

            return response;
        }

        /// <summary>
        /// Gets the participating promotions for the cart.
        /// </summary>
        /// <param name="isCheckoutSession">Whether it is in a checkout session.</param>
        /// <param name="dataLevel">Data detail level.</param>
        /// <returns>Participating promotion codes for the cart.</returns>
        public virtual ShoppingCartResponse GetPromotions(bool isCheckoutSession, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();
            CartType cartType = ServiceUtility.GetCurrentCartType(isCheckoutSession);
            SessionType sessionType = ServiceUtility.GetSessionType();

            this.ExecuteAfterRequestValidation(response, () =>                
            {                
                string cartId = this.ServiceUtility.GetCartIdFromPersistenceStorage(sessionType: sessionType, cartType: cartType);
                // No stored cart id means no cart to read promotions from, so the response carries
                // a null cart rather than an error.
                if (string.IsNullOrWhiteSpace(cartId))
                {
                    response.ShoppingCart = null;
                }
                else
                {
                    response.ShoppingCart = this.Controller.GetAllPromotionsForShoppingCart(shoppingCartId: cartId, dataLevel: dataLevel, productValidator: this.ProductValidator, searchEngine: this.SearchEngine);
                }
            });

            return response;
        }
        
        /// <summary>
        /// Add or remove promotion code to the shopping cart. If the promotion code is valid, it will be in the cart result.
        /// </summary>
        /// <param name="isCheckoutSession">If it is in checkout session.</param>
        /// <param name="promotionCode">The promotion codes to be added/removed from.</param>
        /// <param name="isAdd">If add this code. False indicates remove.</param>
        /// <param name="dataLevel">Data detail level.</param>
        /// <returns>Participating promotion codes including the newly added one.</returns>
        public virtual ShoppingCartResponse AddOrRemovePromotionCode(bool isCheckoutSession, string promotionCode, bool isAdd, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();
            CartType cartType = ServiceUtility.GetCurrentCartType(isCheckoutSession);
            SessionType sessionType = ServiceUtility.GetSessionType();

            this.ExecuteAfterRequestValidation(response, () =>
            {                
                // The cart id may be empty here; unlike GetPromotions there is no guard, so the
                // controller decides what an empty id means.
                var cartId = this.ServiceUtility.GetCartIdFromPersistenceStorage(sessionType: sessionType, cartType: cartType);
                var customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);
                response.ShoppingCart = this.Controller.AddOrRemovePromotionCode(shoppingCartId: cartId, customerId: customerId, promotionCode: promotionCode, isAdd: isAdd, dataLevel: dataLevel, productValidator: this.ProductValidator, searchEngine: this.SearchEngine);
            });

            return response;
        }

        /// <summary>
        /// Gets the kit configuration infomation for the specified kit product identifier.
        /// </summary>
        /// <param name="kitProductMasterIdentifier">The kit product master identifier.</param>
        /// <param name="catalogId">The catalog id.</param>
        /// <param name="kitLines">The kit lines for the kit components already selected.</param>
        /// <returns>
        /// Stocked components or visible in assortment configuration information.
        /// </returns>
        public virtual KitConfigurationResponse GetKitConfigurationInformation(long kitProductMasterIdentifier, long catalogId, IEnumerable<KitLine> kitLines)
        {
            var response = new KitConfigurationResponse();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                var customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);
                response.KitConfigurationInformation = this.Controller.GetKitConfigurationInformation(kitProductMasterIdentifier, catalogId, kitLines, customerId, this.SearchEngine);
            });

            return response;
        }

        /// <summary>
        /// Gets the shoppable kit component variants.
        /// </summary>
        /// <param name="kitComponentProductId">The kit component product identifier.</param>
        /// <param name="kitComponentParentId">The kit component parent identifier.</param>
        /// <param name="parentKitId">The parent kit identifier.</param>
        /// <param name="kitComponentLineId">The kit component line identifier.</param>
        /// <param name="catalogId">The catalog identifier.</param>
        /// <returns>The kit component variants.</returns>
        public virtual KitComponentVariantResponse GetKitComponentVariants(long kitComponentProductId, long kitComponentParentId, long parentKitId, long kitComponentLineId, long catalogId)
        {
            var response = new KitComponentVariantResponse();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                response.KitComponentVariants = this.SearchEngine.GetKitComponentVariants(kitComponentProductId, kitComponentParentId, parentKitId, kitComponentLineId, catalogId);
            });

            return response;
        }

        /// <summary>
        /// Begin checkout.
        /// This action will create a checkout cart from the shopping cart.
        /// </summary>
        /// <param name="dataLevel">Data detail level of the checkout cart.</param>
        /// <returns>Checkout Cart object.</returns>
        public virtual ShoppingCartResponse CommenceCheckout(ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();

            this.ExecuteAfterRequestValidation(response, () =>                
            {                
                // Both ids come from storage; the checkout cart id is passed on so the controller
                // can use an existing checkout cart as well as the shopping cart.
                var shoppingCartId = this.ServiceUtility.GetShoppingCartId();
                var posCartId = this.ServiceUtility.GetCheckoutCartId();
                var customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);
                SessionType sessionType = this.ServiceUtility.GetSessionType();

                // For authenticated customer, if there it's no shopping cart found in the cookies, try to get one based on the customer id.
                // This situation can happen when this is a new device for the existing customer.
                if (string.IsNullOrWhiteSpace(shoppingCartId) && sessionType == SessionType.Authenticated)
                {
                    // Calls the private overload, which may also claim or merge an anonymous cart
                    // and clear the anonymous id from storage as a side effect.
                    var shoppingCart = GetShoppingCart(sessionType: sessionType, dataLevel: ShoppingCartDataLevel.Minimal); // prefetch only the cart id (outside request's data level specification)
                    // With no active cart and no anonymous cart to claim there is nothing to check out.
                    if (shoppingCart == null)
                    {
                        throw new InvalidOperationException("No shopping cart was found for the signed-in customer.");
                    }

                    shoppingCartId = shoppingCart.CartId;
                    this.ServiceUtility.SetCartIdInPersistenceStorage(sessionType: sessionType, cartType: CartType.Shopping, cartId: shoppingCartId);
                }

                response.ShoppingCart = this.Controller.CommenceCheckout(shoppingCartId: shoppingCartId, customerId: customerId, previousCheckoutCartId: posCartId, productValidator: this.ProductValidator, searchEngine: this.SearchEngine, dataLevel: dataLevel);

                // A null result is turned into an exception so a missing checkout cart id is never
                // written to storage.
                if (response.ShoppingCart == null)
                {
                    var msg = string.Format("Unable to create a checkout cart from shopping cart id: {0}", shoppingCartId);
                    throw new InvalidOperationException(msg);
                }

                // The new checkout cart id is stored so later calls with the checkout flag set
                // find this cart.
                this.ServiceUtility.SetCartIdInPersistenceStorage(sessionType: sessionType, cartType: CartType.Checkout, cartId: response.ShoppingCart.CartId);
            });

            return response;
        }

        /// <summary>
        /// Gets the shopping cart.
        /// </summary>
        /// <param name="sessionType">Type of the session.</param>
        /// <param name="dataLevel">Data detail level.</param>
        /// <returns>Shopping cart object.</returns>
        private ShoppingCart GetShoppingCart(SessionType sessionType, ShoppingCartDataLevel dataLevel)
        {
            ShoppingCart shoppingCart = null;
            string shoppingCartId = this.ServiceUtility.GetShoppingCartIdFromPersistenceStorage(sessionType);
            string customerId = string.Empty;

            // If there's no cart id, there shouldn't be shopping cart.
            if (sessionType == SessionType.Anonymous)
            {
                if (string.IsNullOrWhiteSpace(shoppingCartId))
                {
                    shoppingCart = null;
                }
                else
                {
                    shoppingCart = this.Controller.GetShoppingCart(shoppingCartId: shoppingCartId, customerId: customerId, dataLevel: dataLevel, productValidator: this.ProductValidator, searchEngine: this.SearchEngine);
                }
            }
            else if (sessionType == SessionType.Authenticated)
            {
                // Throws when an authenticated session has no customer id, because every branch
                // below needs it.
                customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: true);

                // we are logged in (customer id), use it to get the shoppping cart.
                ShoppingCart customerShoppingCart = this.Controller.GetActiveShoppingCart(customerId: customerId, dataLevel: dataLevel, productValidator: this.ProductValidator, searchEngine: this.SearchEngine);

                // Let's now take a look whether there is a shoppingCartId in the cookie and whether it belongs to an anonymous customer.
                string anonymousCartId = this.ServiceUtility.GetShoppingCartIdFromPersistenceStorage(SessionType.Anonymous);
                bool anonymousCartIdExists = !string.IsNullOrWhiteSpace(anonymousCartId);

                // With no active customer cart, the anonymous cart is claimed and becomes the
                // customer's; with both present, the anonymous items move into the existing
                // customer cart.
                if (customerShoppingCart == null && anonymousCartIdExists)
                {
                    // Operation does not need the shipping address id.
                    customerShoppingCart = this.Controller.ClaimAnonymousCart(shoppingCartIdToBeClaimed: anonymousCartId, customerId: customerId, dataLevel: dataLevel, productValidator: this.ProductValidator, searchEngine: this.SearchEngine);
                }
                else
                {
                    if (customerShoppingCart != null && anonymousCartIdExists)
                    {
                        // Operation does not need the shipping address id.
                        customerShoppingCart = this.Controller.MoveItemsBetweenCarts(sourceShoppingCartId: anonymousCartId, destinationShoppingCartId: customerShoppingCart.CartId, customerId: customerId, dataLevel: dataLevel, productValidator: this.ProductValidator, searchEngine: this.SearchEngine);
                    }
                }

                // the anonymous cart got claimed: deleting any present shopping cart id cookie 
                // or the anonymous shopping cart got combined with the one from committed transaction: deleting shopping cart id from cookie;
                this.ServiceUtility.ClearShoppingCartIdInPersistenceStorage();
                shoppingCart = customerShoppingCart;
            }
            else
            {
                string msg = string.Format("Invalid session type encountered: {0}.", sessionType);
                throw new InvalidOperationException(msg);
            }

            return shoppingCart;
        }

        /// <summary>
        /// Gets the checkout cart.
        /// </summary>
        /// <param name="sessionType">Type of the session.</param>
        /// <param name="dataLevel">Data detail level.</param>
        /// <returns>Shopping cart object.</returns>
        private ShoppingCart GetCheckoutCart(SessionType sessionType, ShoppingCartDataLevel dataLevel)
        {
            var customerId = string.Empty;
            var posCartId = this.ServiceUtility.GetCheckoutCartIdFromPersistenceStorage(sessionType);

            // An anonymous session keeps customerId empty; the checkout cart is found by its
            // stored id alone.
            if (sessionType == SessionType.Anonymous)
            {                
            }
            else if (sessionType == SessionType.Authenticated)
            {
                customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: true);
            }
            else
            {
                string msg = string.Format("Invalid session type encountered: {0}.", sessionType);
                throw new InvalidOperationException(msg);
            }

            // Called for both session types even when the stored checkout id is empty; the
            // controller decides the result in that case.
            return this.Controller.GetShoppingCart(shoppingCartId: posCartId, customerId: customerId, dataLevel: dataLevel, productValidator: this.ProductValidator, searchEngine: this.SearchEngine);
        }

        /// <summary>
        /// Sets the cart affiliation loyalty tiers to the cart.
        /// </summary>
        /// <param name="tiers">Ordered list of affiliation loyalty tier ids.</param>
        /// <returns>Return empty <see cref="NullResponse"/> object.</returns>
        public NullResponse SetCartAffiliationLoyaltyTiers(IEnumerable<long> tiers)
        {
            // Unlike the other public members these two calls are not wrapped in
            // ExecuteAfterRequestValidation, so controller exceptions reach the caller
            // unconverted.
            string cartId = this.ServiceUtility.GetShoppingCartId();

            this.Controller.SetCartAffiliationLoyaltyTiers(cartId, tiers);

            return new NullResponse();
        }

        /// <summary>
        /// Gets the cart affiliation loyalty tiers of the cart.
        /// </summary>
        /// <returns>Return an ordered list of affiliation loyalty tier ids found in the cart. If none found or no cart found, return empty list.</returns>
        public AffiliationLoyaltyTiersResponse GetCartAffiliationLoyaltyTiers()
        {
            // When no shopping cart id is stored the controller is still called with the empty id;
            // the documented result is then an empty list.
            string cartId = this.ServiceUtility.GetShoppingCartId();

            IEnumerable<long> affiliationLoyaltyTiers = this.Controller.GetCartAffiliationLoyaltyTiers(cartId);

            return new AffiliationLoyaltyTiersResponse()
            {
                AffiliationLoyaltyTiers = affiliationLoyaltyTiers
            };
        }
    }
}
