namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Represents channel setup/configurations information.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ChannelConfiguration
    {
        /// <summary>
        /// Gets or sets primary key.
        /// </summary>
        [DataMember]
        [Key]
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets default warehouse.
        /// </summary>
        [DataMember]
        public string InventLocation { get; set; }

        /// <summary>
        /// Gets or sets channel currency.
        /// </summary>
        [DataMember]
        public string Currency { get; set; }

        /// <summary>
        /// Gets or sets legal entity currency.
        /// </summary>
        [DataMember]
        public string CompanyCurrency { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the prices of the items of the channel includes sales tax.
        /// </summary>
        [DataMember]
        public bool PriceIncludesSalesTax { get; set; }

        /// <summary>
        /// Gets or sets the channel's country, region.
        /// </summary>
        [DataMember]
        public string CountryRegionId { get; set; }

        /// <summary>
        /// Gets or sets the channel's default language.
        /// </summary>
        [DataMember]
        public string DefaultLanguageId { get; set; }

        /// <summary>
        /// Gets or sets the pickup delivery mode code.
        /// </summary>
        [DataMember]
        public string PickupDeliveryModeCode { get; set; }

        /// <summary>
        /// Gets or sets the Bing maps Api key.
        /// </summary>
        [DataMember]
        public string BingMapsApiKey { get; set; }

        /// <summary>
        /// Gets or sets the time zone info.
        /// </summary>
        [DataMember]
        public string TimeZoneInfoId { get; set; }

        /// <summary>
        /// Gets or sets the email delivery mode code.
        /// </summary>
        [DataMember]
        public string EmailDeliveryModeCode { get; set; }

        /// <summary>
        /// Gets or sets gift card item id.
        /// </summary>
        [DataMember]
        public string GiftCardItemId { get; set; }

        /// <summary>
        /// Gets or sets the currency template.
        /// </summary>
        [DataMember]
        public string CurrencyStringTemplate { get; set; }
    }
}
