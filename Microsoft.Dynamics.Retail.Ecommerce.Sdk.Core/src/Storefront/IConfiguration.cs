namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront
{
    /// <summary>
    /// Storefront configuration handed in by the storefront.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Gets the culture of the current request (e.g. "en-US").
        /// </summary>
        /// <returns>The culture name.</returns>
        string GetCurrentCulture();
    }
}
