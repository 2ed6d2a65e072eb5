namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using Microsoft.Dynamics.Retail.Diagnostics; 
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Implements common checkout services.
    /// </summary>
    [ComVisible(false)]
    public abstract class CheckoutServiceBase : ServiceBase<CheckoutController>, ICheckoutService
    {
        /// <summary>
        /// Gets delivery options information.
        /// </summary>
        /// <returns>Checkout response that contains a collection of delivery options.</returns>
        public virtual DeliveryOptionsResponse GetDeliveryOptionsInfo()
        {
            var response = new DeliveryOptionsResponse();

            this.ExecuteAfterRequestValidation(response, () => response.SetDeliveryOptions(this.Controller.GetDeliveryOptionsInfo()));

            return response;
        }

        /// <summary>
        /// Gets the delivery preferences.
        /// </summary>
        /// <returns>Delivery preference response that contains a delivery preferences of the cart.</returns>
        public virtual DeliveryPreferenceResponse GetDeliveryPreferences()
        {
            var deliveryPreferenceResponse = new DeliveryPreferenceResponse();

            this.ExecuteAfterRequestValidation(deliveryPreferenceResponse, () =>
            {
                // Delivery preferences are always read from the checkout cart, never from the
                // shopping cart.
                var cartId = this.ServiceUtility.GetCheckoutCartId();
                deliveryPreferenceResponse.CartDeliveryPreferences = this.Controller.GetDeliveryPreferences(cartId);
            });

            return deliveryPreferenceResponse;
        }

        /// <summary>
        /// Gets the service delivery options for the current shopping cart.
        /// </summary>
        /// <param name="shipToAddress">A selected delivery address.</param>
        /// <returns>A checkout response that contains a collection of delivery options response.</returns>
        public virtual DeliveryOptionsResponse GetOrderDeliveryOptionsForShipping(Address shipToAddress)
        {
            var response = new DeliveryOptionsResponse();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                // Anonymous checkout is allowed; no exception is thrown when there is no customer
                // ID.
                var customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);
                var cartId = this.ServiceUtility.GetCheckoutCartId();

                // The options depend on both the checkout cart contents and the given address.
                Collection<DeliveryOption> deliveryOptions = this.Controller.GetOrderDeliveryOptionsForShipping(cartId, customerId, shipToAddress);

                response.SetDeliveryOptions(deliveryOptions);
            });

            return response;
        }

        /// <summary>
        /// Get the delivery options for the shopping cart lines from selected delivery addresses.
        /// </summary>
        /// <param name="selectedLineShippingInfo">Selected lines and addresses.</param>
        /// <returns>Get line delivery options response that contains collection of line and its valid fulfillment options.</returns>
        public virtual DeliveryOptionsResponse GetLineDeliveryOptionsForShipping(IEnumerable<SelectedLineShippingInfo> selectedLineShippingInfo)
        {
            var response = new DeliveryOptionsResponse();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                var customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);
                var cartId = this.ServiceUtility.GetCheckoutCartId();

                // Each returned entry pairs a cart line with its valid fulfilment options.
                Collection<LineDeliveryOption> lineDeliveryOptions = this.Controller.GetLineDeliveryOptionsForShipping(cartId, customerId, selectedLineShippingInfo);

                response.SetLineDeliveryOptions(lineDeliveryOptions);
            });

            return response;
        }

        /// <summary>
        /// Sets the selected delivery options to the current shopping cart.
        /// </summary>
        /// <param name="selectedDeliveryOption">Selected delivery option of order.</param>
        /// <param name="dataLevel">Data level.</param>
        /// <returns>Shopping cart response.</returns>
        public virtual ShoppingCartResponse SetOrderDeliveryOption(SelectedDeliveryOption selectedDeliveryOption, ShoppingCartDataLevel dataLevel)
        {
            var shoppingCartResponse = new ShoppingCartResponse();

            this.ExecuteAfterRequestValidation(shoppingCartResponse, () =>
            {
                var customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);
                var cartId = this.ServiceUtility.GetCheckoutCartId();

                // The validator and search engine are passed so the controller can build the
                // returned cart at the requested data level.
                shoppingCartResponse.ShoppingCart = this.Controller.SetOrderDeliveryOption(cartId, customerId, selectedDeliveryOption, this.ProductValidator, this.SearchEngine, dataLevel);
            });

            return shoppingCartResponse;
        }

        /// <summary>
        /// Sets the selected delivery options to the line of the current shopping cart.
        /// </summary>
        /// <param name="selectedLineDeliveryOptions">Selected delivery option of each line of the shopping cart.</param>
        /// <param name="dataLevel">Data level.</param>
        /// <returns>Shopping cart response.</returns>
        public virtual ShoppingCartResponse SetLineDeliveryOptions(IEnumerable<SelectedLineDeliveryOption> selectedLineDeliveryOptions, ShoppingCartDataLevel dataLevel)
        {
            var shoppingCartResponse = new ShoppingCartResponse();

            this.ExecuteAfterRequestValidation(shoppingCartResponse, () =>
            {
                var customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);
                var cartId = this.ServiceUtility.GetCheckoutCartId();

                shoppingCartResponse.ShoppingCart = this.Controller.SetLineDeliveryOptions(cartId, customerId, selectedLineDeliveryOptions, this.ProductValidator, this.SearchEngine, dataLevel);
            });

            return shoppingCartResponse;
        }

        /// <summary>
        /// Creates a sales order.
        /// </summary>
        /// <param name="tenderDataLine">Contains tenders data lines.</param>
        /// <param name="emailAddress">Email address.</param>
        /// <returns>Create sales order response.</returns>
        public virtual CreateSalesOrderResponse CreateOrder(IEnumerable<TenderDataLine> tenderDataLine, string emailAddress)
        {
            var response = new CreateSalesOrderResponse();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                // This sequence is order-dependent: the cart is read, the order is created, then
                // items are removed and the checkout cart ID is cleared.
                var checkoutCartId = this.ServiceUtility.GetCheckoutCartId();
                var customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);
                var userName = this.ServiceUtility.GetUserName();
                // The checkout cart is loaded before the order is created so its line IDs are
                // still available afterwards.
                var cart = this.Controller.GetShoppingCart(checkoutCartId, customerId, ShoppingCartDataLevel.Minimal, this.ProductValidator, this.SearchEngine);
                // This query is deferred, but it runs over the cart object already loaded, and the
                // ToList call below materialises it.
                var itemLineIds = cart.Items.Select(i => i.LineId);
                // If order creation throws, the clean-up steps below never run and the cart stays
                // intact.
                response.OrderNumber = this.Controller.CreateOrder(checkoutCartId, customerId, tenderDataLine, emailAddress, userName);
                string shoppingCartId;

                try
                {
                    // Items are removed from the shopping cart, not the checkout cart, using the
                    // checkout cart's line IDs. For example, if the checkout cart held lines A and
                    // B, those two line IDs are removed from the shopping cart.
                    shoppingCartId = this.ServiceUtility.GetShoppingCartId();
                    this.Controller.RemoveItems(shoppingCartId, customerId, itemLineIds.ToList(), ShoppingCartDataLevel.Minimal, this.ProductValidator, this.SearchEngine);
                }
                catch (Exception ex)
                {
                    // A failure here is recorded as an error on the response, but the order number
                    // is kept and the next clean-up step still runs.
                    NetTracer.Error(ex, "Failed to remove items from shopping cart after order creation.");
                    response.AddError("NeedToDetermineErrorCode", "Failed to remove items from shopping cart.", ex);
                }

                try
                {
                    // Clearing the stored checkout cart ID means the next checkout starts a new
                    // checkout cart.
                    this.ServiceUtility.ClearCheckoutCartIdInPersistenceStorage();
                }
                catch (Exception ex)
                {
                    // This failure is also recorded on the response alongside the order number,
                    // rather than thrown.
                    NetTracer.Error(ex, "Failed to delete cookies after the end of order creation.");
                    response.AddError("NeedToDetermineErrorCode", "Failed to delete cookies after the end of order creation.", ex);
                }
            });

            return response;
        }

        /// <summary>
        /// Gets the collection of valid payment card types.
        /// </summary>
        /// <returns>Get payment card types response that contains a list of valid card types.</returns>
        public virtual PaymentCardTypesResponse GetPaymentCardTypes()
        {
            var response = new PaymentCardTypesResponse();

            // Card types go through SetCardTypes rather than direct assignment.
            this.ExecuteAfterRequestValidation(response, () => response.SetCardTypes(this.Controller.GetPaymentCardTypes()));

            return response;
        }

        /// <summary>
        /// Gets the gift card information.
        /// </summary>
        /// <param name="giftCardId">Gift card Id.</param>
        /// <returns>GiftCardResponse, Gift card response that contains the loyalty information.</returns>
        public virtual GiftCardResponse GetGiftCardInformation(string giftCardId)
        {
            var response = new GiftCardResponse();

            // The gift card ID is forwarded as given, with no check for null or empty here.
            this.ExecuteAfterRequestValidation(response, () => response.GiftCardInformation = this.Controller.GetGiftCardInformation(giftCardId));

            return response;
        }

        /// <summary>
        /// Gets a Boolean value indicating whether the user has been signed in previously
        /// </summary>
        /// <returns>A Boolean value indicating whether the user has been signed in previously</returns>
        public virtual BooleanResponse IsAuthenticatedSession()
        {
            var response = new BooleanResponse();

            // The result is true only when the session type equals Authenticated; every other
            // session type gives false.
            this.ExecuteAfterRequestValidation(response, () => response.IsTrue = this.ServiceUtility.GetSessionType().Equals(SessionType.Authenticated));

            return response;
        }

        /// <summary>
        /// Gets the user e-mail not persisted
        /// </summary>
        /// <returns>The e-mail of the user</returns>
        public virtual StringResponse GetUserEmail()
        {
            var response = new StringResponse();

            // The e-mail comes from the service utility for the current user and is not written
            // back anywhere by this method.
            this.ExecuteAfterRequestValidation(response, () => response.Value = this.ServiceUtility.GetUserEmail());

            return response;
        }
    }
}
