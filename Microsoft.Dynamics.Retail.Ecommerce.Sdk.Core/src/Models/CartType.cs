namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Type of a cart kept for a session.
    /// </summary>
    public enum CartType
    {
        /// <summary>
        /// The shopping cart.
        /// </summary>
        Shopping = 1,

        /// <summary>
        /// The checkout cart.
        /// </summary>
        Checkout = 2
    }
}
