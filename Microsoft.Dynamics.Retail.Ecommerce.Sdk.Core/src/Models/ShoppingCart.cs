namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// Shopping or checkout cart.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ShoppingCart
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShoppingCart"/> class, with empty collections.
        /// </summary>
        public ShoppingCart()
        {
            this.DiscountCodes = new Collection<string>();
            this.PromotionLines = new Collection<string>();
            this.Items = new Collection<TransactionItem>();
        }

        /// <summary>
        /// Gets or sets the cart id.
        /// </summary>
        [DataMember]
        public string CartId { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the cart type.
        /// </summary>
        [DataMember]
        public Microsoft.Dynamics.Commerce.Runtime.DataModel.CartType CartType { get; set; }

        /// <summary>
        /// Gets or sets the date of the last change.
        /// </summary>
        [DataMember]
        public DateTime LastModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the total amount.
        /// </summary>
        [DataMember]
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// Gets or sets the total amount with currency.
        /// </summary>
        [DataMember]
        public string TotalAmountWithCurrency { get; set; }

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
        /// Gets or sets the charge amount with currency.
        /// </summary>
        [DataMember]
        public string ChargeAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the subtotal with currency.
        /// </summary>
        [DataMember]
        public string SubtotalWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the tax amount with currency.
        /// </summary>
        [DataMember]
        public string TaxAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the delivery mode id.
        /// </summary>
        [DataMember]
        public string DeliveryModeId { get; set; }

        /// <summary>
        /// Gets or sets the shipping address.
        /// </summary>
        [DataMember]
        public Address ShippingAddress { get; set; }

        /// <summary>
        /// Gets or sets the loyalty card id.
        /// </summary>
        [DataMember]
        public string LoyaltyCardId { get; set; }

        /// <summary>
        /// Gets or sets the discount codes.
        /// </summary>
        [DataMember]
        public Collection<string> DiscountCodes { get; set; }

        /// <summary>
        /// Gets or sets the promotions.
        /// </summary>
        [DataMember]
        public Collection<string> PromotionLines { get; set; }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        [DataMember]
        public Collection<TransactionItem> Items { get; set; }
    }
}
