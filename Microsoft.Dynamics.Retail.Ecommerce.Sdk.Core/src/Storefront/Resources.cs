namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront
{
    /// <summary>
    /// Texts shown to the storefront's users.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Gets the price text of a kit component whose price is included in the kit's.
        /// </summary>
        public static string Included
        {
            get { return "Included"; }
        }

        /// <summary>
        /// Gets the name of a product that is no longer available; {0} is the product id.
        /// </summary>
        public static string ProductNameUnavailableTemplate
        {
            get { return "Product {0} (unavailable)"; }
        }

        /// <summary>
        /// Gets the description prefix of a product that is no longer available.
        /// </summary>
        public static string ProductUnavailableDescription
        {
            get { return "This product is no longer available"; }
        }
    }
}
