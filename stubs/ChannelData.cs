// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>The shape of ChannelData.json.</summary>
    internal class ChannelData
    {
        public long ChannelId { get; set; }
        public ChannelConfiguration Configuration { get; set; }
        public List<TenderType> TenderTypes { get; set; }
        public List<string> CardTypes { get; set; }
        public List<DeliveryModeData> DeliveryModes { get; set; }
        public List<CountryData> Countries { get; set; }
        public List<Category> Categories { get; set; }
        public List<ProductData> Products { get; set; }
        public List<StoreData> Stores { get; set; }
        public List<DiscountData> Discounts { get; set; }
        public List<GiftCard> GiftCards { get; set; }
        public List<AffiliationData> Affiliations { get; set; }
        public LoyaltyData Loyalty { get; set; }
        public List<Customer> Customers { get; set; }
        public List<ContactData> Contacts { get; set; }
        public List<OrderData> Orders { get; set; }
    }

    /// <summary>A delivery mode, its charge and the countries it ships to.</summary>
    internal class DeliveryModeData : DeliveryOption
    {
        public decimal Charge { get; set; }
        public List<string> Countries { get; set; } = new List<string>();
    }

    /// <summary>A country and its states.</summary>
    internal class CountryData : CountryRegionInfo
    {
        public List<StateProvinceInfo> States { get; set; } = new List<StateProvinceInfo>();
    }

    /// <summary>A product as in the data file.</summary>
    internal class ProductData
    {
        public long RecordId { get; set; }
        public string ItemId { get; set; }
        public string ProductNumber { get; set; }
        public string ProductName { get; set; }
        public string Description { get; set; }
        public decimal Price { get; set; }
        public long CategoryId { get; set; }
        public string UnitOfMeasure { get; set; }
        public Dictionary<string, Dictionary<string, string>> Properties { get; set; } = new Dictionary<string, Dictionary<string, string>>();
        public List<VariantData> Variants { get; set; } = new List<VariantData>();
        public List<KitLineData> KitLines { get; set; }
    }

    /// <summary>A variant, or a kit variant with the component chosen per kit line.</summary>
    internal class VariantData
    {
        public long Id { get; set; }
        public string InventoryDimensionId { get; set; }
        public string Color { get; set; }
        public string Size { get; set; }
        public string Configuration { get; set; }
        public decimal? Price { get; set; }
        public Dictionary<long, long> Components { get; set; }
    }

    /// <summary>A kit line and its possible components.</summary>
    internal class KitLineData
    {
        public long KitLineIdentifier { get; set; }
        public List<KitLineProductProperty> Components { get; set; }
    }

    /// <summary>A store and its inventory by product id.</summary>
    internal class StoreData : OrgUnitLocation
    {
        public Dictionary<long, decimal> Inventory { get; set; } = new Dictionary<long, decimal>();

        /// <summary>A copy of the store with its distance set.</summary>
        public OrgUnitLocation At(decimal distance)
        {
            var copy = (OrgUnitLocation)this.MemberwiseClone();
            copy.Distance = distance;
            return copy;
        }
    }

    /// <summary>A discount code (CategoryId 0: every product).</summary>
    internal class DiscountData
    {
        public string Code { get; set; }
        public string OfferName { get; set; }
        public decimal Percentage { get; set; }
        public long CategoryId { get; set; }
    }

    /// <summary>An affiliation and its price discount.</summary>
    internal class AffiliationData
    {
        public long AffiliationId { get; set; }
        public decimal DiscountPercentage { get; set; }
    }

    /// <summary>The loyalty programme and its cards.</summary>
    internal class LoyaltyData
    {
        public List<LoyaltyGroup> Groups { get; set; }
        public List<LoyaltyRewardPoint> RewardPoints { get; set; }
        public List<LoyaltyCardData> Cards { get; set; }
    }

    /// <summary>A loyalty card, its tiers and its transactions by reward point id.</summary>
    internal class LoyaltyCardData
    {
        public string CardNumber { get; set; }
        public int CardTenderType { get; set; }
        public string CustomerAccount { get; set; }
        public long PartyRecordId { get; set; }
        public long RecordId { get; set; }
        public List<LoyaltyCardTier> Tiers { get; set; } = new List<LoyaltyCardTier>();
        public Dictionary<string, List<LoyaltyCardTransaction>> Transactions { get; set; } = new Dictionary<string, List<LoyaltyCardTransaction>>();
    }

    /// <summary>A contact that is not a customer yet.</summary>
    internal class ContactData
    {
        public string PartyNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
    }

    /// <summary>A committed order; its amounts are computed from its lines.</summary>
    internal class OrderData
    {
        public string Id { get; set; }
        public string SalesId { get; set; }
        public string ChannelReferenceId { get; set; }
        public string CustomerId { get; set; }
        public DateTimeOffset OrderPlacedDate { get; set; }
        public SalesStatus Status { get; set; }
        public string DeliveryMode { get; set; }
        public List<string> DiscountCodes { get; set; } = new List<string>();
        public Address ShippingAddress { get; set; }
        public List<CartLineData> Lines { get; set; }
    }
}
