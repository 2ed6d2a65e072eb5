namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Implements common channel services.
    /// </summary>
    [ComVisible(false)]
    public abstract class ChannelServiceBase : ServiceBase<ChannelController>, IChannelService
    {
        /// <summary>
        /// Gets the configuration of the Commerce channel.
        /// </summary>
        /// <returns>Channel information response that contains a channel configuration.</returns>
        public virtual ChannelInfoResponse GetChannelConfiguration()
        {
            var response = new ChannelInfoResponse();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                // The configuration is applied again on each call even though the Controller
                // getter already set it when creating the instance.
                this.Controller.SetConfiguration(this.Configuration);
                response.ChannelConfiguration = this.Controller.GetChannelConfiguration();
            });

            return response;
        }

        /// <summary>
        /// Gets the tender types setup in this Commerce channel.
        /// Tender types include cash, cheque, credit card and else.
        /// </summary>
        /// <returns>Channel tender types response that contains a collection of tender types of the channel.</returns>
        public virtual TenderTypesResponse GetChannelTenderTypes()
        {
            var response = new TenderTypesResponse();

            // Tender types are handed to the response through SetTenderTypes rather than assigned
            // directly.
            this.ExecuteAfterRequestValidation(response, () => response.SetTenderTypes(this.Controller.GetTenderTypes()));

            return response;
        }

        /// <summary>
        /// Gets the country region information that contains country region code, description and currency information.
        /// </summary>
        /// <returns>Channel country region info response that contains a collection of countries of the channel.</returns>
        public virtual CountryInfoResponse GetChannelCountryRegionInfo()
        {
            var response = new CountryInfoResponse();

            this.ExecuteAfterRequestValidation(response, () => response.Countries = this.Controller.GetCountryRegionInfo());

            return response;
        }

        /// <summary>
        /// Gets state and province information for a country/region.
        /// </summary>
        /// <param name="countryCode">Country region code.</param>
        /// <returns>State province info response that contains a collection of states of the country.</returns>
        public virtual StateProvinceInfoResponse GetStateProvinceInfo(string countryCode)
        {
            var response = new StateProvinceInfoResponse();

            // The country code is passed through unchanged; this method does not check it for null
            // or empty.
            this.ExecuteAfterRequestValidation(response, () => response.StateProvinces = this.Controller.GetStateProvinces(countryCode));

            return response;
        }
    }
}
