namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Status of a user to customer map.
    /// </summary>
    public enum UserCustomerMapStatus
    {
        /// <summary>
        /// The map is not in use.
        /// </summary>
        Inactive = 0,

        /// <summary>
        /// The map is in use.
        /// </summary>
        Active = 1
    }
}
