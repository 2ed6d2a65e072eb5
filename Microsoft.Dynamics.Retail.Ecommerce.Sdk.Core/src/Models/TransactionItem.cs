namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// Line of a cart or an order.
    /// </summary>
    [DataContract]
    [Serializable]
    public class TransactionItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionItem"/> class, with empty collections.
        /// </summary>
        public TransactionItem()
        {
            this.PromotionLines = new Collection<string>();
        }

        /// <summary>
        /// Gets or sets the line id.
        /// </summary>
        [DataMember]
        public string LineId { get; set; }

        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        [DataMember]
        public long ProductId { get; set; }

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
        /// Gets or sets the product details.
        /// </summary>
        [DataMember]
        public string ProductDetails { get; set; }

        /// <summary>
        /// Gets or sets the item type.
        /// </summary>
        [DataMember]
        public TransactionItemType ItemType { get; set; }

        /// <summary>
        /// Gets or sets the kit components.
        /// </summary>
        [DataMember]
        public Collection<TransactionItem> KitComponents { get; set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        [DataMember]
        public int Quantity { get; set; }

        /// <summary>
        /// Gets or sets the product name.
        /// </summary>
        [DataMember]
        public string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the product number.
        /// </summary>
        [DataMember]
        public string ProductNumber { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the product URL.
        /// </summary>
        [DataMember]
        public string ProductUrl { get; set; }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        [DataMember]
        public ImageInfo Image { get; set; }

        /// <summary>
        /// Gets or sets the image data (JSON).
        /// </summary>
        [DataMember]
        public string ImageData { get; set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        [DataMember]
        public string Size { get; set; }

        /// <summary>
        /// Gets or sets the style.
        /// </summary>
        [DataMember]
        public string Style { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        [DataMember]
        public string Color { get; set; }

        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        [DataMember]
        public string Configuration { get; set; }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        [DataMember]
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets the price with currency.
        /// </summary>
        [DataMember]
        public string PriceWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the net amount with currency.
        /// </summary>
        [DataMember]
        public string NetAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the tax amount with currency.
        /// </summary>
        [DataMember]
        public string TaxAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the discount amount.
        /// </summary>
        [DataMember]
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// Gets or sets the discount amount with currency.
        /// </summary>
        [DataMember]
        public string DiscountAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the names of the offers applied.
        /// </summary>
        [DataMember]
        public string OfferNames { get; set; }

        /// <summary>
        /// Gets or sets the delivery mode id.
        /// </summary>
        [DataMember]
        public string DeliveryModeId { get; set; }

        /// <summary>
        /// Gets or sets the delivery mode description.
        /// </summary>
        [DataMember]
        public string DeliveryModeDescription { get; set; }

        /// <summary>
        /// Gets or sets the e-mail for electronic delivery.
        /// </summary>
        [DataMember]
        public string ElectronicDeliveryEmail { get; set; }

        /// <summary>
        /// Gets or sets the shipping address.
        /// </summary>
        [DataMember]
        public Address ShippingAddress { get; set; }

        /// <summary>
        /// Gets or sets the promotions.
        /// </summary>
        [DataMember]
        public Collection<string> PromotionLines { get; set; }
    }
}
