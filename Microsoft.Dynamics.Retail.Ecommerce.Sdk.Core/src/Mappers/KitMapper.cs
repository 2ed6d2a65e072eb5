/*
 * Fills kit lines of a cart with view data for each of their components. For every kit among the
 * product details and every transaction item whose product id is one of that kit's variants, the
 * item is marked as a kit and given a fresh list of component items. Each component gets a listing
 * URL from the search engine and its name, number, description and image from the product it
 * resolves to, plus size, style and color when it resolves through a variant. A lookup from
 * component id to master id, built during that pass, is then passed to
 * PopulateComponentLevelPropertiesFromKitDefinition. That step reads quantity and charge from the
 * kit line definitions, so the components and the lookup must exist before it runs.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Models = Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Kit mapper class that maps kit information to viewmodel.
    /// </summary>
    public class KitMapper
    {
        /// <summary>
        /// Key of the indexed product property that holds a component's image locations.
        /// </summary>
        private const string PropertyKeyImage = "Image";

        /// <summary>
        /// Used only to get the current culture when a nonzero component charge is formatted as
        /// currency.
        /// </summary>
        private Storefront.IConfiguration configurationValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="KitMapper"/> class.
        /// </summary>
        /// <param name="configuration">The configuration settings.</param>
        public KitMapper(Storefront.IConfiguration configuration)
        {
            this.configurationValue = configuration;
        }

        /// <summary>
        /// Method to assign the kit component details to product.
        /// </summary>
        /// <param name="transactionItems">Transaction details.</param>
        /// <param name="productDetails">Product details of kit reagent.</param>
        /// <param name="searchEngine">Search engine instance.</param>
        public virtual void PopulateKitItemDetails(IEnumerable<Models.TransactionItem> transactionItems, IEnumerable<Product> productDetails, ISearchEngine searchEngine)
        {
            if (transactionItems == null)
            {
                throw new ArgumentNullException("transactionItems");
            }

            if (productDetails == null)
            {
                throw new ArgumentNullException("productDetails");
            }

            if (searchEngine == null)
            {
                throw new ArgumentNullException("searchEngine");
            }

            // Every kit is checked against every transaction item. If an item matched variants of
            // more than one kit, the later kit's pass replaces the item's KitComponents, because a
            // new collection is assigned on each match.
            IEnumerable<Product> kitProducts = productDetails.Where(p => p.IsKit);
            foreach (Product product in kitProducts)
            {
                foreach (Models.TransactionItem transactionItem in transactionItems)
                {
                    // Created anew for each transaction item, so it holds only the components of
                    // the item being built and is discarded after the component properties are
                    // filled.
                    Dictionary<long, long> variantToMasterLookup = new Dictionary<long, long>();
                    long cartItemId = transactionItem.ProductId;
                    // A null result means the item is not a variant of this kit and is left
                    // unchanged. SingleOrDefault throws if two variants share the item's id.
                    ProductVariant variant = product.CompositionInformation.VariantInformation.Variants.Where(v => v.DistinctProductVariantId == cartItemId).SingleOrDefault();
                    if (variant != null)
                    {
                        transactionItem.ItemType = Models.TransactionItemType.Kit;
                        transactionItem.KitComponents = new Collection<Models.TransactionItem>();
                        // Keyed by the item's product id, this gives the component keys that make
                        // up that exact kit variant, one per kit line.
                        ICollection<KitComponentKey> kitComponentKeyList = product.CompositionInformation.KitDefinition.IndexedKitVariantToComponentMap[cartItemId].KitComponentKeyList;

                        foreach (var kitComponent in kitComponentKeyList)
                        {
                            Product componentProductMaster = null;
                            ProductVariant componentProductVariant = null;
                            Models.TransactionItem transactionKitItem = new Models.TransactionItem();
                            transactionKitItem.ProductId = kitComponent.DistinctProductId;
                            // The kit line identifier is stored as a string;
                            // PopulateComponentLevelPropertiesFromKitDefinition parses it back
                            // with Convert.ToInt64 to find the matching kit line definition.
                            transactionKitItem.LineId = kitComponent.KitLineIdentifier.ToString();

                            bool changeIsAdminValue = true;
                            // Only the path property is requested, and it becomes the component's
                            // product URL.
                            IDictionary<string, object> channelListingProperties = searchEngine.GetListingProperties(changeIsAdminValue, kitComponent.DistinctProductId, new string[] { searchEngine.PathSearchPropertyName });

                            // A null result means no listing, and the URL becomes the inactive
                            // link. A result without the path key leaves ProductUrl unset.
                            if (channelListingProperties != null)
                            {
                                object url;
                                if (channelListingProperties.TryGetValue(searchEngine.PathSearchPropertyName, out url))
                                {
                                    transactionKitItem.ProductUrl = (string)url;
                                }
                            }
                            else
                            {
                                transactionKitItem.ProductUrl = Utilities.InactiveLinkUrl;
                            }

                            // The component id is first tried as a product record id, which
                            // resolves components that are masters themselves. In that case
                            // componentProductVariant stays null.
                            componentProductMaster = productDetails.Where(p => p.RecordId == kitComponent.DistinctProductId).FirstOrDefault();

                            // Otherwise the variants of every product are searched. The first
                            // product owning a variant with this id becomes the master, and that
                            // variant is kept for size, style and color.
                            if (componentProductMaster == null)
                            {
                                foreach (Product pr in productDetails)
                                {
                                    if (pr.CompositionInformation != null)
                                    {
                                        ICollection<ProductVariant> variants = pr.CompositionInformation.VariantInformation.Variants;
                                        // SingleOrDefault throws if one product lists two variants
                                        // with the same id.
                                        componentProductVariant = variants.Where(v => v.DistinctProductVariantId == kitComponent.DistinctProductId).SingleOrDefault();
                                        if (componentProductVariant != null)
                                        {
                                            componentProductMaster = pr;
                                            break;
                                        }
                                    }
                                }
                            }

                            // A component that resolves to no product stops the whole mapping with
                            // a ListingIdNotFound validation error.
                            if (componentProductMaster == null)
                            {
                                throw new DataValidationException(
                                    DataValidationErrors.ListingIdNotFound,
                                    "Provided product {0} could not be resolved into product details.",
                                    kitComponent.DistinctProductId);
                            }

                            /// Postconditions prior to adding to dictionary.
                            if (!variantToMasterLookup.ContainsKey(kitComponent.DistinctProductId))
                            {
                                // This can happen if we add the exact same product more than once to the shopping cart.
                                variantToMasterLookup.Add(kitComponent.DistinctProductId, componentProductMaster.RecordId);
                            }

                            transactionKitItem.ProductName = componentProductMaster.ProductName;
                            transactionKitItem.ProductNumber = componentProductMaster.ProductNumber;
                            transactionKitItem.Description = componentProductMaster.Description;
                            // The image is looked up in the master's indexed properties by the
                            // component's own id, so a variant can show its own image.
                            transactionKitItem.Image = this.GetKitComponentImageData(kitComponent.DistinctProductId, componentProductMaster, searchEngine);

                            // Null when the component was resolved directly as a master product,
                            // so the variant fields are blank strings rather than null.
                            if (componentProductVariant == null)
                            {
                                // Products are not selected from the available variants
                                transactionKitItem.Size = string.Empty;
                                transactionKitItem.Style = string.Empty;
                                transactionKitItem.Color = string.Empty;
                            }
                            else
                            {
                                transactionKitItem.Size = componentProductVariant.Size;
                                transactionKitItem.Style = componentProductVariant.Style;
                                transactionKitItem.Color = componentProductVariant.Color;
                            }

                            transactionItem.KitComponents.Add(transactionKitItem);
                        }

                        // Runs once all components of this item are built, since it walks
                        // KitComponents and resolves ids through the finished lookup.
                        this.PopulateComponentLevelPropertiesFromKitDefinition(transactionItem, product, variantToMasterLookup);
                    }
                }
            }
        }

        /// <summary>
        /// Method to get the kit component image data.
        /// </summary>
        /// <param name="kitComponentProductId">Kit components product identifier.</param>
        /// <param name="kitComponentProductMaster">Kit components master product identifier.</param>
        /// <param name="searchEngine">Searh engine instance.</param>
        /// <returns>Instance of the Image viewmodel (<see cref="Models.ImageInfo"/>).</returns>
        protected virtual Models.ImageInfo GetKitComponentImageData(long kitComponentProductId, Product kitComponentProductMaster, ISearchEngine searchEngine)
        {
            if (kitComponentProductMaster == null)
            {
                throw new ArgumentNullException("kitComponentProductMaster");
            }

            if (searchEngine == null)
            {
                throw new ArgumentNullException("searchEngine");
            }

            // Returned unchanged, as an empty image, when the properties hold no Image entry or
            // the entry is null.
            Models.ImageInfo imageInformation = new Models.ImageInfo();
            // Properties are indexed by the component id and the channel's default culture name.
            ProductPropertyDictionary properties = kitComponentProductMaster.GetIndexedProperties(kitComponentProductId, CrtUtilities.GetChannelDefaultCulture().Name);

            ProductProperty productProperty = null;

            if (properties.TryGetValue(PropertyKeyImage, out productProperty))
            {
                if (productProperty != null)
                {
                    // The cast with as yields null when the value is not a RichMediaLocations, and
                    // that null is passed on to UpdateProductImageData.
                    RichMediaLocations imageDetails = productProperty.Value as RichMediaLocations;
                    imageInformation = searchEngine.UpdateProductImageData(imageDetails);
                }
            }

            return imageInformation;
        }

        /// <summary>
        /// Method to populate kit component level properties from kit definition.
        /// </summary>
        /// <param name="transactionItem">Instance of the transaction item view model (<see cref="Models.TransactionItem"/>).</param>
        /// <param name="kitProductMaster">Kit product master.</param>
        /// <param name="variantToMasterLookup">Mapping of product variants to corresponding product masters.</param>
        protected virtual void PopulateComponentLevelPropertiesFromKitDefinition(Models.TransactionItem transactionItem, Product kitProductMaster, Dictionary<long, long> variantToMasterLookup)
        {
            if (transactionItem == null)
            {
                throw new ArgumentNullException("cartItem");
            }

            if (kitProductMaster == null)
            {
                throw new ArgumentNullException("kitProductMaster");
            }

            if (variantToMasterLookup == null)
            {
                throw new ArgumentNullException("variantToMasterLookup");
            }

            // Each component's LineId selects one of these definitions. Its indexed properties
            // carry the quantity and charge of each product allowed on that line.
            IEnumerable<KitLineDefinition> kitLineDefinitions = kitProductMaster.CompositionInformation.KitDefinition.KitLineDefinitions;

            foreach (Models.TransactionItem kitComponent in transactionItem.KitComponents)
            {
                var currentKitLineId = Convert.ToInt64(kitComponent.LineId);
                long kitComponentProductId = kitComponent.ProductId;
                // Single throws unless exactly one kit line has this identifier.
                KitLineDefinition kitLineDefinition = kitLineDefinitions.Where(k => k.KitLineIdentifier == currentKitLineId).Single();

                IDictionary<long, KitLineProductProperty> kitComponentProductProperties = kitLineDefinition.IndexedComponentProperties;
                KitLineProductProperty componentDetails = null;

                // The component's own id is tried first. If it is not found, the master id from
                // the lookup is tried. For example, component 5001 is a variant of master 5000 and
                // the line's properties are keyed by 5000: the first lookup misses, the lookup
                // table gives 5000, and the second lookup succeeds.
                if (kitComponentProductProperties.TryGetValue(kitComponentProductId, out componentDetails))
                {
                    kitComponent.Quantity = Convert.ToInt32(componentDetails.Quantity);
                    kitComponent.PriceWithCurrency = this.GetKitComponentPriceCurrencyString(componentDetails.Charge);
                }
                else
                {
                    // Every resolved component was added to the lookup while the components were
                    // built, so this indexer finds the id for components created by
                    // PopulateKitItemDetails.
                    long kitComponentMasterId = variantToMasterLookup[kitComponentProductId];
                    if (kitComponentProductProperties.TryGetValue(kitComponentMasterId, out componentDetails))
                    {
                        kitComponent.Quantity = Convert.ToInt32(componentDetails.Quantity);
                        kitComponent.PriceWithCurrency = this.GetKitComponentPriceCurrencyString(componentDetails.Charge);
                    }
                    else
                    {
                        // Neither the component nor its master is listed on the kit line, so the
                        // mapping stops with a validation error naming both the product and the
                        // line.
                        throw new DataValidationException(
                            DataValidationErrors.ListingIdNotFound,
                            "Unable to find component properties for component {0} at kit line {1}.",
                            kitComponent.ProductId,
                            kitComponent.LineId);
                    }
                }
            }
        }

        /// <summary>
        /// Method to get the kit component price in the format of currency string.
        /// </summary>
        /// <param name="amount">String to get the component price.</param>
        /// <returns>Price with currency format.</returns>
        protected string GetKitComponentPriceCurrencyString(decimal amount)
        {
            // The Included resource is the default and is kept when the charge is exactly zero, so
            // a component with no extra charge reads as included rather than as a zero price.
            string priceString = Storefront.Resources.Included;

            if (amount != 0)
            {
                // A charge of 2.5, for example, becomes a currency string formatted in the
                // configured current culture.
                priceString = Utilities.ToCurrencyString(amount, this.configurationValue.GetCurrentCulture());
            }

            return priceString;
        }
    }
}
