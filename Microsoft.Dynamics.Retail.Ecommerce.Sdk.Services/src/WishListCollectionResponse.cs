namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Represents a response containing the wish lists of a customer.
    /// </summary>
    [DataContract]
    public class WishListCollectionResponse : ServiceResponse
    {
        /// <summary>
        /// Gets or sets the wish lists; null when the call failed.
        /// </summary>
        [DataMember]
        public Collection<WishList> WishLists { get; set; }
    }
}
