namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// Demo functionality which is used to retrieve data from the storefront database in the public preview of CPSDK.
    /// </summary>
    public static class DemoController
    {
        /// <summary>
        /// Generate a hierarchy of navigational categories.
        /// This function queries the storefront database for all the categories, the channel belongs to.
        /// </summary>
        /// <returns>Category hierarchy view model.</returns>
        public static ReadOnlyCollection<Category> GetChannelNavigationalHierarchy()
        {
            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            ChannelManager channelManager = ChannelManager.Create(commerceRuntime);

            // The current channel is read here, but the hierarchy query below takes only the query
            // settings.
            long channelId = channelManager.GetCurrentChannelId();
            QueryResultSettings querySettings = new QueryResultSettings();

            // Default query settings are used, so the size and paging of the result are whatever
            // those defaults give.
            return channelManager.GetChannelCategoryHierarchy(querySettings).Results;
        }

        /// <summary>
        /// Get Products in the current Channel.
        /// </summary>
        /// <param name="language">Language Id.</param>
        /// <returns>Collection of Products.</returns>
        public static ReadOnlyCollection<Product> GetProducts(string language)
        {
            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            ChannelManager channelManager = ChannelManager.Create(commerceRuntime);
            long channelId = channelManager.GetCurrentChannelId();

            ProductSearchCriteria searchCriteria = new ProductSearchCriteria(channelId);
            // Extended data level asks for fuller product records than the default.
            searchCriteria.DataLevel = CommerceEntityDataLevel.Extended;

            // The search is limited to the channel's categories. Every category record id in the
            // hierarchy is passed in, so products are gathered from all of them at once.
            var hierarchy = GetChannelNavigationalHierarchy();

            // Demonstrate the collection of products from all categories from Channel.
            searchCriteria.CategoryIds = hierarchy.Select(i => i.RecordId).ToList();
            ProductManager productManager = ProductManager.Create(commerceRuntime);
            // A product that belongs to several categories may be returned by each of them. Paging
            // follows the default query settings.
            return productManager.SearchProducts(searchCriteria, new QueryResultSettings()).Results;
        }

        /// <summary>
        /// Gets the products by the given collection of IDs.
        /// </summary>
        /// <param name="productIds">The given collection of product IDs.</param>
        /// <returns>Collection of Products.</returns>
        public static ReadOnlyCollection<Product> GetProductsByIds(IList<long> productIds)
        {    
            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            ChannelManager channelManager = ChannelManager.Create(commerceRuntime);
            long channelId = channelManager.GetCurrentChannelId();
            
            ProductManager productManager = ProductManager.Create(commerceRuntime);
            ProductSearchCriteria searchCriteria = new ProductSearchCriteria(channelId);
            // The id list is assigned as given, not copied, and any id not in the current channel
            // simply finds nothing.
            searchCriteria.Ids = productIds;
            searchCriteria.DataLevel = CommerceEntityDataLevel.Extended;

            return productManager.SearchProducts(searchCriteria, new QueryResultSettings()).Results;
        }
    }
}
