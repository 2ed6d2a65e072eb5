namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Example
{
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;

    /// <summary>The storefront's configuration.</summary>
    public class StorefrontConfiguration : IConfiguration
    {
        /// <summary>Gets the culture the storefront shows prices and texts in.</summary>
        /// <returns>The culture name.</returns>
        public string GetCurrentCulture() => "en-US";
    }
}
