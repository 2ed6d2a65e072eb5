/*
 * Answers listing-property and kit queries by searching the channel's products at the extended
 * data level. Every public lookup goes through the private SearchProducts, whose
 * ProductIdLookupMap ties each requested id, whether a product or a variant, to the record id of
 * the product in Results. GetListingProperties wraps the batch GetListingsProperties for one id.
 * The batch method builds one property dictionary per found listing: the URL path is built from
 * the id, the image is turned into an ImageInfo, and other properties come from the product's
 * indexed properties in the configured culture. The kit methods read the kit's composition data to
 * match chosen components or to list allowed variants.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Example
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;

    /// <summary>
    /// Finds listing properties (URL, image, and the product's indexed properties such as ProductName and Description)
    /// and kit variants among the channel's products. A listing id is a product or variant id; the one catalogue needs no id.
    /// </summary>
    public class SearchEngine : ISearchEngine
    {
        private readonly IConfiguration configuration;

        /// <summary>Initializes a new instance of the <see cref="SearchEngine"/> class.</summary>
        /// <param name="configuration">The configuration, giving the culture of the properties.</param>
        public SearchEngine(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>Gets the name of the product URL property.</summary>
        public string PathSearchPropertyName => "ProductUrl";

        /// <summary>Gets the name of the description property.</summary>
        public string DescriptionSearchPropertyName => "Description";

        /// <summary>Gets the name of the image property (an <see cref="ImageInfo"/>).</summary>
        public string ImageSearchPropertyName => "Image";

        /// <inheritdoc/>
        public IDictionary<string, object> GetListingProperties(bool channelCacheOnly, long listingId, string[] propertyNames)
        {
            // Null for an unknown listing.
            IDictionary<string, object> properties;
            this.GetListingsProperties(false, new[] { listingId }, propertyNames).TryGetValue(listingId, out properties);
            return properties;
        }

        /// <inheritdoc/>
        public IDictionary<long, IDictionary<string, object>> GetListingsProperties(bool isProductList, IEnumerable<long> listingIds, params string[] propertyNames)
        {
            var result = new Dictionary<long, IDictionary<string, object>>();
            // Duplicate ids are searched once. Ids the search does not return get no entry in the
            // result.
            ProductSearchResult found = SearchProducts(listingIds.Distinct().ToList());
            // Key is the requested listing id. Value is the record id of the product in
            // found.Results that carries it.
            foreach (KeyValuePair<long, long> listing in found.ProductIdLookupMap)
            {
                // The product supplies properties indexed for the listing id, so a variant id gets
                // that listing's values in the configured culture.
                ProductPropertyDictionary indexed = found.Results.First(p => p.RecordId == listing.Value).GetIndexedProperties(listing.Key, this.configuration.GetCurrentCulture());
                var properties = new Dictionary<string, object>();
                foreach (string name in propertyNames)
                {
                    ProductProperty property;
                    // The path is tested first, so an indexed property with the same name is never
                    // used. Example: listing 42 gives "/products/42".
                    if (name == this.PathSearchPropertyName)
                    {
                        properties[name] = "/products/" + listing.Key;
                    }
                    else if (indexed.TryGetValue(name, out property))
                    {
                        // Names that are neither the path nor indexed are left out rather than set
                        // to null. An image value that is not a RichMediaLocations becomes null
                        // through 'as', which yields an ImageInfo with null fields.
                        properties[name] = name == this.ImageSearchPropertyName ? this.UpdateProductImageData(property.Value as RichMediaLocations) : property.Value;
                    }
                }

                result[listing.Key] = properties;
            }

            return result;
        }

        /// <inheritdoc/>
        public ImageInfo UpdateProductImageData(RichMediaLocations richMediaLocations)
        {
            // A null input still returns an ImageInfo, with Url and AltText both null.
            return new ImageInfo { Url = richMediaLocations?.Url, AltText = richMediaLocations?.AltText };
        }

        /// <inheritdoc/>
        public Tuple<string, string, long, string> GetKitVariantProductInfo(long kitProductMasterIdentifier, long catalogId, Collection<KitLineProductProperty> kitLines)
        {
            // The kit variant whose components are the chosen ones (0 when none is).
            Product kit = SearchProducts(new[] { kitProductMasterIdentifier }).Results.Single();
            // The (kit line, product) pairs go into a set, so SetEquals below ignores order and
            // duplicates.
            var chosen = new HashSet<(long, long)>(kitLines.Select(l => (l.KitLineIdentifier, l.ProductId)));
            // FirstOrDefault yields 0 when no variant's component keys equal the chosen set.
            // Example: the choice {(1,10),(2,20)} matches a variant listing (2,20),(1,10).
            long variantId = kit.CompositionInformation.KitDefinition.IndexedKitVariantToComponentMap
                .Where(v => chosen.SetEquals(v.Value.KitComponentKeyList.Select(k => (k.KitLineIdentifier, k.DistinctProductId))))
                .Select(v => v.Key)
                .FirstOrDefault();
            ProductVariant variant;
            // For an id with no indexed variant, such as 0, variant stays null, so the tuple's
            // configuration is null.
            kit.CompositionInformation.VariantInformation.IndexedVariants.TryGetValue(variantId, out variant);
            return Tuple.Create(kit.ProductName, kit.ProductNumber, variantId, variant?.Configuration);
        }

        /// <inheritdoc/>
        public IEnumerable<StorefrontListItem> GetKitComponentVariants(long kitComponentProductId, long kitComponentParentId, long parentKitId, long kitComponentLineId, long catalogId)
        {
            // The component's variants that the kit line allows; a product without variants is its own one choice.
            ProductSearchResult found = SearchProducts(new[] { parentKitId, kitComponentProductId });
            // Single throws unless the kit has exactly one line with this identifier.
            IDictionary<long, KitLineProductProperty> allowed = found.Results.Single(p => p.RecordId == parentKitId).CompositionInformation.KitDefinition.KitLineDefinitions
                .Single(l => l.KitLineIdentifier == kitComponentLineId).IndexedComponentProperties;
            // The component id may be a variant id. The lookup map resolves it to the product
            // record and throws if the search did not find it.
            Product component = found.Results.Single(p => p.RecordId == found.ProductIdLookupMap[kitComponentProductId]);
            // Text joins the non-empty dimensions, so Color "Red", Size "M" gives "Red M". With no
            // variants, the product itself is the single item. Every item is kept when the
            // component's record id is allowed; otherwise only items whose id is allowed remain.
            return component.CompositionInformation.VariantInformation.Variants
                .Select(v => new StorefrontListItem
                {
                    Value = v.DistinctProductVariantId.ToString(),
                    Text = string.Join(" ", new[] { v.Color, v.Size, v.Style, v.Configuration }.Where(d => !string.IsNullOrEmpty(d))),
                })
                .DefaultIfEmpty(new StorefrontListItem { Value = component.RecordId.ToString(), Text = component.ProductName })
                .Where(i => allowed.ContainsKey(component.RecordId) || allowed.ContainsKey(long.Parse(i.Value)))
                .ToList();
        }

        private static ProductSearchResult SearchProducts(IList<long> ids)
        {
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            // The search is limited to the current channel and the given ids, at the extended data
            // level, which provides the composition information the kit methods read.
            var criteria = new ProductSearchCriteria(ChannelManager.Create(runtime).GetCurrentChannelId()) { Ids = ids, DataLevel = CommerceEntityDataLevel.Extended };
            return ProductManager.Create(runtime).SearchProducts(criteria, new QueryResultSettings());
        }
    }
}
