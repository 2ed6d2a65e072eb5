/*
 * Checks the read-only channel calls of a fresh Shop: its configuration, tender types, countries
 * and the states of a country. Each test asserts an empty error list first, so a failing call is
 * reported before any returned field is read.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests
{
    using System.Linq;
    using Xunit;

    public class ChannelTests
    {
        [Fact]
        public void GetChannelConfiguration_GivesTheChannelsSettings()
        {
            var response = new Shop().Channel.GetChannelConfiguration();

            Assert.Empty(response.Errors);
            var configuration = response.ChannelConfiguration;
            Assert.Equal(5637144592, configuration.RecordId);
            Assert.Equal("USD", configuration.Currency);
            Assert.Equal("en-us", configuration.DefaultLanguageId);
            Assert.Equal("PICKUP", configuration.PickupDeliveryModeCode);
            Assert.Equal("EMAIL", configuration.EmailDeliveryModeCode);
            Assert.Equal("GIFTCARD", configuration.GiftCardItemId);
            Assert.Equal("America/Los_Angeles", configuration.TimeZoneInfoId);
        }

        [Fact]
        public void GetChannelTenderTypes_GivesTheChannelsTenderTypes()
        {
            var response = new Shop().Channel.GetChannelTenderTypes();

            Assert.Empty(response.Errors);
            // Tender types come back as plain names, and this comparison depends on their order.
            Assert.Equal(new[] { "Cash", "Credit card", "Gift card", "Loyalty card" }, response.TenderTypes);
        }

        [Fact]
        public void CountriesAndStates_GiveTheChannelsCountriesAndTheStatesOfOne()
        {
            var channel = new Shop().Channel;

            var countries = channel.GetChannelCountryRegionInfo();
            var states = channel.GetStateProvinceInfo("CA");
            // ZZ is not one of the channel's countries.
            var unknown = channel.GetStateProvinceInfo("ZZ");

            Assert.Empty(countries.Errors.Concat(states.Errors).Concat(unknown.Errors));
            // Countries keep the channel's own order, US before CA, since this comparison is not
            // sorted.
            Assert.Equal(new[] { "US United States", "CA Canada" }, countries.Countries.Select(c => c.CountryCode + " " + c.CountryName));
            Assert.Equal(new[] { "BC British Columbia", "ON Ontario", "QC Quebec" }, states.StateProvinces.Select(s => s.StateId + " " + s.StateName));
            Assert.All(states.StateProvinces, s => Assert.Equal("CA", s.CountryCode));
            // An unknown country yields an empty state list rather than an error, as the combined
            // empty error check above shows.
            Assert.Empty(unknown.StateProvinces);
        }
    }
}
