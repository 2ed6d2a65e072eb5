namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// Sales order.
    /// </summary>
    [DataContract]
    [Serializable]
    public class SalesOrder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SalesOrder"/> class, with empty collections.
        /// </summary>
        public SalesOrder()
        {
            this.DiscountCodes = new Collection<string>();
            this.Items = new Collection<TransactionItem>();
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the channel id.
        /// </summary>
        [DataMember]
        public long ChannelId { get; set; }

        /// <summary>
        /// Gets or sets the sales id.
        /// </summary>
        [DataMember]
        public string SalesId { get; set; }

        /// <summary>
        /// Gets or sets the confirmation id.
        /// </summary>
        [DataMember]
        public string ConfirmationId { get; set; }

        /// <summary>
        /// Gets or sets the date the order was placed.
        /// </summary>
        [DataMember]
        public string OrderPlacedDate { get; set; }

        /// <summary>
        /// Gets or sets the requested delivery date.
        /// </summary>
        [DataMember]
        public string RequestedDeliveryDate { get; set; }

        /// <summary>
        /// Gets or sets the payment status.
        /// </summary>
        [DataMember]
        public int PaymentStatus { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        [DataMember]
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the tax amount with currency.
        /// </summary>
        [DataMember]
        public string TaxAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the total amount with currency.
        /// </summary>
        [DataMember]
        public string TotalAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the subtotal with currency.
        /// </summary>
        [DataMember]
        public string SubtotalWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the charge amount with currency.
        /// </summary>
        [DataMember]
        public string ChargeAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the discount amount with currency.
        /// </summary>
        [DataMember]
        public string DiscountAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the loyalty card id.
        /// </summary>
        [DataMember]
        public string LoyaltyCardId { get; set; }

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
        /// Gets or sets the shipping address.
        /// </summary>
        [DataMember]
        public Address ShippingAddress { get; set; }

        /// <summary>
        /// Gets or sets the discount codes.
        /// </summary>
        [DataMember]
        public Collection<string> DiscountCodes { get; set; }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        [DataMember]
        public Collection<TransactionItem> Items { get; set; }
    }
}
