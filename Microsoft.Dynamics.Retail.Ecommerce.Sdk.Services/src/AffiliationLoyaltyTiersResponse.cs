namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a response containing an enumerable range of loyalty tiers record identifiers.
    /// </summary>
    [DataContract]
    public class AffiliationLoyaltyTiersResponse : ServiceResponse
    {
        /// <summary>
        /// Not set by the constructor, so this stays null until the service assigns tiers; clients
        /// must handle a null list as well as an empty one.
        /// </summary>
        private IEnumerable<long> affiliationLoyaltyTiers;

        /// <summary>
        /// Initializes a new instance of the <see cref="AffiliationLoyaltyTiersResponse"/> class.
        /// </summary>
        public AffiliationLoyaltyTiersResponse()
        {
        }

        /// <summary>
        /// Gets or sets the collection of loyalty tiers record identifiers.
        /// </summary>
        [DataMember]
        public IEnumerable<long> AffiliationLoyaltyTiers
        {
            get { return this.affiliationLoyaltyTiers; }
            set { this.affiliationLoyaltyTiers = value; }
        }
    }
}
