namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System.Collections.ObjectModel;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Provides the store locator.
    /// </summary>
    public static class StoreLocationController
    {
        /// <summary>
        /// Gets the stores within the distance of a point, nearest first.
        /// </summary>
        /// <param name="latitude">The latitude.</param>
        /// <param name="longitude">The longitude.</param>
        /// <param name="distance">The radius, in kilometres.</param>
        /// <returns>The stores, each with its distance.</returns>
        public static Collection<StoreLocation> GetNearbyStores(decimal latitude, decimal longitude, int distance)
        {
            ChannelManager manager = ChannelManager.Create(CrtUtilities.GetCommerceRuntime());

            return StoreLocationMapper.ConvertToViewModel(manager.GetNearbyStores(latitude, longitude, distance));
        }
    }
}
