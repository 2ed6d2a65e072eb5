namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Prices of a product.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ListingPrice
    {
        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        [DataMember]
        public long ListingId { get; set; }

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
    }
}
