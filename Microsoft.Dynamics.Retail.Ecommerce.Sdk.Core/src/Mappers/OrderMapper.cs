namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;
    using SalesOrder = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.SalesOrder;
    using DeliveryOption = Microsoft.Dynamics.Commerce.Runtime.DataModel.DeliveryOption;

    /// <summary>
    /// Orders mapper contains conversion methods from/to Retail server's data types and SDK's data types.
    /// </summary>
    public class OrderMapper
    {
        private const string ListingPropProductName = "ProductName";
        private const string ListingPropDescription = "Description";
        private const string ListingPropImage = "Image";
        private const string ListingPropColor = "Color";
        private const string ListingPropSize = "Size";
        private const string ListingPropStyle = "Style";
        private const string ListingPropConfiguration = "Configuration";

        private IConfiguration configurationValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderMapper"/> class.
        /// </summary>
        /// <param name="configuration">The configuration object.</param>
        public OrderMapper(IConfiguration configuration)
        {
            this.configurationValue = configuration;
        }

        /// <summary>
        /// Converts the list of server's sales order data model to SDK's view model representation.
        /// </summary>
        /// <param name="orders">The collection of sales order server entities.</param>
        /// <param name="includeSalesLines">Indicates whether the order mapper should include sales line details in the mapping.</param>
        /// <param name="searchEngine">The product (listing) search engine.</param>
        /// <returns>The collection of sales order objects.</returns>
        internal Collection<SalesOrder> ConvertToViewModel(IEnumerable<Microsoft.Dynamics.Commerce.Runtime.DataModel.SalesOrder> orders, bool includeSalesLines, ISearchEngine searchEngine)
        {
            // A null input yields null rather than an empty collection, so callers must check for
            // null.
            if (orders == null)
            {
                return null;
            }

            var runtime = CrtUtilities.GetCommerceRuntime();
            OrderManager orderManager = OrderManager.Create(runtime);

            // ToDictionary throws if two delivery options share a Code; lookups by code are exact
            // and case-sensitive.
            IDictionary<string, DeliveryOption> deliveryOptionsDictionary = orderManager.GetAllDeliveryOptions().ToDictionary(dlvo => dlvo.Code);

            ChannelManager channelManager = ChannelManager.Create(runtime);
            // An empty or whitespace time zone id leaves order dates unconverted.
            var timeZoneId = channelManager.GetChannelConfiguration().TimeZoneInfoId;

            long channelId = channelManager.GetCurrentChannelId();

            // Ids are gathered from every order even when includeSalesLines is false, so the
            // product search always runs.
            IEnumerable<long> productIdsFromSalesLines = this.GetAllUniqueProductIds(orders);

            var productSearchCriteria = new ProductSearchCriteria(channelId)
            {
                Ids = productIdsFromSalesLines.AsReadOnly(),
                DataLevel = CommerceEntityDataLevel.Extended
            };

            var productManager = ProductManager.Create(runtime);
            ProductSearchResult searchResult =
                productManager.SearchProducts(productSearchCriteria, new QueryResultSettings());

            var productIdLookupMap = searchResult.ProductIdLookupMap;
            var productsWithoutKitComponents = searchResult.Results;

            // Lines are mapped before kit components are searched, so kit details are written
            // afterwards into the TransactionItem objects already held by these orders.
            var salesOrders = new Collection<SalesOrder>(orders
                .Select(i => this.ConvertToViewModel(i, includeSalesLines, searchEngine, timeZoneId, deliveryOptionsDictionary, productsWithoutKitComponents)).ToList());

            if (includeSalesLines)
            {
                // Find kit components product ids from the transaction.
                IEnumerable<long> productIdsOfKitComponents = this.GetProductIdsOfKitComponents(productIdsFromSalesLines, productsWithoutKitComponents, searchResult.ProductIdLookupMap);
                
                // Skipping an empty id list avoids a second search and leaves kit lines without
                // component details.
                if (productIdsOfKitComponents.Any())
                {
                    // Retrieve kit component products.
                    productSearchCriteria.Ids = productIdsOfKitComponents.AsReadOnly();
                    var kitComponents = productManager.SearchProducts(productSearchCriteria, new QueryResultSettings()).Results;
                    
                    // Create list of products to populate kit item details from.
                    var productList = new Collection<Product>();
                    productList.AddRange(kitComponents);
                    productList.AddRange(productsWithoutKitComponents);

                    // Lookup kit items in order and populate kit details.
                    var transactionItems = this.GetAllTransactionItems(salesOrders);
                    var kitMapper = new KitMapper(this.configurationValue);
                    kitMapper.PopulateKitItemDetails(transactionItems, productList, searchEngine);
                }
            }

            return salesOrders;
        }

        private ICollection<long> GetProductIdsOfKitComponents(IEnumerable<long> productIdsFromSalesLines, IEnumerable<Product> products, IDictionary<long, long> productMasterIdLookUp)
        {
            var kitComponentProductIds = new HashSet<long>();
            
            // ToDictionary throws if the search results hold two products with the same RecordId.
            Dictionary<long, Product> productIdToProduct = products.ToDictionary(p => p.RecordId);
            foreach (long productId in productIdsFromSalesLines)          
            {
                // Retrieve master product from search results.
                long masterProductId;
                Product product;
                // Sales line ids with no entry in the search lookup, or whose master was not
                // returned, are skipped, so their kit components are never fetched.
                if (!productMasterIdLookUp.TryGetValue(productId, out masterProductId) || !productIdToProduct.TryGetValue(masterProductId, out product))
                {
                    continue;
                }

                if (product.IsKit)
                {
                    // Lookup component products for this transaction item
                    KitVariantContent kitVariant = product.CompositionInformation.KitDefinition.IndexedKitVariantToComponentMap[productId];
                    ICollection<long> componentProductIds = kitVariant.KitComponentKeyList.Select(kcl => kcl.DistinctProductId).ToList();

                    // Store in our collection only unique product ids
                    kitComponentProductIds.AddRange(componentProductIds);
                }
            }
            
            return kitComponentProductIds;
        }

        private ICollection<TransactionItem> GetAllTransactionItems(IEnumerable<SalesOrder> salesOrders)
        {
            var allItems = new List<TransactionItem>();
            foreach (SalesOrder order in salesOrders)
            {
                allItems.AddRange(order.Items);
            }

            return allItems;
        }
        
        private ICollection<long> GetAllUniqueProductIds(IEnumerable<Microsoft.Dynamics.Commerce.Runtime.DataModel.SalesOrder> salesOrders)
        {
            var uniqueIds = new HashSet<long>();

            foreach (Microsoft.Dynamics.Commerce.Runtime.DataModel.SalesOrder salesOrder in salesOrders)
            {
                if (salesOrder != null)
                {
                    foreach (SalesLine salesLine in salesOrder.SalesLines)
                    {
                        if (salesLine != null)
                        {
                            uniqueIds.Add(salesLine.ListingId);
                        }
                    }
                }
            }

            return uniqueIds;
        }

        /// <summary>
        /// Converts the list of server's sales line data model to SDK's view model representation.
        /// </summary>
        /// <param name="salesLines">The sales lines data model.</param>
        /// <param name="searchEngine">The product (listing) search engine.</param>
        /// <param name="deliveryOptionsDictionary">The collection of mapping delivery mode ids to delivery mode descriptions.</param>
        /// <param name="products">The collection of products.</param>
        /// <returns>The collection of sales order lines.</returns>
        private Collection<TransactionItem> ConvertToViewModel(IEnumerable<SalesLine> salesLines, ISearchEngine searchEngine, IDictionary<string, DeliveryOption> deliveryOptionsDictionary, IEnumerable<Product> products)
        {
            if (salesLines == null)
            {
                return null;
            }
            
            // Distinct is deferred, so it is evaluated anew for each Contains call in the variant
            // filter below.
            var productIds = salesLines.Select(s => s.ListingId).Distinct();

            // The product services might not return all listing id's
            // Find all variants from the products hence preparing lookup beforehand
            // This lookup contains KeyValuePair of 
            // < Product ID associated to SalesLine, Product Master ID >
            // Note that for every variant, the ProductVariant record's recId
            // will be the same for ProductId.
            var productIdToProductDictionary = new Dictionary<long, Product>();
            var productIdToMasterIdDictionary = new Dictionary<long, long>();
            foreach (Product product in products)
            {
                // The first product with a given RecordId wins; later duplicates are ignored.
                if (!productIdToProductDictionary.ContainsKey(product.RecordId))
                {
                    productIdToProductDictionary.Add(product.RecordId, product);
                }
                
                // A non-master product is keyed by its own RecordId, so a sales line whose
                // ListingId equals it maps to itself.
                if (!product.IsMasterProduct)
                {
                    productIdToMasterIdDictionary[product.RecordId] = product.RecordId;
                }
                else
                {
                    // Only variants that actually appear on these sales lines are indexed, which
                    // keeps the map small when a master has many variants.
                    var validVariantIds = product
                        .CompositionInformation
                        .VariantInformation
                        .IndexedVariants.Keys
                        .Where(k => productIds.Contains(k));

                    foreach (long variantId in validVariantIds)
                    {
                        productIdToMasterIdDictionary[variantId] = product.RecordId;
                    }
                }
            }

            var salesLinesSDKCollection = new Collection<TransactionItem>();
            foreach (SalesLine salesLine in salesLines)
            {
                Product product = null;

                long masterProductId = 0;
                // Lines whose ListingId is not in the map get a null product and are rendered with
                // placeholder name, image and link.
                if (productIdToMasterIdDictionary.TryGetValue(salesLine.ListingId, out masterProductId))
                {
                    product = productIdToProductDictionary[masterProductId];
                }

                var salesLineSDK = this.GetSalesOrderItemFromSalesLine(salesLine, product, searchEngine, deliveryOptionsDictionary);
                salesLinesSDKCollection.Add(salesLineSDK);
            }
            
            return salesLinesSDKCollection;
        }

        /// <summary>
        /// Converts the Retail SDK's sales transaction to native sales order.
        /// </summary>
        /// <param name="order">The sales order server entity.</param>
        /// <param name="includeSalesLines">Whether to include sales lines in the result.</param>
        /// <param name="searchEngine">The product (listing) search engine.</param>
        /// <param name="timeZoneId">The channel's timezone identifier.</param>
        /// <param name="deliveryOptionsDictionary">The collection of mapping delivery mode ids to delivery mode descriptions.</param>
        /// <param name="products">The products.</param>
        /// <returns>The sales order view model object.</returns>
        private SalesOrder ConvertToViewModel(
            Microsoft.Dynamics.Commerce.Runtime.DataModel.SalesOrder order,
            bool includeSalesLines,
            ISearchEngine searchEngine,
            string timeZoneId,
            IDictionary<string, DeliveryOption> deliveryOptionsDictionary,
            IEnumerable<Product> products)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            DateTime orderPlacedDate;
            if (!string.IsNullOrWhiteSpace(timeZoneId))
            {
                var timezone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
                // The stored instant is converted from UTC whatever offset it was saved with;
                // FindSystemTimeZoneById throws for an id the machine does not know.
                orderPlacedDate = TimeZoneInfo.ConvertTimeFromUtc(order.OrderPlacedDate.UtcDateTime, timezone);
            }
            else
            {
                orderPlacedDate = order.OrderPlacedDate.DateTime;
            }

            string currentCulture = this.configurationValue.GetCurrentCulture();

            var salesOrderSDK = new SalesOrder()
            {
                Id = order.Id,
                ChannelId = order.ChannelId,
                OrderPlacedDate = orderPlacedDate.ToString(),
                PaymentStatus = (int)order.Status,
                RequestedDeliveryDate = order.RequestedDeliveryDate.HasValue ? order.RequestedDeliveryDate.Value.DateTime.ToShortDateString() : string.Empty,
                SalesId = order.SalesId,
                Status = order.Status.ToString(),
                TaxAmountWithCurrency = Utilities.ToCurrencyString(order.TaxAmount, currentCulture),
                TotalAmountWithCurrency = Utilities.ToCurrencyString(order.TotalAmount, currentCulture),
                ConfirmationId = order.ChannelReferenceId,
                ShippingAddress = AddressMapper.ConvertToViewModel(order.ShippingAddress),
                SubtotalWithCurrency = Utilities.ToCurrencyString(order.SubtotalAmount, currentCulture),
                LoyaltyCardId = order.LoyaltyCardId,
                ChargeAmountWithCurrency = Utilities.ToCurrencyString(order.ChargeAmount, currentCulture),
                DiscountAmountWithCurrency = Utilities.ToCurrencyString(
                    order.LineDiscount + order.TotalDiscount + order.PeriodicDiscountAmount, currentCulture),
            };

            // To fetch and map the channel's delivery mode description, we use the delivery mode ID and compare it against values from the channel
            // delivery options. The server side SalesTransaction.DeliveryMode property returns the channel delivery mode ID e.g. "DEFAULT", "RES", etc.
            // The user-entered description of our delivery mode (e.g. "Installation with assembly") would be in the DeliveryModeDescription property.
            salesOrderSDK.DeliveryModeId = order.DeliveryMode;
            salesOrderSDK.DeliveryModeDescription = GetDeliveryModeDescription(order.DeliveryMode, deliveryOptionsDictionary);

            // Obtain the discount code(s) if any from the sales order, at the transaction level.
            if (order.DiscountCodes != null)
            {
                salesOrderSDK.DiscountCodes.AddRange(order.DiscountCodes);
            }

            if (includeSalesLines)
            {
                // Passing null sales lines returns null, in which case the order simply has no
                // items.
                var salesLineSDKCollection = this.ConvertToViewModel(order.SalesLines, searchEngine, deliveryOptionsDictionary, products);
                
                if (salesLineSDKCollection != null)
                {
                    salesOrderSDK.Items.AddRange(salesLineSDKCollection);
                }
            }

            // This runs after Status is set from the enum name, so a None status is shown as
            // "Pending" while PaymentStatus keeps the numeric value.
            if (order.Status == SalesStatus.None)
            {
                salesOrderSDK.Status = "Pending";
            }

            return salesOrderSDK;
        }

        /// <summary>
        /// Gets ecommerce sdk sales order item given salesline and product.
        /// </summary>
        /// <param name="salesLine">The sales line.</param>
        /// <param name="product">The product.</param>
        /// <param name="searchEngine">The search engine to use to look up product properties.</param>
        /// <param name="deliveryOptionsDictionary">The dictionary that maps delivery modes to their descriptions.</param>
        /// <returns>Sales order line populated with product's properties</returns>
        private TransactionItem GetSalesOrderItemFromSalesLine(SalesLine salesLine, Product product, ISearchEngine searchEngine, IDictionary<string, DeliveryOption> deliveryOptionsDictionary)
        {
            if (salesLine == null)
            {
                return null;
            }

            TransactionItem salesItemSDK = new TransactionItem();

            salesItemSDK.DiscountAmountWithCurrency = Utilities.ToCurrencyString(salesLine.DiscountAmount, this.configurationValue.GetCurrentCulture());
            salesItemSDK.ProductId = salesLine.ListingId;
            salesItemSDK.PriceWithCurrency = Utilities.ToCurrencyString(salesLine.Price, this.configurationValue.GetCurrentCulture());
            // The cast truncates any fractional quantity toward zero, e.g. 2.75 becomes 2.
            salesItemSDK.Quantity = (int)salesLine.Quantity;
            salesItemSDK.NetAmountWithCurrency = Utilities.ToCurrencyString(salesLine.NetAmount, this.configurationValue.GetCurrentCulture());
            salesItemSDK.DeliveryModeId = salesLine.DeliveryMode;
            salesItemSDK.ElectronicDeliveryEmail = salesLine.ElectronicDeliveryEmailAddress;
            salesItemSDK.DeliveryModeDescription = GetDeliveryModeDescription(salesLine.DeliveryMode, deliveryOptionsDictionary);
            salesItemSDK.ItemId = salesLine.ItemId;

            // False lets the search engine look beyond the channel cache when reading listing
            // properties.
            bool channelCacheOnly = false;

            var listingProps = searchEngine.GetListingProperties(channelCacheOnly, salesItemSDK.ProductId, new string[] { searchEngine.PathSearchPropertyName, searchEngine.DescriptionSearchPropertyName });

            // Setting product url and product description from the listing properties of the search engine.
            if (listingProps != null)
            {
                object propVal;

                if (listingProps.TryGetValue(searchEngine.PathSearchPropertyName, out propVal))
                {
                    salesItemSDK.ProductUrl = (string)propVal;
                }

                if (listingProps.TryGetValue(searchEngine.DescriptionSearchPropertyName, out propVal))
                {
                    salesItemSDK.Description = (string)propVal;
                }
            }
            else
            {
                // When the search engine has nothing for the listing, the link is made inactive;
                // the description stays unset unless the product supplies one.
                salesItemSDK.ProductUrl = Utilities.InactiveLinkUrl;
            }

            if (product != null)
            {
                // Product data is applied after the search-engine values, so a product Description
                // overrides the search-engine description when present.
                this.PopulateSalesItemDetailsFromProduct(salesItemSDK, product);
            }
            else
            {
                // Setting default values since no product was found.
                salesItemSDK.ImageData = Utilities.GetDefaultProductImageData();
                // The placeholder uses salesLine.ProductId, while the lookup above used ListingId.
                salesItemSDK.ProductName = string.Format(Resources.ProductNameUnavailableTemplate, salesLine.ProductId);
                salesItemSDK.ProductUrl = Utilities.InactiveLinkUrl;
                salesItemSDK.Description = string.Format("[{0}] {1}", Resources.ProductUnavailableDescription, salesLine.Description);

                // Without a product, variant attributes fall back to those stored on the sales
                // line; Style has no fallback.
                if (salesLine.Variant != null)
                {
                    salesItemSDK.Color = salesLine.Variant.Color;
                    salesItemSDK.Size = salesLine.Variant.Size;
                    salesItemSDK.Configuration = salesLine.Variant.Configuration;
                }
            }

            salesItemSDK.ShippingAddress = AddressMapper.ConvertToViewModel(salesLine.ShippingAddress);

            return salesItemSDK;
        }

        private void PopulateSalesItemDetailsFromProduct(TransactionItem salesItem, Product product)
        {
            // Setting up extra product info
            salesItem.ProductNumber = product.ProductNumber;

            // Description, name, etc. are language dependent, so the channel's default culture is used to get the product listing.
            CultureInfo currentCulture = CrtUtilities.GetChannelDefaultCulture();

            ProductPropertyDictionary listingProperties;
            // A variant line reads the properties indexed for its own variant id; otherwise the
            // master's or standalone product's own properties are used.
            if (product.IsMasterProduct && product.CompositionInformation.VariantInformation.IndexedVariants.ContainsKey(salesItem.ProductId))
            {
                listingProperties = product.GetIndexedProperties(salesItem.ProductId, currentCulture.Name);
            }
            else
            {
                listingProperties = product.GetIndexedProperties(currentCulture.Name);
            }

            // Image data holds the large image url.
            if (listingProperties.ContainsKey(ListingPropImage))
            {
                // The Image property is cast to RichMediaLocations; any other value type throws
                // InvalidCastException.
                salesItem.ImageData = Utilities.ConvertRichMediaToJson(
                    (RichMediaLocations)listingProperties[ListingPropImage].Value);
            }

            ProductProperty listingProp;
            if (listingProperties.TryGetValue(ListingPropProductName, out listingProp))
            {
                salesItem.ProductName = (string)listingProp.Value;
            }

            if (listingProperties.TryGetValue(ListingPropDescription, out listingProp))
            {
                salesItem.Description = (string)listingProp.Value;
            }

            if (listingProperties.TryGetValue(ListingPropColor, out listingProp))
            {
                salesItem.Color = (string)listingProp.Value;
            }

            if (listingProperties.TryGetValue(ListingPropSize, out listingProp))
            {
                salesItem.Size = (string)listingProp.Value;
            }

            if (listingProperties.TryGetValue(ListingPropStyle, out listingProp))
            {
                salesItem.Style = (string)listingProp.Value;
            }

            if (listingProperties.TryGetValue(ListingPropConfiguration, out listingProp))
            {
                salesItem.Configuration = (string)listingProp.Value;
            }
        }

        /// <summary>
        /// Gets the delivery mode description from the corresponding ID.
        /// </summary>
        /// <param name="deliveryModeId">The delivery mode ID.</param>
        /// <param name="deliveryOptionsDictionary">The collection of channel delivery options.</param>
        /// <returns>The delivery mode description.</returns>
        private static string GetDeliveryModeDescription(string deliveryModeId, IDictionary<string, DeliveryOption> deliveryOptionsDictionary)
        {
            // The id itself is returned when it is blank or has no matching option, so an unknown
            // mode is shown by its code.
            string deliveryModeDescription = deliveryModeId;

            if (!string.IsNullOrWhiteSpace(deliveryModeId))
            {
                DeliveryOption deliveryOption = null;
                // TryGetValue throws on a null dictionary; whitespace ids never reach it.
                if (deliveryOptionsDictionary.TryGetValue(deliveryModeId, out deliveryOption))
                {
                    deliveryModeDescription = deliveryOption.Description;
                }
            }

            return deliveryModeDescription;
        }
    }
}
