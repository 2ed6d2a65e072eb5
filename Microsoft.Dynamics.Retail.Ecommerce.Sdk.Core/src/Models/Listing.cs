namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A product with a quantity, as added to a cart or wish list.
    /// </summary>
    [DataContract]
    [Serializable]
    public class Listing
    {
        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        [DataMember]
        public long ListingId { get; set; }

        /// <summary>
        /// Gets or sets the product details.
        /// </summary>
        [DataMember]
        public string ProductDetails { get; set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        [DataMember]
        public int Quantity { get; set; }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        [DataMember]
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets the gift card amount.
        /// </summary>
        [DataMember]
        public decimal GiftCardAmount { get; set; }
    }
}
