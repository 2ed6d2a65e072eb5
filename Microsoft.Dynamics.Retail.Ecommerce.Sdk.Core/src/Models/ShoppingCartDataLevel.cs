namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// How much detail a returned cart carries.
    /// </summary>
    public enum ShoppingCartDataLevel
    {
        /// <summary>
        /// Id, totals and lines only.
        /// </summary>
        Minimal = 0,

        /// <summary>
        /// Every detail, including promotions.
        /// </summary>
        All = 1
    }
}
