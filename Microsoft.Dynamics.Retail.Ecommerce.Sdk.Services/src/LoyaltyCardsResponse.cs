namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Type that holds a collection of loyalty cards.
    /// </summary>
    [DataContract]
    public class LoyaltyCardsResponse : ServiceResponse
    {
        /// <summary>
        /// Null by default; only code in this assembly can set the cards through the internal
        /// setter.
        /// </summary>
        private IEnumerable<LoyaltyCard> loyaltyCards;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoyaltyCardsResponse"/> class.
        /// </summary>
        public LoyaltyCardsResponse()
        {
        }

        /// <summary>
        /// Gets the loyalty cards.
        /// </summary>
        [DataMember]
        public IEnumerable<LoyaltyCard> LoyaltyCards
        {
            get { return this.loyaltyCards; }
            internal set { this.loyaltyCards = value; }
        }
    }
}
