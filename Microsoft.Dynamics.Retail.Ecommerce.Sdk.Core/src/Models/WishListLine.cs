namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Line of a wish list.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WishListLine
    {
        /// <summary>
        /// Gets or sets the wish list id.
        /// </summary>
        [DataMember]
        public string WishListId { get; set; }

        /// <summary>
        /// Gets or sets the line id.
        /// </summary>
        [DataMember]
        public string LineId { get; set; }

        /// <summary>
        /// Gets or sets the customer id.
        /// </summary>
        [DataMember]
        public string CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        [DataMember]
        public long ProductId { get; set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        [DataMember]
        public decimal Quantity { get; set; }
    }
}
