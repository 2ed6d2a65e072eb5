// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    using System.Collections.Generic;

    /// <summary>A store and its distance from a point.</summary>
    public class OrgUnitLocation
    {
        public long ChannelId { get; set; }
        public string OrgUnitName { get; set; }
        public string OrgUnitNumber { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string County { get; set; }
        public string State { get; set; }
        public string Street { get; set; }
        public string Zip { get; set; }
        public decimal Distance { get; set; }
        public string InventoryLocationId { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public long PostalAddressId { get; set; }
    }

    /// <summary>A store with the availability of items there.</summary>
    public class OrgUnitAvailability
    {
        public OrgUnitLocation OrgUnitLocation { get; set; }
        public IEnumerable<ItemAvailability> ItemAvailabilities { get; set; }
    }

    /// <summary>The quantity of an item on hand in a store.</summary>
    public class ItemAvailability
    {
        public long RecordId { get; set; }
        public string ItemId { get; set; }
        public string VariantInventoryDimensionId { get; set; }
        public string InventoryLocationId { get; set; }
        public decimal AvailableQuantity { get; set; }
    }

    /// <summary>An item asked for.</summary>
    public class ItemUnit
    {
        public string ItemId { get; set; }
        public string VariantInventoryDimensionId { get; set; }
    }

    /// <summary>The quantity of a product on hand over all stores.</summary>
    public class ProductAvailableQuantity
    {
        public long ProductId { get; set; }
        public string UnitOfMeasure { get; set; }
        public decimal AvailableQuantity { get; set; }
    }
}
