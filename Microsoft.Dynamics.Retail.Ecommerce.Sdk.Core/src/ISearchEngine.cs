namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// The storefront's product search engine (product properties, images, kits).
    /// </summary>
    public interface ISearchEngine
    {
        /// <summary>
        /// Gets the name of the property holding a product's page URL.
        /// </summary>
        string PathSearchPropertyName { get; }

        /// <summary>
        /// Gets the name of the property holding a product's description.
        /// </summary>
        string DescriptionSearchPropertyName { get; }

        /// <summary>
        /// Gets the name of the property holding a product's <see cref="ImageInfo"/>.
        /// </summary>
        string ImageSearchPropertyName { get; }

        /// <summary>
        /// Gets properties of a product.
        /// </summary>
        /// <param name="channelCacheOnly">Whether only the channel's cached data is searched.</param>
        /// <param name="listingId">The product id.</param>
        /// <param name="propertyNames">The names of the properties wanted.</param>
        /// <returns>The properties by name, or null for an unknown product.</returns>
        IDictionary<string, object> GetListingProperties(bool channelCacheOnly, long listingId, string[] propertyNames);

        /// <summary>
        /// Gets properties of several products.
        /// </summary>
        /// <param name="isProductList">Whether the ids are of a product list.</param>
        /// <param name="listingIds">The product ids.</param>
        /// <param name="propertyNames">The names of the properties wanted.</param>
        /// <returns>The properties by name, per known product id.</returns>
        IDictionary<long, IDictionary<string, object>> GetListingsProperties(bool isProductList, IEnumerable<long> listingIds, params string[] propertyNames);

        /// <summary>
        /// Makes the image information of a product's rich media.
        /// </summary>
        /// <param name="richMediaLocations">The rich media locations.</param>
        /// <returns>The image information.</returns>
        ImageInfo UpdateProductImageData(RichMediaLocations richMediaLocations);

        /// <summary>
        /// Finds the kit variant made of the given components.
        /// </summary>
        /// <param name="kitProductMasterIdentifier">The kit product master id.</param>
        /// <param name="catalogId">The catalog id.</param>
        /// <param name="kitLines">The chosen components.</param>
        /// <returns>Title, item number, product id (0 if none matches) and configuration id of the variant.</returns>
        Tuple<string, string, long, string> GetKitVariantProductInfo(long kitProductMasterIdentifier, long catalogId, Collection<KitLineProductProperty> kitLines);

        /// <summary>
        /// Gets the variants that can be chosen for a kit component.
        /// </summary>
        /// <param name="kitComponentProductId">The component product id.</param>
        /// <param name="kitComponentParentId">The component's parent id.</param>
        /// <param name="parentKitId">The kit id.</param>
        /// <param name="kitComponentLineId">The kit line id.</param>
        /// <param name="catalogId">The catalog id.</param>
        /// <returns>The variants.</returns>
        IEnumerable<StorefrontListItem> GetKitComponentVariants(long kitComponentProductId, long kitComponentParentId, long parentKitId, long kitComponentLineId, long catalogId);
    }
}
