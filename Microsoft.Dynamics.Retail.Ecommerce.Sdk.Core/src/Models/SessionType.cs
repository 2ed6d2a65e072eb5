namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Kind of storefront session.
    /// </summary>
    public enum SessionType
    {
        /// <summary>
        /// No signed-in user.
        /// </summary>
        Anonymous = 1,

        /// <summary>
        /// A signed-in user.
        /// </summary>
        Authenticated = 2
    }
}
