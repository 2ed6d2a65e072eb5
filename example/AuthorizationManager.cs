namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Example
{
    using System.Collections.Generic;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;

    /// <summary>Keeps the user-customer maps in memory, keyed by user id.</summary>
    public class AuthorizationManager : IAuthorizationManager
    {
        private readonly Dictionary<string, UserCustomerMap> maps = new Dictionary<string, UserCustomerMap>();

        /// <summary>Reads the map of a user.</summary>
        /// <param name="userCustomerMapId">The user id.</param>
        /// <param name="map">The map, or null.</param>
        /// <returns>True when the user has a map.</returns>
        public bool TryReadCustomerMap(string userCustomerMapId, out UserCustomerMap map) => this.maps.TryGetValue(userCustomerMapId, out map);

        /// <summary>Creates or replaces the map of a user.</summary>
        /// <param name="map">The map.</param>
        public void CreateUserCustomerMap(UserCustomerMap map) => this.maps[map.UserId] = map;
    }
}
