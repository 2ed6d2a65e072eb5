namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    /// <summary>
    /// The channel service operations; implemented by ChannelServiceBase.
    /// </summary>
    public interface IChannelService
    {
        /// <summary>
        /// Gets the configuration of the Commerce channel.
        /// </summary>
        ChannelInfoResponse GetChannelConfiguration();

        /// <summary>
        /// Gets the tender types setup in this Commerce channel.
        /// </summary>
        TenderTypesResponse GetChannelTenderTypes();

        /// <summary>
        /// Gets the country region information that contains country region code, description and currency information.
        /// </summary>
        CountryInfoResponse GetChannelCountryRegionInfo();

        /// <summary>
        /// Gets state and province information for a country/region.
        /// </summary>
        StateProvinceInfoResponse GetStateProvinceInfo(string countryCode);
    }
}
