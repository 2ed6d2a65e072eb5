namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Availability of an item in a store.
    /// </summary>
    [DataContract]
    [Serializable]
    public class StoreProductAvailabilityItem
    {
        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        [DataMember]
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the item id.
        /// </summary>
        [DataMember]
        public string ItemId { get; set; }

        /// <summary>
        /// Gets or sets the variant inventory dimension id.
        /// </summary>
        [DataMember]
        public string VariantInventoryDimensionId { get; set; }

        /// <summary>
        /// Gets or sets the inventory location id.
        /// </summary>
        [DataMember]
        public string InventoryLocationId { get; set; }

        /// <summary>
        /// Gets or sets the available quantity.
        /// </summary>
        [DataMember]
        public decimal AvailableQuantity { get; set; }

        /// <summary>
        /// Gets or sets the product details.
        /// </summary>
        [DataMember]
        public string ProductDetails { get; set; }
    }
}
