namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Represents a response containing a wish list.
    /// </summary>
    [DataContract]
    public class WishListResponse : ServiceResponse
    {
        /// <summary>
        /// Gets or sets the wish list; null when the call failed.
        /// </summary>
        [DataMember]
        public WishList WishList { get; set; }
    }
}
