namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DataModel = Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Models = Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Checkout mapper class.
    /// </summary>
    public static class CheckoutMapper
    {
        /// <summary>
        /// Converts the specified data model delivery preferences into a view model.
        /// </summary>
        /// <param name="preferences">The delivery preferences to convert.</param>
        /// <returns>The view model.</returns>
        internal static Models.CartDeliveryPreferences ConvertToViewModel(DataModel.CartDeliveryPreferences preferences)
        {
            return new Models.CartDeliveryPreferences
            {
                HeaderDeliveryPreferenceTypes = ConvertToViewModel(preferences.HeaderDeliveryPreferenceTypes),
                LineDeliveryPreferences = preferences.CartLineDeliveryPreferences.Select(p => new Models.LineDeliveryPreference
                {
                    LineId = p.LineId,
                    DeliveryPreferenceTypes = ConvertToViewModel(p.DeliveryPreferenceTypes)
                }).ToList()
            };
        }

        /// <summary>
        /// Converts the specified data model gift card into a view model.
        /// </summary>
        /// <param name="giftCard">The gift card to convert.</param>
        /// <returns>The view model.</returns>
        internal static Models.GiftCardInformation ConvertToViewModel(DataModel.GiftCard giftCard)
        {
            return new Models.GiftCardInformation
            {
                GiftCardId = giftCard.Id,
                Balance = giftCard.Balance,
                CurrencyCode = giftCard.CurrencyCode
            };
        }

        /// <summary>
        /// Parses delivery preference type names.
        /// </summary>
        /// <param name="types">The type names, e.g. "ShipToAddress".</param>
        /// <returns>The delivery preference types.</returns>
        private static List<Models.DeliveryPreferenceType> ConvertToViewModel(IEnumerable<string> types)
        {
            return types.Select(t => Enum.Parse<Models.DeliveryPreferenceType>(t)).ToList();
        }
    }
}
