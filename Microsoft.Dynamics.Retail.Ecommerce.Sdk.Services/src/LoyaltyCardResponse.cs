namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Type that holds a loyalty card.
    /// </summary>
    [DataContract]
    public class LoyaltyCardResponse : ServiceResponse
    {
        /// <summary>
        /// Remains null when no card is assigned, such as when the call reports errors.
        /// </summary>
        private LoyaltyCard loyaltyCard;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoyaltyCardResponse"/> class.
        /// </summary>
        public LoyaltyCardResponse()
        {
        }

        /// <summary>
        /// Gets or sets the loyalty card.
        /// </summary>
        [DataMember]
        public LoyaltyCard LoyaltyCard
        {
            get { return this.loyaltyCard; }
            set { this.loyaltyCard = value; }
        }
    }
}
