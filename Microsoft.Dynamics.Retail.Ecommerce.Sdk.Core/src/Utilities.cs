namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core
{
    using System.Configuration;
    using System.Globalization;
    using System.Text.Json;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Formatting and settings helpers of the mappers.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// The app settings key of the payment connector's service account id.
        /// </summary>
        private const string PaymentConnectorServiceAccountIdPropertyName = "PaymentConnector_ServiceAccountId";

        /// <summary>
        /// Gets the URL of a link that leads nowhere (a product without a page).
        /// </summary>
        public static string InactiveLinkUrl
        {
            get { return "#"; }
        }

        /// <summary>
        /// Formats an amount as currency in the given culture.
        /// </summary>
        /// <param name="amount">The amount.</param>
        /// <param name="cultureName">The culture name, e.g. "en-US".</param>
        /// <returns>The amount with currency.</returns>
        public static string ToCurrencyString(decimal amount, string cultureName)
        {
            return amount.ToString("C", CultureInfo.GetCultureInfo(cultureName));
        }

        /// <summary>
        /// Gets the image data (JSON) of a product that has no image.
        /// </summary>
        /// <returns>The image data.</returns>
        public static string GetDefaultProductImageData()
        {
            return JsonSerializer.Serialize(new ImageInfo { Url = string.Empty, AltText = string.Empty });
        }

        /// <summary>
        /// Converts a product's rich media locations to image data (JSON).
        /// </summary>
        /// <param name="richMediaLocations">The rich media locations.</param>
        /// <returns>The image data.</returns>
        public static string ConvertRichMediaToJson(RichMediaLocations richMediaLocations)
        {
            return JsonSerializer.Serialize(richMediaLocations);
        }

        /// <summary>
        /// Gets the payment connector's service account id from the app settings.
        /// </summary>
        /// <returns>The service account id, or null.</returns>
        public static string GetPaymentConnectorServiceAccountId()
        {
            return ConfigurationManager.AppSettings[PaymentConnectorServiceAccountIdPropertyName];
        }
    }
}
