namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core
{
    /// <summary>
    /// Validates product details, supplied by the storefront.
    /// </summary>
    public interface IProductValidator
    {
        /// <summary>
        /// Validates the product details of a line; throws if they are not valid.
        /// </summary>
        /// <param name="productDetails">The product details.</param>
        void ValidateProductDetails(string productDetails);
    }
}
