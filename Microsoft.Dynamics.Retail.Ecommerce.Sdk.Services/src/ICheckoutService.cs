namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// The checkout service operations; implemented by CheckoutServiceBase.
    /// </summary>
    public interface ICheckoutService
    {
        /// <summary>
        /// Gets delivery options information.
        /// </summary>
        DeliveryOptionsResponse GetDeliveryOptionsInfo();

        /// <summary>
        /// Gets the delivery preferences.
        /// </summary>
        DeliveryPreferenceResponse GetDeliveryPreferences();

        /// <summary>
        /// Gets the service delivery options for the current shopping cart.
        /// </summary>
        DeliveryOptionsResponse GetOrderDeliveryOptionsForShipping(Address shipToAddress);

        /// <summary>
        /// Get the delivery options for the shopping cart lines from selected delivery addresses.
        /// </summary>
        DeliveryOptionsResponse GetLineDeliveryOptionsForShipping(IEnumerable<SelectedLineShippingInfo> selectedLineShippingInfo);

        /// <summary>
        /// Sets the selected delivery options to the current shopping cart.
        /// </summary>
        ShoppingCartResponse SetOrderDeliveryOption(SelectedDeliveryOption selectedDeliveryOption, ShoppingCartDataLevel dataLevel);

        /// <summary>
        /// Sets the selected delivery options to the line of the current shopping cart.
        /// </summary>
        ShoppingCartResponse SetLineDeliveryOptions(IEnumerable<SelectedLineDeliveryOption> selectedLineDeliveryOptions, ShoppingCartDataLevel dataLevel);

        /// <summary>
        /// Creates a sales order.
        /// </summary>
        CreateSalesOrderResponse CreateOrder(IEnumerable<TenderDataLine> tenderDataLine, string emailAddress);

        /// <summary>
        /// Gets the collection of valid payment card types.
        /// </summary>
        PaymentCardTypesResponse GetPaymentCardTypes();

        /// <summary>
        /// Gets the gift card information.
        /// </summary>
        GiftCardResponse GetGiftCardInformation(string giftCardId);

        /// <summary>
        /// Gets a Boolean value indicating whether the user has been signed in previously.
        /// </summary>
        BooleanResponse IsAuthenticatedSession();

        /// <summary>
        /// Gets the user e-mail (not persisted).
        /// </summary>
        StringResponse GetUserEmail();
    }
}
