// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    using System;
    using System.Collections.Generic;

    /// <summary>Status of an order.</summary>
    public enum SalesStatus
    {
        /// <summary>Pending: created from a cart, not yet committed.</summary>
        None = 0,

        /// <summary>Created.</summary>
        Created = 1,

        /// <summary>Invoiced.</summary>
        Invoiced = 4
    }

    /// <summary>An order.</summary>
    public class SalesOrder
    {
        public string Id { get; set; }
        public long ChannelId { get; set; }
        public string CustomerId { get; set; }

        /// <summary>When the order was placed.</summary>
        public DateTimeOffset OrderPlacedDate { get; set; }

        public DateTimeOffset? RequestedDeliveryDate { get; set; }
        public SalesStatus Status { get; set; }

        /// <summary>The sales id (null while pending).</summary>
        public string SalesId { get; set; }

        public string ChannelReferenceId { get; set; }
        public string LoyaltyCardId { get; set; }
        public string DeliveryMode { get; set; }
        public Address ShippingAddress { get; set; }
        public IEnumerable<string> DiscountCodes { get; set; }
        public IEnumerable<SalesLine> SalesLines { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal SubtotalAmount { get; set; }
        public decimal ChargeAmount { get; set; }
        public decimal LineDiscount { get; set; }
        public decimal TotalDiscount { get; set; }
        public decimal PeriodicDiscountAmount { get; set; }

        /// <summary>Copies the order header.</summary>
        internal SalesOrder Copy()
        {
            return (SalesOrder)this.MemberwiseClone();
        }
    }

    /// <summary>An order line.</summary>
    public class SalesLine
    {
        /// <summary>The listing (product or variant) id.</summary>
        public long ListingId { get; set; }

        public long ProductId { get; set; }
        public string ItemId { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }

        /// <summary>Price x quantity - discount.</summary>
        public decimal NetAmount { get; set; }

        public decimal DiscountAmount { get; set; }
        public string DeliveryMode { get; set; }
        public string ElectronicDeliveryEmailAddress { get; set; }
        public ProductVariant Variant { get; set; }
        public Address ShippingAddress { get; set; }
    }

    /// <summary>Order search criteria; every field set must match.</summary>
    public class SalesOrderSearchCriteria
    {
        public string CustomerAccountNumber { get; set; }
        public string SalesId { get; set; }
        public string ChannelReferenceId { get; set; }
        public string TransactionId { get; set; }
        public bool IncludeDetails { get; set; }
    }
}
