namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Available quantity of a product.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ListingAvailableQuantity
    {
        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        [DataMember]
        public long ListingId { get; set; }

        /// <summary>
        /// Gets or sets the unit of measure.
        /// </summary>
        [DataMember]
        public string UnitOfMeasure { get; set; }

        /// <summary>
        /// Gets or sets the available quantity.
        /// </summary>
        [DataMember]
        public decimal AvailableQuantity { get; set; }
    }
}
