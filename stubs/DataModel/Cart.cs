// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>Which calculations a cart operation runs (the stand-in always keeps totals current).</summary>
    [Flags]
    public enum CalculationModes
    {
        /// <summary>No calculation.</summary>
        None = 0,

        /// <summary>Line amounts.</summary>
        Lines = 1,

        /// <summary>Tax-inclusive prices.</summary>
        TaxInclusivePrice = 2,

        /// <summary>Charges.</summary>
        Charges = 4,

        /// <summary>Everything.</summary>
        All = 255
    }

    /// <summary>Kind of cart.</summary>
    public enum CartType
    {
        /// <summary>Not set.</summary>
        None = 0,

        /// <summary>Shopping cart.</summary>
        Shopping = 1,

        /// <summary>Checkout cart.</summary>
        Checkout = 2
    }

    /// <summary>Kind of affiliation.</summary>
    public enum RetailAffiliationType
    {
        /// <summary>General affiliation.</summary>
        General = 0
    }

    /// <summary>An affiliation set on a cart.</summary>
    public class AffiliationLoyaltyTier
    {
        public long AffiliationId { get; set; }
        public RetailAffiliationType AffiliationType { get; set; }

        /// <summary>Copies the affiliation.</summary>
        internal AffiliationLoyaltyTier Copy()
        {
            return (AffiliationLoyaltyTier)this.MemberwiseClone();
        }
    }

    /// <summary>A shopping or checkout cart.</summary>
    public class Cart
    {
        public string Id { get; set; }

        /// <summary>The customer account number (null for an anonymous cart).</summary>
        public string CustomerId { get; set; }

        public CartType CartType { get; set; }
        public string Name { get; set; }
        public string LoyaltyCardId { get; set; }
        public string OrderNumber { get; set; }
        public string DeliveryMode { get; set; }
        public Address ShippingAddress { get; set; }
        public Collection<CartLine> CartLines { get; set; }
        public ICollection<AffiliationLoyaltyTier> AffiliationLines { get; set; }
        public IList<string> DiscountCodes { get; set; }
        public IEnumerable<string> PromotionLines { get; set; }
        public DateTimeOffset? ModifiedDateTime { get; set; }

        /// <summary>The total: subtotal - discount + charges + tax.</summary>
        public decimal TotalAmount { get; set; }

        public decimal DiscountAmount { get; set; }
        public decimal ChargeAmount { get; set; }
        public decimal SubtotalAmount { get; set; }
        public decimal TaxAmount { get; set; }

        /// <summary>Copies the cart, its lines and lists.</summary>
        internal Cart Copy()
        {
            var copy = (Cart)this.MemberwiseClone();
            copy.CartLines = new Collection<CartLine>(this.CartLines.Select(l => new CartLine { LineData = l.LineData.Copy() }).ToList());
            copy.AffiliationLines = this.AffiliationLines.Select(a => a.Copy()).ToList();
            copy.DiscountCodes = new List<string>(this.DiscountCodes);
            copy.PromotionLines = new List<string>(this.PromotionLines);
            copy.ShippingAddress = this.ShippingAddress?.Copy();
            return copy;
        }
    }

    /// <summary>A cart line; its values live in <see cref="LineData"/>.</summary>
    public class CartLine
    {
        public CartLineData LineData { get; set; } = new CartLineData();
        public string LineId { get => this.LineData.LineId; set => this.LineData.LineId = value; }
        public long ProductId { get => this.LineData.ProductId; set => this.LineData.ProductId = value; }
        public decimal Quantity { get => this.LineData.Quantity; set => this.LineData.Quantity = value; }
        public decimal Price { get => this.LineData.Price; set => this.LineData.Price = value; }
        public bool IsGiftCardLine { get => this.LineData.IsGiftCardLine; set => this.LineData.IsGiftCardLine = value; }
        public string Comment { get => this.LineData.Comment; set => this.LineData.Comment = value; }
        public string StoreNumber { get => this.LineData.StoreNumber; set => this.LineData.StoreNumber = value; }
        public string DeliveryMode { get => this.LineData.DeliveryMode; set => this.LineData.DeliveryMode = value; }
        public Address ShippingAddress { get => this.LineData.ShippingAddress; set => this.LineData.ShippingAddress = value; }
        public IEnumerable<string> PromotionLines { get => this.LineData.PromotionLines; set => this.LineData.PromotionLines = value; }
    }

    /// <summary>The values of a cart line.</summary>
    public class CartLineData
    {
        private Dictionary<string, object> properties = new Dictionary<string, object>();

        /// <summary>An extension property.</summary>
        public object this[string propertyName]
        {
            get { return this.properties.TryGetValue(propertyName, out object value) ? value : null; }
            set { this.properties[propertyName] = value; }
        }

        public string LineId { get; set; }
        public string ItemId { get; set; }
        public string InventoryDimensionId { get; set; }

        /// <summary>The product id (a variant id for a variant).</summary>
        public long ProductId { get; set; }

        public decimal Quantity { get; set; }
        public decimal Price { get; set; }

        /// <summary>Whether the line sells a gift card.</summary>
        public bool IsGiftCardLine { get; set; }

        /// <summary>Price x quantity - discount + tax.</summary>
        public decimal TotalAmount { get; set; }

        public decimal TaxAmount { get; set; }

        /// <summary>The tax not included in the price.</summary>
        public decimal TaxAmountExclusive { get; set; }

        public decimal DiscountAmount { get; set; }
        public IEnumerable<DiscountLine> DiscountLines { get; set; } = new List<DiscountLine>();
        public IEnumerable<string> PromotionLines { get; set; } = new List<string>();
        public string Comment { get; set; }
        public string DeliveryMode { get; set; }
        public string StoreNumber { get; set; }
        public string ElectronicDeliveryEmail { get; set; }
        public string ElectronicDeliveryEmailContent { get; set; }
        public Address ShippingAddress { get; set; }

        /// <summary>Copies the line data (lists, properties and address included).</summary>
        internal CartLineData Copy()
        {
            var copy = (CartLineData)this.MemberwiseClone();
            copy.properties = new Dictionary<string, object>(this.properties);
            copy.DiscountLines = new List<DiscountLine>(this.DiscountLines ?? new DiscountLine[0]);
            copy.PromotionLines = new List<string>(this.PromotionLines ?? new string[0]);
            copy.ShippingAddress = this.ShippingAddress?.Copy();
            return copy;
        }
    }

    /// <summary>A discount applied to a line.</summary>
    public class DiscountLine
    {
        public string OfferName { get; set; }
        public decimal Amount { get; set; }
    }
}
