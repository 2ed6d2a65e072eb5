namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Type of an address.
    /// </summary>
    public enum AddressType
    {
        /// <summary>
        /// No type.
        /// </summary>
        None = 0,

        /// <summary>
        /// Invoice address.
        /// </summary>
        Invoice = 1,

        /// <summary>
        /// Delivery address.
        /// </summary>
        Delivery = 2
    }
}
