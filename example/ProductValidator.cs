namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Example
{
    using System.Text.Json;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;

    /// <summary>Accepts product details that are empty or well-formed JSON.</summary>
    public class ProductValidator : IProductValidator
    {
        /// <summary>Error code for product details that are not JSON.</summary>
        public const string InvalidProductDetailsErrorCode = "InvalidProductDetails";

        /// <summary>Validates the product details of a cart line or listing.</summary>
        /// <param name="productDetails">The product details.</param>
        public void ValidateProductDetails(string productDetails)
        {
            if (string.IsNullOrEmpty(productDetails))
            {
                return;
            }

            try
            {
                JsonDocument.Parse(productDetails).Dispose();
            }
            catch (JsonException ex)
            {
                throw new DataValidationException(InvalidProductDetailsErrorCode, "The product details are not valid JSON: {0}", ex.Message);
            }
        }
    }
}
