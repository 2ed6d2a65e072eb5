namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Payment line of an order.
    /// </summary>
    [DataContract]
    [Serializable]
    public class TenderDataLine
    {
        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        [DataMember]
        public decimal Amount { get; set; }

        /// <summary>
        /// Gets or sets the payment card.
        /// </summary>
        [DataMember]
        public Payment PaymentCard { get; set; }

        /// <summary>
        /// Gets or sets the tokenized payment card.
        /// </summary>
        [DataMember]
        public TokenizedPaymentCard TokenizedPaymentCard { get; set; }

        /// <summary>
        /// Gets or sets the gift card id.
        /// </summary>
        [DataMember]
        public string GiftCardId { get; set; }

        /// <summary>
        /// Gets or sets the loyalty card id.
        /// </summary>
        [DataMember]
        public string LoyaltyCardId { get; set; }
    }
}
