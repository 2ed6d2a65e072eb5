namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Configuration;
    using System.Globalization;
    using System.Linq;
    using Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Diagnostics;

    using SdkModel = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Mapper = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;

    /// <summary>
    /// Provides shopping cart operations.
    /// </summary>
    public class ShoppingCartController : ControllerBase
    {
        private const string PropertyKeyImage = "Image";
        private const string ShoppingCartExpiryTermPropertyName = "StoreFront_ShoppingCartExpiryTerm";

        private static object pricingSyncRoot = new object();
        private static object storeProductAvailabilitySyncRoot = new object();
        private PricingController pricingControllerValue;
        private StoreProductAvailabilityController storeProductAvailabilityControllerValue;

        /// <summary>
        /// Gets cart.
        /// </summary>
        /// <param name="shoppingCartId">Shopping cart identifier.</param>
        /// <param name="customerId">Customer identifier.</param>
        /// <param name="dataLevel">Data level.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>Cart.</returns>
        public virtual SdkModel.ShoppingCart GetShoppingCart(string shoppingCartId, string customerId, SdkModel.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException("shoppingCartId");
            }

            CommerceRuntime cRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager manager = OrderManager.Create(cRuntime);

            // All calculations are run on read so returned totals are current; the other reads use
            // None because they only need the lines.
            Cart cart = manager.GetCart(shoppingCartId, customerId, CalculationModes.All);

            if (cart == null)
            {
                throw new Commerce.Runtime.DataValidationException(Commerce.Runtime.DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            SdkModel.ShoppingCart result;

            // short circuit for ALL data level.
            if (dataLevel == SdkModel.ShoppingCartDataLevel.All)
            {
                result = this.AddKitDetailsToShoppingCart(cart, productValidator, searchEngine);
            }
            else
            {
                // map back to SDK layer data model.
                var mapper = new Mapper.ShoppingCartMapper(this.Configuration);
                result = mapper.ConvertToViewModel(cart, dataLevel, productValidator, searchEngine);
            }

            return result;
        }

        /// <summary>
        /// Add items to shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">Shopping cart identifier.</param>
        /// <param name="customerId">Customer identifier.</param>
        /// <param name="listings">Product listings.</param>
        /// <param name="dataLevel">Data level.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>Cart.</returns>
        public virtual SdkModel.ShoppingCart AddItems(string shoppingCartId, string customerId, IEnumerable<SdkModel.Listing> listings, SdkModel.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (listings == null)
            {
                throw new ArgumentNullException("listings");
            }

            SdkModel.ShoppingCart activeCart = null;

            // For a signed-in customer the passed cart id is overridden by the customer's active
            // cart, so any shoppingCartId from the caller is ignored. An expired or missing active
            // cart yields an empty id, which makes the next step create a fresh cart.
            if (!string.IsNullOrWhiteSpace(customerId))
            {
                activeCart = this.GetActiveShoppingCart(customerId, dataLevel, productValidator, searchEngine);
                shoppingCartId = activeCart == null ? string.Empty : activeCart.CartId;
            }

            // create a default cart if shopping cart not provided.
            CommerceRuntime cRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager manager = OrderManager.Create(cRuntime);

            // A new cart is created with no calculation so it exists before lines are added;
            // AddCartLines below needs a stored cart with this id.
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                // generate a transaction Id.
                shoppingCartId = TokenHelper.GenerateTransactionId();
                manager.CreateOrUpdateCart(
                    new Cart { Id = shoppingCartId, CustomerId = customerId },
                    CalculationModes.None);
            }

            // Lines, tax-inclusive prices and charges are recalculated on add and remove; the full
            // calculation is left for later reads.
            var calculationMode = CalculationModes.Lines | CalculationModes.TaxInclusivePrice | CalculationModes.Charges;

            // populate cart lines.
            var cartMapper = new Mapper.ShoppingCartMapper(this.Configuration);
            ICollection<CartLine> cartLines = cartMapper.GetCartLinesFromListing(listings, productValidator);

            // add cart lines.
            Cart cart = manager.AddCartLines(shoppingCartId, customerId, cartLines, calculationMode);


            // if shopping cart is not available indicates invalid cart id.
            if (cart == null)
            {
                throw new Commerce.Runtime.DataValidationException(Commerce.Runtime.DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            // short circuit for ALL data level.
            if (dataLevel == SdkModel.ShoppingCartDataLevel.All)
            {
                activeCart = this.AddKitDetailsToShoppingCart(cart, productValidator, searchEngine);
            }
            else
            {
                // map back to SDK layer data model.
                var mapper = new Mapper.ShoppingCartMapper(this.Configuration);
                activeCart = mapper.ConvertToViewModel(cart, dataLevel, productValidator, searchEngine);
            }

            return activeCart;
        }

        /// <summary>
        /// Removes items from shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">Shopping cart identifier.</param>
        /// <param name="customerId">Customer identifier of customer which items are removed.</param>
        /// <param name="lineIds">Line identifiers identifying shopping cart item.</param>
        /// <param name="dataLevel">Data level.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>Shopping cart dynamics.</returns>
        public virtual SdkModel.ShoppingCart RemoveItems(string shoppingCartId, string customerId, IEnumerable<string> lineIds, SdkModel.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException("shoppingCartId");
            }

            if (lineIds == null)
            {
                throw new ArgumentNullException("lineIds");
            }

            var calculationMode = CalculationModes.Lines | CalculationModes.TaxInclusivePrice | CalculationModes.Charges;

            CommerceRuntime cRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager manager = OrderManager.Create(cRuntime);

            // remove cart lines.
            Cart cart = manager.DeleteCartLines(shoppingCartId, customerId, lineIds, calculationMode);

            // if shopping cart is not available indicates invalid cart id.
            if (cart == null)
            {
                throw new Commerce.Runtime.DataValidationException(Commerce.Runtime.DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            SdkModel.ShoppingCart result;

            // short circuit for ALL data level.
            if (dataLevel == SdkModel.ShoppingCartDataLevel.All)
            {
                result = this.AddKitDetailsToShoppingCart(cart, productValidator, searchEngine);
            }
            else
            {
                // map back to SDK layer data model.
                var mapper = new Mapper.ShoppingCartMapper(this.Configuration);
                result = mapper.ConvertToViewModel(cart, dataLevel, productValidator, searchEngine);
            }

            return result;
        }

        /// <summary>
        /// Sets the active cart's affiliation loyalty tiers.
        /// </summary>
        /// <param name="cartId">The cart identifier.</param>
        /// <param name="affiliationLoyaltyTierIds">The affiliationLoyaltyTier identifiers to set.</param>
        public virtual void SetCartAffiliationLoyaltyTiers(string cartId, IEnumerable<long> affiliationLoyaltyTierIds)
        {
            if (affiliationLoyaltyTierIds == null)
            {
                throw new ArgumentNullException("affiliationLoyaltyTierIds");
            }

            var cRuntime = CrtUtilities.GetCommerceRuntime();
            var manager = OrderManager.Create(cRuntime);

            var cart = manager.GetCart(cartId, CalculationModes.None);
            if (cart == null)
            {
                throw new Commerce.Runtime.DataValidationException(Commerce.Runtime.DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", cartId);
            }

            // All existing affiliation lines are cleared, not only the General ones, so the list
            // passed in fully replaces them. An empty list removes every affiliation.
            cart.AffiliationLines.Clear();

            foreach (var affiliationLoyaltyTierId in affiliationLoyaltyTierIds)
            {
                cart.AffiliationLines.Add(new AffiliationLoyaltyTier() { AffiliationId = affiliationLoyaltyTierId, AffiliationType = RetailAffiliationType.General });
            }

            manager.CreateOrUpdateCart(cart);
        }

        /// <summary>
        /// Gets the active cart's affiliation loyalty tiers.
        /// </summary>
        /// <param name="cartId">The cart identifier.</param>
        /// <returns>A collection of affiliationLoyaltyTier identifiers.</returns>
        public virtual IEnumerable<long> GetCartAffiliationLoyaltyTiers(string cartId)
        {
            var cRuntime = CrtUtilities.GetCommerceRuntime();
            var manager = OrderManager.Create(cRuntime);

            var cart = manager.GetCart(cartId, CalculationModes.None);
            IList<long> affiliationLoyaltyTierIdList = new List<long>();

            // Without a cart there are no tiers, so the list stays empty.
            if (cart == null)
            {
                return affiliationLoyaltyTierIdList;
            }

            // Only General affiliations are returned, matching the type
            // SetCartAffiliationLoyaltyTiers writes. Other affiliation types stay on the cart but
            // are not listed.
            foreach (var affiliationLoyaltyTier in cart.AffiliationLines)
            {
                if (affiliationLoyaltyTier.AffiliationType == RetailAffiliationType.General)
                {
                    affiliationLoyaltyTierIdList.Add(affiliationLoyaltyTier.AffiliationId);
                }
            }

            return affiliationLoyaltyTierIdList;
        }

        /// <summary>
        /// Update the cart lines in shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">Shopping cart identifier.</param>
        /// <param name="customerId">Customer identifier.</param>
        /// <param name="items">Cart lines (transaction items) to be updated.</param>
        /// <param name="dataLevel">Data level.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>Updated shopping cart.</returns>
        public virtual SdkModel.ShoppingCart UpdateItems(string shoppingCartId, string customerId, IEnumerable<SdkModel.TransactionItem> items, SdkModel.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            CommerceRuntime cRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager manager = OrderManager.Create(cRuntime);
            Cart cart = manager.GetCart(shoppingCartId, customerId, CalculationModes.None);
            if (cart == null)
            {
                throw new Commerce.Runtime.DataValidationException(Commerce.Runtime.DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            foreach (SdkModel.TransactionItem i in items)
            {
                if (i.Quantity <= 0)
                {
                    string msg = string.Format("The quantity of an item must be positive - Line:{0} Item:{1} Quantity:{2}", i.LineId, i.ProductId, i.Quantity);
                    throw new Commerce.Runtime.DataValidationException(Commerce.Runtime.DataValidationErrors.InvalidQuantity, msg);
                }

                // Single throws if no line or more than one line matches the id, so an unknown
                // line id fails the whole update before anything is saved. Quantities are checked
                // and applied line by line in memory and are only saved together below.
                CartLine cartLine = cart.CartLines.Where(l => l.LineId == i.LineId).Single();

                cartLine.Quantity = i.Quantity;
            }

            // Full calculation is used after a quantity change so that totals, discounts and taxes
            // match the new quantities.
            const CalculationModes calculationMode = CalculationModes.All;

            // All cart lines are sent back, including ones not named in items, so untouched lines
            // are resaved with their current values.
            Cart result = manager.UpdateCartLines(shoppingCartId, customerId, cart.CartLines, calculationMode);

            // if shopping cart is not available indicates invalid cart id or customer id.
            if (result == null)
            {
                throw new Commerce.Runtime.DataValidationException(Commerce.Runtime.DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            SdkModel.ShoppingCart sdkCart;

            // short circuit for ALL data level.
            if (dataLevel == SdkModel.ShoppingCartDataLevel.All)
            {
                sdkCart = this.AddKitDetailsToShoppingCart(result, productValidator, searchEngine);
            }
            else
            {
                var mapper = new Mapper.ShoppingCartMapper(this.Configuration);
                sdkCart = mapper.ConvertToViewModel(result, dataLevel, productValidator, searchEngine);
            }

            return sdkCart;
        }

        /// <summary>
        /// Moves items from one transaction cart to another transaction cart.
        /// </summary>
        /// <param name="sourceShoppingCartId">Identifier of the shopping cart containing the items being moved.</param>
        /// <param name="destinationShoppingCartId">Identifier of the shopping cart to which items will be copied.</param>
        /// <param name="customerId">Customer identifier.</param>
        /// <param name="dataLevel">Data level.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>Destination Cart after the items have been added to it.</returns>
        public virtual SdkModel.ShoppingCart MoveItemsBetweenCarts(string sourceShoppingCartId, string destinationShoppingCartId, string customerId, SdkModel.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (string.IsNullOrWhiteSpace(sourceShoppingCartId))
            {
                throw new ArgumentNullException("sourceShoppingCartId");
            }

            if (string.IsNullOrWhiteSpace(destinationShoppingCartId))
            {
                throw new ArgumentNullException("destinationShoppingCartId");
            }

            CommerceRuntime cRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager manager = OrderManager.Create(cRuntime);
            Cart sourceCart = manager.GetCart(sourceShoppingCartId, customerId, CalculationModes.None);

            // map back to SDK layer data model.
            var mapper = new Mapper.ShoppingCartMapper(this.Configuration);
            SdkModel.ShoppingCart sourceSdkCart = mapper.ConvertToViewModel(sourceCart, dataLevel, productValidator, searchEngine);

            // Items are added to the destination before they are removed from the source. If the
            // removal fails, the items are in both carts; if the add fails, the source is left as
            // it was.
            if (sourceSdkCart != null && sourceSdkCart.Items.Any())
            {
                var listings = new Mapper.ShoppingCartMapper(this.Configuration).GetListingsFromCart(sourceSdkCart);
                SdkModel.ShoppingCart destinationSdkCart = this.AddItems(destinationShoppingCartId, customerId, listings, dataLevel, productValidator, searchEngine);

                // The source line ids are taken from the view model read before the add, so only
                // lines present at that moment are removed.
                IEnumerable<string> lineIds = sourceSdkCart.Items.Select(i => i.LineId);
                this.RemoveItems(sourceShoppingCartId, customerId, lineIds, dataLevel, productValidator, searchEngine);

                return destinationSdkCart;
            }

            // With an empty or missing source cart nothing is moved and the destination is
            // returned unchanged; this throws CartNotFound if the destination does not exist.
            return this.GetShoppingCart(destinationShoppingCartId, customerId, dataLevel, productValidator, searchEngine);
        }

        /// <summary>
        /// Gets all matching promotions for shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">Shopping cart identifier.</param>
        /// <param name="dataLevel">Data level.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>Promotion information.</returns>
        public virtual SdkModel.ShoppingCart GetAllPromotionsForShoppingCart(
            string shoppingCartId,
            SdkModel.ShoppingCartDataLevel dataLevel,
            IProductValidator productValidator,
            ISearchEngine searchEngine)
        {
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException("shoppingCartId");
            }

            var cRuntime = CrtUtilities.GetCommerceRuntime();
            var manager = OrderManager.Create(cRuntime);

            Cart cart = manager.GetPromotionsForCart(shoppingCartId);

            if (cart == null)
            {
                throw new Commerce.Runtime.DataValidationException(
                    Commerce.Runtime.DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            SdkModel.ShoppingCart result;

            // short circuit for ALL data level.
            if (dataLevel == SdkModel.ShoppingCartDataLevel.All)
            {
                result = this.AddKitDetailsToShoppingCart(cart, productValidator, searchEngine);
            }
            else
            {
                // map back to SDK layer data model.
                var mapper = new Mapper.ShoppingCartMapper(this.Configuration);
                result = mapper.ConvertToViewModel(
                    cart,
                    dataLevel,
                    productValidator,
                    searchEngine);
            }

            return result;
        }

        /// <summary>
        /// Commences an checkout for the specified shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">Shopping cart identifier.</param>
        /// <param name="customerId">Customer identifier.</param>
        /// <param name="previousCheckoutCartId">The identifier of the previous checkout cart.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <param name="dataLevel">Data level of the cart that needs to be returned.</param>
        /// <returns>The commenced checkout shopping cart.</returns>
        public virtual SdkModel.ShoppingCart CommenceCheckout(string shoppingCartId, string customerId, string previousCheckoutCartId, IProductValidator productValidator, ISearchEngine searchEngine, SdkModel.ShoppingCartDataLevel dataLevel)
        {
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException(nameof(shoppingCartId));
            }

            CommerceRuntime cRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager manager = OrderManager.Create(cRuntime);
            Cart cart = manager.GetCart(shoppingCartId, customerId, CalculationModes.None);
            if (cart == null)
            {
                throw new Commerce.Runtime.DataValidationException(Commerce.Runtime.DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            // generate a transaction Id for the checkout cart.
            string checkoutCartId = TokenHelper.GenerateTransactionId();
            // Checkout works on a copy under a new transaction id, so the shopping cart keeps its
            // lines while checkout runs. Only the customer, loyalty card, lines and discount codes
            // are copied.
            var checkoutCart = new Cart { Id = checkoutCartId, CustomerId = customerId, CartType = CartType.Checkout, LoyaltyCardId = cart.LoyaltyCardId };
            checkoutCart = manager.CreateOrUpdateCart(checkoutCart, CalculationModes.None);
            checkoutCart = manager.AddCartLines(checkoutCartId, checkoutCart.CustomerId, cart.CartLines);

            // Discount codes are added after the lines so they are applied to the copied lines.
            // The collection is copied into a new Collection before it is passed on.
            if (cart.DiscountCodes != null && cart.DiscountCodes.Any())
            {
                checkoutCart = manager.AddDiscountCodesToCart(checkoutCartId, new Collection<string>(cart.DiscountCodes));
            }

            SdkModel.ShoppingCart result;
            if (dataLevel == SdkModel.ShoppingCartDataLevel.All)
            {
                result = this.AddKitDetailsToShoppingCart(checkoutCart, productValidator, searchEngine);
            }
            else
            {
                var mapper = new Mapper.ShoppingCartMapper(this.Configuration);
                result = mapper.ConvertToViewModel(checkoutCart, dataLevel, productValidator, searchEngine);
            }

            // The previous checkout cart is deleted only after the new one is built and mapped, so
            // a failure earlier leaves the old checkout cart in place.
            if (!string.IsNullOrWhiteSpace(previousCheckoutCartId))
            {
                try
                {
                    manager.DeleteCarts(customerId, new[] { previousCheckoutCartId });
                }
                catch (CommerceRuntimeException ex)
                {
                    // Previous checkout cart is already deleted. Log warning and continue; it is expected to eventually go away.
                    NetTracer.Warning(ex, "ShoppingCartController::CommenceCheckout - Failed to delete a previous checkout cart with id {0}.", previousCheckoutCartId);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a product configured by a given kit configuration payload.
        /// </summary>
        /// <param name="kitProductMasterIdentifier">The kit product master identifier.</param>
        /// <param name="catalogId">The catalog identifier.</param>
        /// <param name="kitLines">The kit lines.</param>
        /// <param name="customerId">Customer account number.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>Resolved kit detail information.</returns>
        public virtual SdkModel.KitConfigurationInformation GetKitConfigurationInformation(long kitProductMasterIdentifier, long catalogId, IEnumerable<SdkModel.KitLine> kitLines, string customerId, ISearchEngine searchEngine)
        {
            if (kitLines == null)
            {
                throw new ArgumentNullException("kitLines");
            }

            // Zero ids are refused as if they were null, since 0 is the unset value for these long
            // ids.
            if (kitProductMasterIdentifier == 0L)
            {
                throw new ArgumentNullException("kitProductMasterIdentifier");
            }

            if (catalogId == 0L)
            {
                throw new ArgumentNullException("catalogId");
            }

            if (searchEngine == null)
            {
                throw new ArgumentNullException("searchEngine");
            }

            var mapper = new Mapper.ShoppingCartMapper(this.Configuration);
            Collection<KitLineProductProperty> commerceRuntimeKitLines = mapper.ConvertToDataModel(kitLines);

            var kitConfigurationInfo = new SdkModel.KitConfigurationInformation();
            var result = searchEngine.GetKitVariantProductInfo(kitProductMasterIdentifier, catalogId, commerceRuntimeKitLines);
            kitConfigurationInfo.Title = result.Item1;
            kitConfigurationInfo.CustomerItemNumber = result.Item2;
            kitConfigurationInfo.ProductIdentifier = result.Item3;
            kitConfigurationInfo.ConfigurationIdentifier = result.Item4;

            // A product id of 0 means no variant matched the kit lines, so price and stock are
            // skipped and only title and item number are returned.
            if (kitConfigurationInfo.ProductIdentifier != 0L)
            {
                var listingIds = new List<long>() { kitConfigurationInfo.ProductIdentifier };
                // Prices are asked for just this one product; the two zeros and null are passed on
                // unchanged to the pricing controller.
                var prices = this.PricingController.GetIndependentProductPriceDiscount(listingIds, 0, 0, customerId, null);

                SdkModel.ListingPrice price = prices.FirstOrDefault(p => p.ListingId == kitConfigurationInfo.ProductIdentifier);
                if (price == null)
                {
                    throw new InvalidOperationException(string.Format("No price was returned for product id {0}.", kitConfigurationInfo.ProductIdentifier));
                }

                kitConfigurationInfo.BasePriceWithCurrency = price.BasePriceWithCurrency;
                kitConfigurationInfo.BasePrice = price.BasePrice;
                kitConfigurationInfo.AdjustedPriceWithCurrency = price.AdjustedPriceWithCurrency;
                kitConfigurationInfo.AdjustedPrice = price.AdjustedPrice;
                kitConfigurationInfo.DiscountedPrice = price.DiscountedPrice;
                kitConfigurationInfo.DiscountedPriceWithCurrency = price.DiscountedPriceWithCurrency;

                // First throws if availability returns no entry for the product, unlike the price
                // lookup above which is checked and raises a message.
                kitConfigurationInfo.AvailabilityCount = this.StoreProductAvailabilityController.GetListingAvailableQuantity(listingIds, customerId).First(a => a.ListingId == kitConfigurationInfo.ProductIdentifier).AvailableQuantity;
            }

            return kitConfigurationInfo;
        }

        /// <summary>
        /// Adds or removes a promotion discount code to the shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">Shopping cart identifier.</param>
        /// <param name="customerId">Customer identifier.</param>
        /// <param name="promotionCode">Promotion discount code.</param>
        /// <param name="isAdd">Indicates whether to add or ramove the discount code.</param>
        /// <param name="dataLevel">Data level.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>Shopping cart.</returns>
        public virtual SdkModel.ShoppingCart AddOrRemovePromotionCode(string shoppingCartId, string customerId, string promotionCode, bool isAdd, SdkModel.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException("shoppingCartId");
            }

            if (string.IsNullOrWhiteSpace(promotionCode))
            {
                throw new ArgumentNullException("promotionCode");
            }

            CommerceRuntime cRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager manager = OrderManager.Create(cRuntime);
            Cart cart;
            if (isAdd)
            {
                // One code at a time is added or removed; the customer id is passed so the cart is
                // looked up under that customer.
                cart = manager.AddDiscountCodesToCart(shoppingCartId, customerId, new Collection<string> { promotionCode });
            }
            else
            {
                cart = manager.RemoveDiscountCodesFromCart(shoppingCartId, customerId, new Collection<string> { promotionCode });
            }

            if (cart == null)
            {
                throw new Commerce.Runtime.DataValidationException(Commerce.Runtime.DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            SdkModel.ShoppingCart result;

            // short circuit for ALL data level.
            if (dataLevel == SdkModel.ShoppingCartDataLevel.All)
            {
                result = this.AddKitDetailsToShoppingCart(cart, productValidator, searchEngine);
            }
            else
            {
                // map back to SDK layer data model.
                var mapper = new Mapper.ShoppingCartMapper(this.Configuration);
                result = mapper.ConvertToViewModel(cart, dataLevel, productValidator, searchEngine);
            }

            return result;
        }

        /// <summary>
        /// Gets the active cart for the given customer account.
        /// </summary>
        /// <param name="customerId">Customer account number.</param>
        /// <param name="dataLevel">Data level.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>Shopping cart.</returns>
        public virtual SdkModel.ShoppingCart GetActiveShoppingCart(string customerId, SdkModel.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (string.IsNullOrWhiteSpace(customerId))
            {
                throw new ArgumentNullException("customerId");
            }

            SdkModel.ShoppingCart result;
            CommerceRuntime cRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager manager = OrderManager.Create(cRuntime);
            Cart cart = manager.GetActiveCart(customerId, CalculationModes.All);
            // The kit path is skipped for a null cart because AddKitDetailsToShoppingCart reads
            // cart.Id; the null cart is handed to the mapper instead, and the result is tested for
            // null below.
            if (cart != null && dataLevel == SdkModel.ShoppingCartDataLevel.All)
            {
                result = this.AddKitDetailsToShoppingCart(cart, productValidator, searchEngine);
            }
            else
            {
                // map back to SDK layer data model.
                var mapper = new Mapper.ShoppingCartMapper(this.Configuration);
                result = mapper.ConvertToViewModel(cart, dataLevel, productValidator, searchEngine);
            }

            // The expiry check runs after mapping, so an expired cart still costs a full load and
            // conversion before null is returned. Callers get null for both a missing cart and an
            // expired one and cannot tell them apart.
            if (result == null || this.HasCartExpired(result.LastModifiedDate))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Claims the given anonymous cart for the given customer account.
        /// </summary>
        /// <param name="shoppingCartIdToBeClaimed">The anonymous cart identifier.</param>
        /// <param name="customerId">Customer account number.</param>
        /// <param name="dataLevel">Data level.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>Shopping cart.</returns>
        public virtual SdkModel.ShoppingCart ClaimAnonymousCart(string shoppingCartIdToBeClaimed, string customerId, SdkModel.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            CommerceRuntime cRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager manager = OrderManager.Create(cRuntime);
            Cart cart = manager.GetCart(shoppingCartIdToBeClaimed, customerId, CalculationModes.None);
            // Only an existing cart with no customer can be claimed. A cart that already belongs
            // to someone, including the caller, returns null instead of throwing.
            if (cart == null || !string.IsNullOrWhiteSpace(cart.CustomerId))
            {
                //// If the cart that is to be claimed doesn't exist or is not anonymous, return null.
                return null;
            }
            else
            {
                // The claimed cart is written with the same id, the customer set and the type set
                // to Shopping, with no calculation; lines already stored under that id stay with
                // it.
                Cart claimedCart = new Cart { Id = shoppingCartIdToBeClaimed, CustomerId = customerId, CartType = CartType.Shopping };
                claimedCart = manager.CreateOrUpdateCart(claimedCart, CalculationModes.None);

                // if shopping cart is not available indicates invalid cart id.
                if (claimedCart == null)
                {
                    throw new Commerce.Runtime.DataValidationException(Commerce.Runtime.DataValidationErrors.CartNotFound, "Shopping cart {0} of customer {1} was not found.", shoppingCartIdToBeClaimed, customerId);
                }

                SdkModel.ShoppingCart result;

                // short circuit for ALL data level.
                if (dataLevel == SdkModel.ShoppingCartDataLevel.All)
                {
                    result = this.AddKitDetailsToShoppingCart(claimedCart, productValidator, searchEngine);
                }
                else
                {
                    // map back to SDK layer data model.
                    var mapper = new Mapper.ShoppingCartMapper(this.Configuration);
                    result = mapper.ConvertToViewModel(claimedCart, dataLevel, productValidator, searchEngine);
                }

                return result;
            }
        }

        /// <summary>
        /// Determines if the shopping cart is expired or not.
        /// </summary>
        /// <param name="cartLastModifiedDate">Last modified date of shopping cart.</param>
        /// <returns>True if cart is expired else returns false.</returns>
        protected virtual bool HasCartExpired(DateTime cartLastModifiedDate)
        {
            DateTime currentDateUTC = DateTime.UtcNow;

            try
            {
                // The term is read from app settings on every call, so a config change takes
                // effect without restart. A missing setting makes int.Parse throw
                // ArgumentNullException, which is not caught here; only a non-numeric value is
                // rewrapped as FormatException.
                int cartExpiryDays = int.Parse(ConfigurationManager.AppSettings[ShoppingCartExpiryTermPropertyName], CultureInfo.InvariantCulture);
                TimeSpan dateDiff = currentDateUTC - cartLastModifiedDate;
                // Days counts whole elapsed days only, so with a term of 30 a cart modified 30
                // days and 23 hours ago is not expired, and one modified 31 days ago is. The
                // subtraction assumes the last modified date is in UTC.
                int numOfDays = dateDiff.Days;
                return numOfDays > cartExpiryDays;
            }
            catch (FormatException exception)
            {
                throw new FormatException("Exception obtaining expiry term", exception);
            }
        }

        /// <summary>
        /// Gets the PricingController.
        /// </summary>
        protected virtual PricingController PricingController
        {
            get
            {
                // Double-checked creation so the controller is built once; the lock object is
                // static, so all instances share it even though each keeps its own field.
                if (this.pricingControllerValue == null)
                {
                    lock (pricingSyncRoot)
                    {
                        if (this.pricingControllerValue == null)
                        {
                            this.pricingControllerValue = new PricingController();
                            // Configuration is set inside the lock so no other thread sees the
                            // controller before it is configured.
                            this.pricingControllerValue.SetConfiguration(this.Configuration);
                        }
                    }
                }

                return this.pricingControllerValue;
            }
        }

        /// <summary>
        /// Gets the StoreProductAvailabilityController.
        /// </summary>
        protected virtual StoreProductAvailabilityController StoreProductAvailabilityController
        {
            get
            {
                if (this.storeProductAvailabilityControllerValue == null)
                {
                    lock (storeProductAvailabilitySyncRoot)
                    {
                        if (this.storeProductAvailabilityControllerValue == null)
                        {
                            this.storeProductAvailabilityControllerValue = new StoreProductAvailabilityController();
                            this.storeProductAvailabilityControllerValue.SetConfiguration(this.Configuration);
                        }
                    }
                }

                return this.storeProductAvailabilityControllerValue;
            }
        }

        /// <summary>
        /// Adds the kit details to the shopping cart.
        /// </summary>
        /// <param name="cart">The shopping cart with lines for which kit details will be added.</param>
        /// <param name="productValidator">The product validator.</param>
        /// <param name="searchEngine">The search engine.</param>
        /// <returns>The shopping cart with kits added.</returns>
        internal virtual SdkModel.ShoppingCart AddKitDetailsToShoppingCart(Cart cart, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            CommerceRuntime cRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager manager = OrderManager.Create(cRuntime);
            // Products are loaded by cart id from the store, so the cart must already be saved;
            // kit details reflect stored lines.
            ReadOnlyCollection<Product> products = manager.GetProductsInCart(cart.Id);

            var mapper = new Mapper.ShoppingCartMapper(this.Configuration);
            SdkModel.ShoppingCart sdkCart = mapper.ConvertToViewModel(cart, SdkModel.ShoppingCartDataLevel.All, productValidator, searchEngine);

            var kitMapper = new Mapper.KitMapper(this.Configuration);
            kitMapper.PopulateKitItemDetails(sdkCart.Items, products, searchEngine);
            return sdkCart;
        }
    }
}
