namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Tokenized payment card.
    /// </summary>
    [DataContract]
    [Serializable]
    public class TokenizedPaymentCard
    {
        /// <summary>
        /// Gets or sets the billing address.
        /// </summary>
        [DataMember]
        public Address PaymentAddress { get; set; }

        /// <summary>
        /// Gets or sets the card type.
        /// </summary>
        [DataMember]
        public string CardType { get; set; }

        /// <summary>
        /// Gets or sets the expiration month.
        /// </summary>
        [DataMember]
        public int ExpirationMonth { get; set; }

        /// <summary>
        /// Gets or sets the expiration year.
        /// </summary>
        [DataMember]
        public int ExpirationYear { get; set; }

        /// <summary>
        /// Gets or sets the name on the card.
        /// </summary>
        [DataMember]
        public string NameOnCard { get; set; }

        /// <summary>
        /// Gets or sets the masked card number.
        /// </summary>
        [DataMember]
        public string MaskedCardNumber { get; set; }

        /// <summary>
        /// Gets or sets the unique card id.
        /// </summary>
        [DataMember]
        public string UniqueCardId { get; set; }

        /// <summary>
        /// Gets or sets the card token.
        /// </summary>
        [DataMember]
        public string CardToken { get; set; }
    }
}
