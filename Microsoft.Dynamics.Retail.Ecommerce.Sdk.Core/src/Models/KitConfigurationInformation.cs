namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The kit variant matching a set of chosen components.
    /// </summary>
    [DataContract]
    [Serializable]
    public class KitConfigurationInformation
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        [DataMember]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the item number.
        /// </summary>
        [DataMember]
        public string CustomerItemNumber { get; set; }

        /// <summary>
        /// Gets or sets the kit variant product id.
        /// </summary>
        [DataMember]
        public long ProductIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the configuration id.
        /// </summary>
        [DataMember]
        public string ConfigurationIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the base price.
        /// </summary>
        [DataMember]
        public decimal BasePrice { get; set; }

        /// <summary>
        /// Gets or sets the base price with currency.
        /// </summary>
        [DataMember]
        public string BasePriceWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the adjusted price.
        /// </summary>
        [DataMember]
        public decimal AdjustedPrice { get; set; }

        /// <summary>
        /// Gets or sets the adjusted price with currency.
        /// </summary>
        [DataMember]
        public string AdjustedPriceWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the discounted price.
        /// </summary>
        [DataMember]
        public decimal DiscountedPrice { get; set; }

        /// <summary>
        /// Gets or sets the discounted price with currency.
        /// </summary>
        [DataMember]
        public string DiscountedPriceWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the available quantity.
        /// </summary>
        [DataMember]
        public decimal AvailabilityCount { get; set; }
    }
}
