namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront
{
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Store of the maps from storefront users to customers, handed in by the storefront.
    /// </summary>
    public interface IAuthorizationManager
    {
        /// <summary>
        /// Reads a user to customer map.
        /// </summary>
        /// <param name="userCustomerMapId">The map id.</param>
        /// <param name="map">The map found, or null.</param>
        /// <returns>True if the map was found.</returns>
        bool TryReadCustomerMap(string userCustomerMapId, out UserCustomerMap map);

        /// <summary>
        /// Creates a user to customer map.
        /// </summary>
        /// <param name="map">The map.</param>
        void CreateUserCustomerMap(UserCustomerMap map);
    }
}
