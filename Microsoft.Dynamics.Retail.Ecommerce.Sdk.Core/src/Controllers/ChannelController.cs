namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// Provides the channel's configuration, tender types, countries and states.
    /// </summary>
    public class ChannelController : ControllerBase
    {
        /// <summary>
        /// Gets the channel configuration.
        /// </summary>
        /// <returns>The channel configuration.</returns>
        public virtual Models.ChannelConfiguration GetChannelConfiguration()
        {
            ChannelConfiguration configuration = this.CreateChannelManager().GetChannelConfiguration();

            return new Models.ChannelConfiguration
            {
                RecordId = configuration.RecordId,
                InventLocation = configuration.InventLocation,
                Currency = configuration.Currency,
                CompanyCurrency = configuration.CompanyCurrency,
                PriceIncludesSalesTax = configuration.PriceIncludesSalesTax,
                CountryRegionId = configuration.CountryRegionId,
                DefaultLanguageId = configuration.DefaultLanguageId,
                PickupDeliveryModeCode = configuration.PickupDeliveryModeCode,
                BingMapsApiKey = configuration.BingMapsApiKey,
                TimeZoneInfoId = configuration.TimeZoneInfoId,
                EmailDeliveryModeCode = configuration.EmailDeliveryModeCode,
                GiftCardItemId = configuration.GiftCardItemId,
                CurrencyStringTemplate = configuration.CurrencyStringTemplate,
            };
        }

        /// <summary>
        /// Gets the names of the channel's tender types.
        /// </summary>
        /// <returns>The tender type names.</returns>
        public virtual Collection<string> GetTenderTypes()
        {
            var tenderTypes = this.CreateChannelManager().GetChannelTenderTypes(new QueryResultSettings()).Results;

            return new Collection<string>(tenderTypes.Select(t => t.Name).ToList());
        }

        /// <summary>
        /// Gets the channel's countries (regions).
        /// </summary>
        /// <returns>The countries.</returns>
        public virtual IEnumerable<Models.CountryInfo> GetCountryRegionInfo()
        {
            var countries = this.CreateChannelManager().GetCountryRegions(new QueryResultSettings()).Results;

            return countries.Select(c => new Models.CountryInfo { CountryCode = c.CountryRegionId, CountryName = c.ShortName }).ToList();
        }

        /// <summary>
        /// Gets the states (provinces) of a country; none for an unknown country.
        /// </summary>
        /// <param name="countryCode">The country (region) code.</param>
        /// <returns>The states.</returns>
        public virtual IEnumerable<Models.StateProvinceInfo> GetStateProvinces(string countryCode)
        {
            var states = this.CreateChannelManager().GetStateProvinces(countryCode, new QueryResultSettings()).Results;

            return states.Select(s => new Models.StateProvinceInfo { CountryCode = s.CountryRegionId, StateId = s.StateId, StateName = s.StateName }).ToList();
        }

        private ChannelManager CreateChannelManager()
        {
            return ChannelManager.Create(CrtUtilities.GetCommerceRuntime());
        }
    }
}
