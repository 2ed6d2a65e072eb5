namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Kind of a transaction item.
    /// </summary>
    public enum TransactionItemType
    {
        /// <summary>
        /// A plain product.
        /// </summary>
        None = 0,

        /// <summary>
        /// A kit with components.
        /// </summary>
        Kit = 1
    }
}
