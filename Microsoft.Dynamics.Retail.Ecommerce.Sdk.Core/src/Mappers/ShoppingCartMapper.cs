/*
 * Translates between commerce runtime data-model objects and the storefront's view models in both
 * directions. For reading a cart, ConvertToViewModel(Cart) copies the header totals, formatting
 * amounts as currency strings, and hands the lines to the cart-line overloads; those fetch image
 * and URL properties for all lines in one search-engine call and then fill each TransactionItem. A
 * ShoppingCartDataLevel value decides how many fields are copied at each step. Going the other
 * way, GetCartLinesFromListing checks the listings, resolves them to products through GetProducts
 * and builds CartLineData for plain products or for matched variants of master products, marking
 * gift card lines. The ConvertToDataModel overloads turn payment input into tender lines, using
 * the channel's tender types and currency, and turn kit lines into kit line properties.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;
    using CommerceRuntime = Microsoft.Dynamics.Commerce.Runtime;
    using Customer = Microsoft.Dynamics.Commerce.Runtime.DataModel.Customer;

    /// <summary>
    /// ShoppingCart Mapper.
    /// </summary>
    public class ShoppingCartMapper
    {
        /// <summary>
        /// The item description property name.
        /// </summary>
        private const string ItemDescriptionProperty = "ITEMDESCRIPTION";

        /// <summary>
        /// The item name property name.
        /// </summary>
        private const string ItemNameProperty = "ITEMNAME";

        /// <summary>
        /// Set by the constructor. Its current culture formats every currency string this mapper
        /// produces. It is also passed to the new mappers created for delivery options.
        /// </summary>
        private IConfiguration configurationValue;

        /// <summary>
        /// ShoppingCart Mapper.
        /// </summary>
        /// <param name="configuration">Ecommerce Sdk. configuration.</param>
        public ShoppingCartMapper(IConfiguration configuration)
        {
            this.configurationValue = configuration;
        }

        /// <summary>
        /// Convert data entity.
        /// </summary>
        /// <param name="shoppingCart">The shopping cart service object.</param>
        /// <param name="dataLevel">Data level.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>View entity.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3#Culture", Justification = "Culture is ready at Utilities class.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "5#GetCommerceRuntime", Justification = "Sdk CustomerManager has been checked instance null.")]
        internal ShoppingCart ConvertToViewModel(Cart shoppingCart, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            // A null cart maps to null rather than throwing, so callers must check the result.
            if (shoppingCart == null)
            {
                return null;
            }

            Customer customer = null;
            // The customer is looked up only when the cart carries a customer id that is not blank
            // or whitespace; otherwise customer stays null.
            if (!string.IsNullOrWhiteSpace(shoppingCart.CustomerId))
            {
                CustomerManager customerOperations = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());
                customer = customerOperations.GetCustomer(shoppingCart.CustomerId);
            }

            // These fields are filled at every data level. When the cart has no modified time, the
            // current UTC time is used instead.
            ShoppingCart cart = new ShoppingCart
            {
                CartId = shoppingCart.Id.ToString(),
                TotalAmount = shoppingCart.TotalAmount,
                TotalAmountWithCurrency = Utilities.ToCurrencyString(shoppingCart.TotalAmount, this.configurationValue.GetCurrentCulture()),
                LastModifiedDate = shoppingCart.ModifiedDateTime.HasValue ? shoppingCart.ModifiedDateTime.Value.DateTime : DateTime.UtcNow
            };

            // The level is compared by its enum order, so every level above Minimal gets
            // discounts, charges, subtotal, tax, delivery mode, shipping address, name, type and
            // loyalty card. The All level also gets promotion lines in the next block.
            if (dataLevel > ShoppingCartDataLevel.Minimal)
            {
                cart.DiscountAmountWithCurrency = Utilities.ToCurrencyString(shoppingCart.DiscountAmount, this.configurationValue.GetCurrentCulture());
                cart.DiscountAmount = shoppingCart.DiscountAmount;
                cart.ChargeAmountWithCurrency = Utilities.ToCurrencyString(shoppingCart.ChargeAmount, this.configurationValue.GetCurrentCulture());
                cart.SubtotalWithCurrency = Utilities.ToCurrencyString(shoppingCart.SubtotalAmount, this.configurationValue.GetCurrentCulture());
                cart.DeliveryModeId = shoppingCart.DeliveryMode;
                cart.ShippingAddress = AddressMapper.ConvertToViewModel(shoppingCart.ShippingAddress);
                cart.CartType = shoppingCart.CartType;
                cart.Name = shoppingCart.Name;
                cart.LoyaltyCardId = shoppingCart.LoyaltyCardId;
                cart.TaxAmountWithCurrency = Utilities.ToCurrencyString(shoppingCart.TaxAmount, this.configurationValue.GetCurrentCulture());

                // Discount codes are copied only when the list is present; a null list leaves the
                // view model's collection as it was created.
                if (shoppingCart.DiscountCodes != null)
                {
                    foreach (string item in shoppingCart.DiscountCodes)
                    {
                        cart.DiscountCodes.Add(item);
                    }
                }
            }

            // Cart-wide promotion lines are copied only at the All level, on top of everything the
            // previous block set.
            if (dataLevel == ShoppingCartDataLevel.All)
            {
                foreach (string item in shoppingCart.PromotionLines)
                {
                    cart.PromotionLines.Add(item);
                }
            }

            // Lines are converted last, with the same level, validator and search engine. A null
            // line collection comes back as null, and the cart then keeps its initial Items.
            Collection<TransactionItem> transactionItems = this.ConvertToViewModel(shoppingCart.CartLines, dataLevel, productValidator, searchEngine);
            if (transactionItems != null)
            {
                foreach (var e in transactionItems)
                {
                    cart.Items.Add(e);
                }
            }

            return cart;
        }

        /// <summary>
        /// Convert to view entity.
        /// </summary>
        /// <param name="deliveryOptions">The delivery options.</param>
        /// <returns>View entity.</returns>
        internal Collection<Models.DeliveryOption> ConvertToViewModel(IEnumerable<CommerceRuntime.DataModel.DeliveryOption> deliveryOptions)
        {
            Collection<Models.DeliveryOption> collection = new Collection<Models.DeliveryOption>();

            // The input is enumerated directly, so it must not be null. The result has one entry
            // per option, in input order, and each entry is mapped by a new mapper built from the
            // same configuration.
            foreach (var dm in deliveryOptions)
            {
                collection.Add(new ShoppingCartMapper(this.configurationValue).ConvertToViewModel(dm));
            }

            return collection;
        }

        /// <summary>
        /// Convert to view entity.
        /// </summary>
        /// <param name="deliveryOption">The delivery option.</param>
        /// <returns>View entity.</returns>
        internal Models.DeliveryOption ConvertToViewModel(CommerceRuntime.DataModel.DeliveryOption deliveryOption)
        {
            // Only the code, as Id, and the description are carried over.
            return new Models.DeliveryOption
            {
                Id = deliveryOption.Code,
                Description = deliveryOption.Description
            };
        }

        /// <summary>
        /// Convert to view entity.
        /// </summary>
        /// <param name="cartLines">The cart lines.</param>
        /// <param name="dataLevel">Data level.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>View entity.</returns>
        internal Collection<TransactionItem> ConvertToViewModel(IEnumerable<CartLine> cartLines, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            // Null lines give null, not an empty collection; the cart overload checks for this.
            if (cartLines == null)
            {
                return null;
            }

            Collection<TransactionItem> items = new Collection<TransactionItem>();

            // Get image urls for all cart lines.
            const bool isProductList = false;
            // One batched search-engine call covers every line, asking only for the image and path
            // properties the engine names. The result is keyed by product id, so lines that share
            // a product share one entry.
            IDictionary<long, IDictionary<string, object>> listingsProperties = searchEngine.GetListingsProperties(isProductList, cartLines.Select(cl => cl.ProductId), searchEngine.ImageSearchPropertyName, searchEngine.PathSearchPropertyName);

            foreach (CartLine cartLine in cartLines)
            {
                listingsProperties.TryGetValue(cartLine.ProductId, out IDictionary<string, object> properties);
                items.Add(this.ConvertToViewModel(cartLine, dataLevel, properties, productValidator, searchEngine));
            }

            return items;
        }

        /// <summary>
        /// Convert to view entity.
        /// </summary>
        /// <param name="cartLine">The cart line.</param>
        /// <param name="dataLevel">Data level.</param>
        /// <param name="properties">The properties.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>View entity.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2#Culture", Justification = "Culture is ready at Utilities class.")]
        internal TransactionItem ConvertToViewModel(CartLine cartLine, ShoppingCartDataLevel dataLevel, IDictionary<string, object> properties, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            // A null line maps to null.
            if (cartLine == null)
            {
                return null;
            }

            // ProductDetails is read from the "ProductDetails" extension property that
            // GetCartItemFromProductListing writes. The cast to int drops any fraction, so a
            // quantity of 2.5 shows as 2. The net amount is the total minus the exclusive tax: a
            // total of 110 with 10 of exclusive tax is formatted as 100. The image and URL start
            // as an empty ImageInfo and the inactive link.
            TransactionItem item = new TransactionItem
            {
                LineId = cartLine.LineId,
                ItemId = cartLine.LineData.ItemId,
                VariantInventoryDimensionId = cartLine.LineData.InventoryDimensionId,
                ProductId = cartLine.LineData.ProductId,
                ProductDetails = (string)cartLine.LineData["ProductDetails"],
                Quantity = (int)cartLine.LineData.Quantity,
                NetAmountWithCurrency = Utilities.ToCurrencyString(cartLine.LineData.TotalAmount - cartLine.LineData.TaxAmountExclusive, this.configurationValue.GetCurrentCulture()),
                Comment = cartLine.Comment,
                Image = new ImageInfo(),
                ProductUrl = Utilities.InactiveLinkUrl,
            };

            // Search properties replace the defaults only when their key is present. The values
            // are cast directly, so the engine must store an ImageInfo under the image name and a
            // string under the path name.
            if (properties != null)
            {
                if (properties.TryGetValue(searchEngine.ImageSearchPropertyName, out object imageInfo))
                {
                    item.Image = (ImageInfo)imageInfo;
                }

                if (properties.TryGetValue(searchEngine.PathSearchPropertyName, out object path))
                {
                    item.ProductUrl = (string)path;
                }
            }

            // The same level rule applies as for the cart header. Offer names are joined with
            // commas, one per discount line, so offers A and B give "A,B"; a line with no discount
            // lines gives an empty string.
            if (dataLevel > ShoppingCartDataLevel.Minimal)
            {
                item.TaxAmountWithCurrency = Utilities.ToCurrencyString(cartLine.LineData.TaxAmount, this.configurationValue.GetCurrentCulture());
                item.DiscountAmountWithCurrency = Utilities.ToCurrencyString(cartLine.LineData.DiscountAmount, this.configurationValue.GetCurrentCulture());
                item.DiscountAmount = cartLine.LineData.DiscountAmount;
                item.OfferNames = string.Join(",", cartLine.LineData.DiscountLines.Select(dl => dl.OfferName));
                item.PriceWithCurrency = Utilities.ToCurrencyString(cartLine.LineData.Price, this.configurationValue.GetCurrentCulture());
                item.DeliveryModeId = cartLine.LineData.DeliveryMode;
                item.ElectronicDeliveryEmail = cartLine.LineData.ElectronicDeliveryEmail;
                item.ShippingAddress = AddressMapper.ConvertToViewModel(cartLine.LineData.ShippingAddress);
            }

            // Per-line promotion lines are copied only at the All level.
            if (dataLevel == ShoppingCartDataLevel.All)
            {
                foreach (string promotionLine in cartLine.PromotionLines)
                {
                    item.PromotionLines.Add(promotionLine);
                }
            }

            // Validation runs on the product details only after the item is fully built. If the
            // validator throws, no item is returned.
            productValidator.ValidateProductDetails(item.ProductDetails);

            return item;
        }

        /// <summary>
        /// Gets a collection of product listing from cart.
        /// </summary>
        /// <param name="shoppingCart">Shopping cart.</param>
        /// <returns>A collection of product listings.</returns>
        internal ICollection<Listing> GetListingsFromCart(ShoppingCart shoppingCart)
        {
            // A null cart is rejected here, unlike the converters that return null.
            if (shoppingCart == null)
            {
                throw new ArgumentNullException("shopping cart");
            }

            ICollection<Listing> productListings = new Collection<Listing>();

            // One listing per item, carrying only the product id, details, quantity and comment.
            // Prices, discounts, images and gift card amounts are not carried back.
            foreach (TransactionItem item in shoppingCart.Items)
            {
                Listing productListing = new Listing
                {
                    ListingId = item.ProductId,
                    ProductDetails = item.ProductDetails,
                    Quantity = item.Quantity,
                    Comment = item.Comment,
                };

                productListings.Add(productListing);
            }

            return productListings;
        }

        /// <summary>
        /// Gets a collection of cart line from product listing.
        /// </summary>
        /// <param name="listings">A collection of product listings.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <returns>Collection of cart lines.</returns>
        internal Collection<CartLine> GetCartLinesFromListing(IEnumerable<Listing> listings, IProductValidator productValidator)
        {
            // Null listings give null rather than an empty collection.
            if (listings == null)
            {
                return null;
            }

            IDictionary<long, Listing> inputListings = new Dictionary<long, Listing>();

            foreach (Listing listing in listings)
            {
                // Any listing with a quantity of zero or less aborts the whole conversion before
                // any product lookup, including zero quantities.
                if (listing.Quantity <= 0)
                {
                    string message = string.Format("The quantity of a listing cannot be negative - Listing {0} Quantity {1}", listing.ListingId, listing.Quantity);
                    throw new DataValidationException(DataValidationErrors.InvalidQuantity, message);
                }

                // Listings are keyed by ListingId, and the first listing with a given id wins.
                // Listings (5, quantity 1) and (5, quantity 3) produce one line with quantity 1.
                if (!inputListings.ContainsKey(listing.ListingId))
                {
                    inputListings.Add(listing.ListingId, listing);
                }
            }

            // The channel configuration is read once to get the gift card item id. Each product's
            // item id is compared with it using invariant, case-insensitive rules.
            CommerceRuntime.DataModel.ChannelConfiguration channelConfiguration = ChannelManager.Create(CrtUtilities.GetCommerceRuntime()).GetChannelConfiguration();

            string giftCardUUID = channelConfiguration.GiftCardItemId;

            // A single product search covers all distinct listing ids. Ids the search does not
            // return produce no cart line and raise no error.
            IEnumerable<CommerceRuntime.DataModel.Product> products = this.GetProducts(inputListings.Keys);

            Collection<CartLine> cartLines = new Collection<CartLine>();

            foreach (CommerceRuntime.DataModel.Product product in products)
            {
                // A plain product gets a line only when its record id is one of the listing ids.
                if (!product.IsMasterProduct)
                {
                    if (!inputListings.ContainsKey(product.RecordId))
                    {
                        continue;
                    }

                    Listing listing = inputListings[product.RecordId];
                    productValidator.ValidateProductDetails(listing.ProductDetails);

                    CartLine cartLine = new CartLine
                    {
                        LineData = this.GetCartItemFromProductListing(product, listing)
                    };

                    if (string.Equals(product.ItemId, giftCardUUID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        SetCartLineGiftCardProperties(cartLine, listing.GiftCardAmount);
                    }

                    cartLines.Add(cartLine);
                }
                else
                {
                    // For a master product, each listing id that is also a key of its indexed
                    // variants gets a line built from that variant. For a master with variants 101
                    // and 102 and listings 102 and 500, only 102 is handled here.
                    var productVariantIds = new List<long>(product.CompositionInformation.VariantInformation.IndexedVariants.Keys);

                    var matchIds = inputListings.Keys.Intersect(productVariantIds);

                    foreach (long match in matchIds)
                    {
                        if (!inputListings.ContainsKey(match))
                        {
                            continue;
                        }

                        Listing listing = inputListings[match];
                        productValidator.ValidateProductDetails(listing.ProductDetails);

                        CartLine cartLine = new CartLine
                        {
                            LineData = this.GetCartItemFromProductListing(product.CompositionInformation.VariantInformation.IndexedVariants[match], listing)
                        };

                        // The gift card test uses the master's item id, so every matched variant
                        // of a gift card master is flagged.
                        if (string.Equals(product.ItemId, giftCardUUID, StringComparison.InvariantCultureIgnoreCase))
                        {
                            SetCartLineGiftCardProperties(cartLine, listing.GiftCardAmount);
                        }

                        cartLines.Add(cartLine);
                    }
                }
            }

            // Lines follow the order of the search results and, within a master, the dictionary
            // key order. This is not necessarily the order of the input listings.
            return cartLines;
        }

        /// <summary>
        /// Gets product object for listing created by lists.
        /// </summary>
        /// <param name="productIds">The product ids.</param>
        /// <returns>Products to be retrieved.</returns>
        public IEnumerable<CommerceRuntime.DataModel.Product> GetProducts(IEnumerable<long> productIds)
        {
            // Products are searched in the current channel at the minimal entity data level. The
            // ids are materialized into a list first, and only the Results page of a default
            // QueryResultSettings is returned.
            CommerceRuntime.CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();

            ChannelManager channelManagerOperations = ChannelManager.Create(commerceRuntime);

            long currentChannelId = channelManagerOperations.GetCurrentChannelId();

            ProductManager productOperations = ProductManager.Create(commerceRuntime);

            ProductSearchCriteria searchCriteria = new ProductSearchCriteria(currentChannelId)
            {
                Ids = productIds.ToList(),
                DataLevel = CommerceEntityDataLevel.Minimal
            };

            return productOperations.SearchProducts(searchCriteria, new QueryResultSettings()).Results;
        }

        /// <summary>
        /// Sets the cart line gift card properties.
        /// </summary>
        /// <param name="cartLine">The cart line.</param>
        /// <param name="giftCardAmount">The gift card amount.</param>
        internal void SetCartLineGiftCardProperties(CartLine cartLine, decimal giftCardAmount)
        {
            // The price and gift card flag are set on the cart line itself, with the amount taken
            // from the listing.
            cartLine.Price = giftCardAmount;
            cartLine.IsGiftCardLine = true;
        }

        /// <summary>
        /// Gets a instance of cart line data from product listing.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="listing">The product listing.</param>
        /// <returns>A instance of CartLineData.</returns>
        internal CartLineData GetCartItemFromProductListing(CommerceRuntime.DataModel.Product product, Listing listing)
        {
            // A null product gives null. The listing is dereferenced without a check, so it must
            // not be null.
            if (product == null)
            {
                return null;
            }

            // A plain product has no inventory dimension, so an empty string is used, and the
            // record id becomes the product id.
            CartLineData cartLineData = new CartLineData
            {
                ItemId = product.ItemId,
                InventoryDimensionId = string.Empty,
                ProductId = product.RecordId,
                Quantity = listing.Quantity,
                Comment = listing.Comment
            };

            // The product details travel as an extension property; the cart-line-to-view
            // conversion reads it back under the same key.
            cartLineData["ProductDetails"] = listing.ProductDetails;

            return cartLineData;
        }

        /// <summary>
        /// Gets a instance of cart line data from product variant listing.
        /// </summary>
        /// <param name="productVariant">The product variant.</param>
        /// <param name="listing">The product listing.</param>
        /// <returns>A instance of CartLineData.</returns>
        internal CartLineData GetCartItemFromProductListing(CommerceRuntime.DataModel.ProductVariant productVariant, Listing listing)
        {
            if (productVariant == null)
            {
                return null;
            }

            // A variant supplies its own inventory dimension id, and its distinct variant id
            // becomes the product id, so the cart line points at the variant rather than the
            // master.
            CartLineData cartLineData = new CartLineData
            {
                ItemId = productVariant.ItemId,
                InventoryDimensionId = productVariant.InventoryDimensionId,
                ProductId = productVariant.DistinctProductVariantId,
                Quantity = listing.Quantity,
                Comment = listing.Comment
            };

            // Same extension property key as for plain products, so both kinds of line read back
            // alike.
            cartLineData[ "ProductDetails" ] = listing.ProductDetails;

            return cartLineData;
        }

        /// <summary>
        /// Convert to view entity.
        /// </summary>
        /// <param name="salesLineDeliveryOptions">Sales line delivery options.</param>
        /// <returns>View entity.</returns>
        internal Collection<LineDeliveryOption> ConvertToViewModel(IEnumerable<CommerceRuntime.DataModel.SalesLineDeliveryOption> salesLineDeliveryOptions)
        {
            Collection<LineDeliveryOption> collection = new Collection<LineDeliveryOption>();

            foreach (var dm in salesLineDeliveryOptions)
            {
                // Each sales line becomes one entry that pairs the sales line id with its mapped
                // delivery options.
                LineDeliveryOption lineDeliveryOption = new LineDeliveryOption(dm.SalesLineId, new ShoppingCartMapper(this.configurationValue).ConvertToViewModel(dm.DeliveryOptions));
                collection.Add(lineDeliveryOption);
            }

            return collection;
        }

        internal Collection<PaymentCardType> ConvertToViewModel(IEnumerable<string> cardTypes)
        {
            Collection<PaymentCardType> result = new Collection<PaymentCardType>();
            foreach (var cardType in cardTypes)
            {
                // Each card type string is used as both the Id and the CardType.
                result.Add(new PaymentCardType { Id = cardType, CardType = cardType });
            }

            return result;
        }

        /// <summary>
        /// Converts to data model.
        /// </summary>
        /// <param name="payment">The payment.</param>
        /// <returns>Data model.</returns>
        internal static CommerceRuntime.DataModel.PaymentCard ConvertToDataModel(Payment payment)
        {
            // Address1 joins the street number and street with a space, formatted in the current
            // culture: "12" and "Main St" give "12 Main St". PaymentAddress must not be null.
            CommerceRuntime.DataModel.PaymentCard paymentCard = new CommerceRuntime.DataModel.PaymentCard
            {
                Address1 = string.Format(CultureInfo.CurrentCulture, "{0} {1}", payment.PaymentAddress.StreetNumber, payment.PaymentAddress.Street),
                City = payment.PaymentAddress.City,
                Zip = payment.PaymentAddress.ZipCode,
                Country = payment.PaymentAddress.Country,
                CardNumber = payment.CardNumber,
                CardTypes = payment.CardType,
                CCID = payment.CCID,
                ExpirationMonth = payment.ExpirationMonth,
                ExpirationYear = payment.ExpirationYear,
                NameOnCard = payment.NameOnCard,
            };

            return paymentCard;
        }

        /// <summary>
        /// Converts to data model.
        /// </summary>
        /// <param name="tokenizedPaymentCard">The tokenized payment card.</param>
        /// <param name="paymentConnectorServiceAccountId">The payment connector service account ID.</param>
        /// <returns>Data model.</returns>
        internal static CommerceRuntime.DataModel.TokenizedPaymentCard ConvertToDataModel(Models.TokenizedPaymentCard tokenizedPaymentCard, string paymentConnectorServiceAccountId)
        {
            // Unlike the plain card, no card number or CCID is set. The card is identified by the
            // token info, which also records the service account id passed in.
            var dataModelTokenizedPaymentCard = new CommerceRuntime.DataModel.TokenizedPaymentCard
            {
                Address1 = string.Format(CultureInfo.CurrentCulture, "{0} {1}", tokenizedPaymentCard.PaymentAddress.StreetNumber, tokenizedPaymentCard.PaymentAddress.Street),
                City = tokenizedPaymentCard.PaymentAddress.City,
                Zip = tokenizedPaymentCard.PaymentAddress.ZipCode,
                Country = tokenizedPaymentCard.PaymentAddress.Country,
                CardTypes = tokenizedPaymentCard.CardType,
                ExpirationMonth = tokenizedPaymentCard.ExpirationMonth,
                ExpirationYear = tokenizedPaymentCard.ExpirationYear,
                NameOnCard = tokenizedPaymentCard.NameOnCard,
                CardTokenInfo = new CardTokenInfo()
                {
                    MaskedCardNumber = tokenizedPaymentCard.MaskedCardNumber,
                    UniqueCardId = tokenizedPaymentCard.UniqueCardId,
                    CardToken = tokenizedPaymentCard.CardToken,
                    ServiceAccountId = paymentConnectorServiceAccountId
                }
            };

            return dataModelTokenizedPaymentCard;
        }

        /// <summary>
        /// Converts to data model.
        /// </summary>
        /// <param name="tenderDataLines">The tender data lines.</param>
        /// <returns>Data model.</returns>
        internal List<CommerceRuntime.DataModel.CartTenderLine> ConvertToDataModel(IEnumerable<TenderDataLine> tenderDataLines)
        {
            // The channel currency and tender types are read once and shared by all lines.
            var channelManager = ChannelManager.Create(CrtUtilities.GetCommerceRuntime());

            var currentCurrency = channelManager.GetChannelConfiguration().Currency;
            var tenderTypes = channelManager.GetChannelTenderTypes(new QueryResultSettings()).Results;

            // At this time of the implementation the channel configuration allows to provide channel configuration at chanel level and not tender type level. Therefore
            // it is not possible to differentiate the credit card or gift card types based on e-commerce channel configuration.
            // Dynamics "standard" credit card operation id is 201.
            var creditCardTenderTypeList = tenderTypes.Where(t => t.OperationId == 201);
            // Dynamics "standard" gift card operation id is 214.
            var giftCardTenderTypeList = tenderTypes.Where(t => t.OperationId == 214);
            // Dynamics "standard" loyalty card operation id is 207.
            var loyaltyCardTenderTypeList = tenderTypes.Where(t => t.OperationId == 207);

            // These flags scan every line, so a tender type is looked up only for the kinds of
            // payment actually present. A channel without a gift card tender type can still take
            // card-only payments.
            bool isCardPaymentsSpecified = tenderDataLines.Where(t => t.PaymentCard != null).Any();
            bool isGiftCardSpecified = tenderDataLines.Where(t => string.IsNullOrEmpty(t.GiftCardId) == false).Any();
            bool isLoyaltyCardSpecified = tenderDataLines.Where(t => string.IsNullOrEmpty(t.LoyaltyCardId) == false).Any();

            string tenderTypeCreditCardUUID = null;
            string tenderTypeGiftCardUUID = null;
            string tenderTypeLoyaltyCardId = null;

            // Each kind that is present needs exactly one matching tender type; none or more than
            // one throws a ConfigurationException. Skip(1).Any() detects a second match without
            // counting them all.
            if (isCardPaymentsSpecified)
            {
                if (!creditCardTenderTypeList.Any())
                {
                    throw new ConfigurationException(ConfigurationErrors.UnableToFindTenderTypeConfig, "Operation id for credit card tender type not found");
                }

                if (creditCardTenderTypeList.Skip(1).Any())
                {
                    throw new ConfigurationException(ConfigurationErrors.UnableToFindTenderTypeConfig, "Multiple operation id for tender type credit card exists");
                }

                tenderTypeCreditCardUUID = creditCardTenderTypeList.Single().TenderTypeId;
            }

            if (isGiftCardSpecified)
            {
                if (!giftCardTenderTypeList.Any())
                {
                    throw new ConfigurationException(ConfigurationErrors.UnableToFindTenderTypeConfig, "Operation id for gift card tender type not found");
                }

                if (giftCardTenderTypeList.Skip(1).Any())
                {
                    throw new ConfigurationException(ConfigurationErrors.UnableToFindTenderTypeConfig, "Multiple operation id for tender type gift card exists");
                }

                tenderTypeGiftCardUUID = giftCardTenderTypeList.Single().TenderTypeId;
            }

            if (isLoyaltyCardSpecified)
            {
                if (!loyaltyCardTenderTypeList.Any())
                {
                    throw new ConfigurationException(ConfigurationErrors.UnableToFindTenderTypeConfig, "Operation id for loyalty card tender type not found");
                }

                if (loyaltyCardTenderTypeList.Skip(1).Any())
                {
                    throw new ConfigurationException(ConfigurationErrors.UnableToFindTenderTypeConfig, "Multiple operation id for tender type loyalty card exists");
                }

                tenderTypeLoyaltyCardId = loyaltyCardTenderTypeList.Single().TenderTypeId;
            }

            var result = new List<CommerceRuntime.DataModel.CartTenderLine>();

            // Each line takes the first branch that applies, in this order: payment card,
            // tokenized card, gift card id, loyalty card id. A line that matches none is still
            // added with only the currency set. Amount is copied only for gift and loyalty card
            // lines.
            foreach (TenderDataLine tenderDataLine in tenderDataLines)
            {
                var cartTenderLine = new CommerceRuntime.DataModel.CartTenderLine { Currency = currentCurrency };

                if (tenderDataLine.PaymentCard != null)
                {
                    cartTenderLine.TenderTypeId = tenderTypeCreditCardUUID;
                    cartTenderLine.PaymentCard = ConvertToDataModel(tenderDataLine.PaymentCard);
                    // The card type id mirrors the card types of the converted card.
                    cartTenderLine.CardTypeId = cartTenderLine.PaymentCard.CardTypes;
                }
                else if (tenderDataLine.TokenizedPaymentCard != null)
                {
                    cartTenderLine.TenderTypeId = tenderTypeCreditCardUUID;

                    // The service account id must not be blank, or the whole conversion throws
                    // before the token is mapped.
                    string paymentConnectorServiceAccountId = Utilities.GetPaymentConnectorServiceAccountId();
                    if (string.IsNullOrWhiteSpace(paymentConnectorServiceAccountId))
                    {
                        string errorMessage = "A non-empty payment service account identifier that was used to create the credit card token must be specified for payment processing to proceed.";
                        throw new ConfigurationException(DataValidationErrors.ObjectNotFound, errorMessage);
                    }

                    cartTenderLine.TokenizedPaymentCard = ConvertToDataModel(tenderDataLine.TokenizedPaymentCard, paymentConnectorServiceAccountId);
                    cartTenderLine.CardTypeId = cartTenderLine.TokenizedPaymentCard.CardTypes;
                }
                else if (!string.IsNullOrEmpty(tenderDataLine.GiftCardId))
                {
                    cartTenderLine.Amount = tenderDataLine.Amount;
                    cartTenderLine.TenderTypeId = tenderTypeGiftCardUUID;
                    cartTenderLine.GiftCardId = tenderDataLine.GiftCardId;
                }
                else if (!string.IsNullOrEmpty(tenderDataLine.LoyaltyCardId))
                {
                    cartTenderLine.Amount = tenderDataLine.Amount;
                    cartTenderLine.TenderTypeId = tenderTypeLoyaltyCardId;
                    cartTenderLine.LoyaltyCardId = tenderDataLine.LoyaltyCardId;
                }

                result.Add(cartTenderLine);
            }

            return result;
        }

        /// <summary>
        /// Converts to data model.
        /// </summary>
        /// <param name="kitLine">The kit line.</param>
        /// <returns>The KitLineProductProperty data model.</returns>
        internal CommerceRuntime.DataModel.KitLineProductProperty ConvertToDataModel(Models.KitLine kitLine)
        {
            // A null kit line maps to null.
            if (kitLine == null)
            {
                return null;
            }

            return new CommerceRuntime.DataModel.KitLineProductProperty()
            {
                KitLineIdentifier = kitLine.LineId,
                ProductId = kitLine.ProductId
            };
        }

        /// <summary>
        /// Converts to data model.
        /// </summary>
        /// <param name="kitLines">The static list of kits lines.</param>
        /// <returns>The KitLineData data model.</returns>
        internal Collection<CommerceRuntime.DataModel.KitLineProductProperty> ConvertToDataModel(IEnumerable<Models.KitLine> kitLines)
        {
            Collection<CommerceRuntime.DataModel.KitLineProductProperty> collection = new Collection<CommerceRuntime.DataModel.KitLineProductProperty>();

            // Null kit lines give an empty collection, not null. Each entry is converted one by
            // one and added as returned.
            if (kitLines != null)
            {
                foreach (Models.KitLine kitLine in kitLines)
                {
                    CommerceRuntime.DataModel.KitLineProductProperty kitLineProductProperty = this.ConvertToDataModel(kitLine);
                    collection.Add(kitLineProductProperty);
                }
            }

            return collection;
        }
    }
}
