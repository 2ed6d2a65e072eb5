namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Represents a response containing listing available quantities.
    /// </summary>
    [DataContract]
    public sealed class ListingAvailableQuantityResponse : ServiceResponse
    {
        /// <summary>
        /// Left null by the constructor; one entry per listing is not enforced here, so a shorter
        /// or empty list may be returned.
        /// </summary>
        private IEnumerable<ListingAvailableQuantity> listingsAvailableQuantity;

        /// <summary>
        /// Gets or sets the list of listings available quantities.
        /// </summary>
        [DataMember]
        public IEnumerable<ListingAvailableQuantity> ListingAvailableQuantities
        {
            get { return this.listingsAvailableQuantity; }
            set { this.listingsAvailableQuantity = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListingAvailableQuantityResponse"/> class.
        /// </summary>
        public ListingAvailableQuantityResponse()
        {
        }
    }
}
