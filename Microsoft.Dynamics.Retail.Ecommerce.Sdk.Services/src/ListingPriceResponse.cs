namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Represents a response containing listing prices.
    /// </summary>
    [DataContract]
    public sealed class ListingPriceResponse : ServiceResponse
    {
        /// <summary>
        /// Null until prices are assigned; the getter gives back whatever sequence was stored,
        /// without copying it.
        /// </summary>
        private IEnumerable<ListingPrice> listingPrices;

        /// <summary>
        /// Gets or sets the list of listings prices.
        /// </summary>
        [DataMember]
        public IEnumerable<ListingPrice> ListingPrices
        {
            get { return this.listingPrices; }
            set { this.listingPrices = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListingPriceResponse"/> class.
        /// </summary>
        public ListingPriceResponse()
        {
        }
    }
}
