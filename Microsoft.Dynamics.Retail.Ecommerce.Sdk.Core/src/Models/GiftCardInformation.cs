namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Gift card information.
    /// </summary>
    [DataContract]
    [Serializable]
    public class GiftCardInformation
    {
        /// <summary>
        /// Gets or sets the gift card id.
        /// </summary>
        [DataMember]
        public string GiftCardId { get; set; }

        /// <summary>
        /// Gets or sets the balance.
        /// </summary>
        [DataMember]
        public decimal Balance { get; set; }

        /// <summary>
        /// Gets or sets the currency of the balance.
        /// </summary>
        [DataMember]
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the card was found.
        /// </summary>
        [DataMember]
        public bool IsInfoAvailable { get; set; }
    }
}
