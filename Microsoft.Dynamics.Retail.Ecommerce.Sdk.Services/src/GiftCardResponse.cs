namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Type used by the GetGiftCardInfo service method.
    /// </summary>
    [DataContract]
    public sealed class GiftCardResponse : ServiceResponse
    {
        /// <summary>
        /// Stays null if the card lookup fails or is not attempted.
        /// </summary>
        private GiftCardInformation cardInformation;

        /// <summary>
        /// Initializes a new instance of the <see cref="GiftCardResponse"/> class.
        /// </summary>
        public GiftCardResponse()
        {
        }

        /// <summary>
        /// Gets or sets the gift card info.
        /// </summary>
        [DataMember]
        public GiftCardInformation GiftCardInformation
        {
            get { return this.cardInformation; }
            set { this.cardInformation = value; }
        }
    }
}
