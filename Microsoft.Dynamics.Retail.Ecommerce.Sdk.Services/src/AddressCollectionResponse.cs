namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Type to hold a collection of addresses.
    /// </summary>
    [DataContract]
    public class AddressCollectionResponse : ServiceResponse
    {
        private Collection<Address> addresses;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddressCollectionResponse"/> class.
        /// </summary>
        public AddressCollectionResponse()
        {
            // Starts as an empty collection, so a response whose call fails still serializes an
            // empty address list rather than null.
            this.Addresses = new Collection<Address>();
        }

        /// <summary>
        /// Gets the collection of addresses.
        /// </summary>
        [DataMember]
        public Collection<Address> Addresses
        {
            get { return this.addresses; }
            // Only code in this assembly can replace the collection; outside callers may change
            // its contents but not swap it.
            internal set { this.addresses = value; }
        }
    }
}
