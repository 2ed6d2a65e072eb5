// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    using System.Collections.Generic;

    /// <summary>The channel's configuration.</summary>
    public class ChannelConfiguration
    {
        public long RecordId { get; set; }
        public string InventLocation { get; set; }
        public string Currency { get; set; }
        public string CompanyCurrency { get; set; }
        public bool PriceIncludesSalesTax { get; set; }
        public string CountryRegionId { get; set; }

        /// <summary>The default language (e.g. en-us).</summary>
        public string DefaultLanguageId { get; set; }

        public string PickupDeliveryModeCode { get; set; }
        public string BingMapsApiKey { get; set; }
        public string TimeZoneInfoId { get; set; }
        public string EmailDeliveryModeCode { get; set; }
        public string GiftCardItemId { get; set; }
        public string CurrencyStringTemplate { get; set; }
    }

    /// <summary>A category of the channel's navigation hierarchy.</summary>
    public class Category
    {
        public long RecordId { get; set; }
        public string Name { get; set; }

        /// <summary>The parent's record id (0 for the root).</summary>
        public long ParentCategory { get; set; }
    }

    /// <summary>A country or region.</summary>
    public class CountryRegionInfo
    {
        public string CountryRegionId { get; set; }
        public string ShortName { get; set; }
    }

    /// <summary>A state or province.</summary>
    public class StateProvinceInfo
    {
        public string CountryRegionId { get; set; }
        public string StateId { get; set; }
        public string StateName { get; set; }
    }

    /// <summary>A delivery mode.</summary>
    public class DeliveryOption
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }

    /// <summary>The delivery modes of one cart line.</summary>
    public class SalesLineDeliveryOption
    {
        public string SalesLineId { get; set; }
        public IEnumerable<DeliveryOption> DeliveryOptions { get; set; }
    }

    /// <summary>How a cart can be delivered; types are ShipToAddress, PickupFromStore, ElectronicDelivery.</summary>
    public class CartDeliveryPreferences
    {
        public IEnumerable<string> HeaderDeliveryPreferenceTypes { get; set; }
        public IEnumerable<CartLineDeliveryPreference> CartLineDeliveryPreferences { get; set; }
    }

    /// <summary>How a cart line can be delivered.</summary>
    public class CartLineDeliveryPreference
    {
        public string LineId { get; set; }
        public IEnumerable<string> DeliveryPreferenceTypes { get; set; }
    }

    /// <summary>Paging settings.</summary>
    public class QueryResultSettings
    {
        /// <summary>The most rows to return; 0 or less means all.</summary>
        public int Top { get; set; }
    }

    /// <summary>Level of detail of entities.</summary>
    public enum CommerceEntityDataLevel
    {
        /// <summary>Minimal.</summary>
        Minimal,

        /// <summary>Extended.</summary>
        Extended
    }
}
