namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Configuration;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Diagnostics;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// This class provides methods to communicate with the checkout cart controller.
    /// </summary>
    public class CheckoutController : ControllerBase
    {
        /// <summary>
        /// The default order number mask.
        /// </summary>
        private const string DefaultOrderNumberMask = @"#####@@@@@";

        /// <summary>
        /// Order number configuration property name.
        /// </summary>
        private const string OrderNumberMaskPropertyName = @"OrderNumberMask";
      
        /// <summary>
        /// The gift card currency code error.
        /// </summary>
        private const string GiftCardCurrencyDifferentFromChannelCurrencyError = @"GiftCardCurrencyDifferentFromChannelCurrency";

        /// <summary>
        /// The gift card balance error.
        /// </summary>
        private const string GiftCardBalanceChangedSincePostedError = @"GiftCardBalanceChangedSincePosted";

        /// <summary>
        /// Object for thread-safe locking.
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// The shopping cart controller.
        /// </summary>
        private ShoppingCartController shoppingCartControllerValue;

        /// <summary>
        /// The customer controller.
        /// </summary>
        private CustomerController customerControllerValue;

        /// <summary>
        /// Gets the shopping cart controller.
        /// </summary>
        protected virtual ShoppingCartController ShoppingCartController
        {
            get
            {
                // Double-checked lazy creation. The lock is static, so all instances share it,
                // while the cached controller is per instance.
                if (this.shoppingCartControllerValue == null)
                {
                    lock (syncRoot)
                    {
                        if (this.shoppingCartControllerValue == null)
                        {
                            this.shoppingCartControllerValue = new ShoppingCartController();
                            this.shoppingCartControllerValue.SetConfiguration(this.Configuration);
                        }
                    }
                }

                return this.shoppingCartControllerValue;
            }
        }

        /// <summary>
        /// Gets the customer controller.
        /// </summary>
        protected virtual CustomerController CustomerController
        {
            get
            {
                // Same double-checked pattern and shared static lock as ShoppingCartController.
                if (this.customerControllerValue == null)
                {
                    lock (syncRoot)
                    {
                        if (this.customerControllerValue == null)
                        {
                            this.customerControllerValue = new CustomerController();
                            this.customerControllerValue.SetConfiguration(this.Configuration);
                        }
                    }
                }

                return this.customerControllerValue;
            }
        }

        /// <summary>
        /// Gets delivery options from the specified delivery address.
        /// </summary>
        /// <param name="shoppingCartId">
        /// The ID of the shopping cart.
        /// </param>
        /// <param name="customerId">The customer identifier.</param>
        /// <param name="shipToaddress">
        /// The delivery address.
        /// </param>
        /// <returns>
        /// A collection of <c>DeliveryOption</c> model class.
        /// </returns>
        public virtual Collection<Models.DeliveryOption> GetOrderDeliveryOptionsForShipping(string shoppingCartId, string customerId, Models.Address shipToaddress)
        {
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException("shoppingCartId");
            }

            OrderManager orderManager = OrderManager.Create(CrtUtilities.GetCommerceRuntime());
            Collection<Models.DeliveryOption> deliveryOptions = new Collection<Models.DeliveryOption>();

            Microsoft.Dynamics.Commerce.Runtime.DataModel.Address addressForShipping = AddressMapper.ConvertToDataModel(shipToaddress);

            // The address is saved with an empty delivery mode and no recalculation before options
            // are requested, because the options are taken from the cart's stored address.
            orderManager.UpdateCartShippingAddress(shoppingCartId, customerId, addressForShipping, string.Empty, CalculationModes.None);

            IEnumerable<Microsoft.Dynamics.Commerce.Runtime.DataModel.DeliveryOption> orderDeliveryOptions =
                orderManager.GetOrderDeliveryOptions(shoppingCartId, customerId);

            return new ShoppingCartMapper(this.Configuration).ConvertToViewModel(orderDeliveryOptions);
        }

        /// <summary>
        /// Gets delivery options for shipping.
        /// </summary>
        /// <returns>Collection of delivery options.</returns>
        public virtual Collection<Models.DeliveryOption> GetDeliveryOptionsInfo()
        {
            OrderManager orderManager = OrderManager.Create(CrtUtilities.GetCommerceRuntime());

            IEnumerable<Microsoft.Dynamics.Commerce.Runtime.DataModel.DeliveryOption> deliveryOptions = orderManager.GetAllDeliveryOptions();

            return new ShoppingCartMapper(this.Configuration).ConvertToViewModel(deliveryOptions);
        }

        /// <summary>
        /// Gets delivery options from the specified delivery address for line item level.
        /// </summary>
        /// <param name="shoppingCartId">The ID of the shopping cart.</param>
        /// <param name="customerId">The customer identifier.</param>
        /// <param name="selectedLineShippingInfo">Selected line ids and shipping address.</param>
        /// <returns>
        /// A collection of <c>SalesLineDeliveryOption</c> model class.
        /// </returns>
        public virtual Collection<Models.LineDeliveryOption> GetLineDeliveryOptionsForShipping(string shoppingCartId, string customerId, IEnumerable<SelectedLineShippingInfo> selectedLineShippingInfo)
        {
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException("shoppingCartId");
            }

            if (selectedLineShippingInfo == null)
            {
                throw new ArgumentNullException("selectedLineShippingInfo");
            }

            OrderManager orderManager = OrderManager.Create(CrtUtilities.GetCommerceRuntime());

            Collection<Microsoft.Dynamics.Commerce.Runtime.DataModel.SalesLineDeliveryOption> orderDeliveryOptions = new Collection<SalesLineDeliveryOption>();

            // Options are requested one line at a time, each with its own address. The results are
            // concatenated in input order, and an empty input yields an empty collection.
            foreach (Models.SelectedLineShippingInfo selectedLineInfo in selectedLineShippingInfo)
            {
                Collection<string> lineIds = new Collection<string>() 
                {   
                    selectedLineInfo.LineId
                };

                Microsoft.Dynamics.Commerce.Runtime.DataModel.Address deliveryAddress = AddressMapper.ConvertToDataModel(selectedLineInfo.ShipToAddress);

                IEnumerable<Microsoft.Dynamics.Commerce.Runtime.DataModel.SalesLineDeliveryOption> deliveryOptions =
                orderManager.GetLineDeliveryOptions(shoppingCartId, customerId, lineIds, deliveryAddress);

                orderDeliveryOptions.AddRange(deliveryOptions);
            }

            return new ShoppingCartMapper(this.Configuration).ConvertToViewModel(orderDeliveryOptions);
        }

        /// <summary>
        /// Gets delivery preferences of a shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">The ID of the shopping cart.</param>
        public virtual Models.CartDeliveryPreferences GetDeliveryPreferences(string shoppingCartId)
        {
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException("shoppingCartId");
            }

            OrderManager orderManager = OrderManager.Create(CrtUtilities.GetCommerceRuntime());

            Microsoft.Dynamics.Commerce.Runtime.DataModel.CartDeliveryPreferences cartDeliveryPreferences = orderManager.GetDeliveryPreferences(shoppingCartId);

            return CheckoutMapper.ConvertToViewModel(cartDeliveryPreferences);
        }

        /// <summary>
        /// Sets the delivery option in the specified shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">The ID of the shopping cart.</param>
        /// <param name="customerId">The customer identifier.</param>
        /// <param name="selectedDeliveryOption">The delivery options image with the selected delivery option service.</param>
        /// <param name="productValidator">An object of product service that has the logic to validate product.</param>
        /// <param name="searchEngine">An object of search service to search products from external databases.</param>
        /// <param name="dataLevel">Define the data level of adding items.</param>
        /// <returns>
        /// The shopping cart.
        /// </returns>
        public virtual Models.ShoppingCart SetOrderDeliveryOption(string shoppingCartId, string customerId, SelectedDeliveryOption selectedDeliveryOption, IProductValidator productValidator, ISearchEngine searchEngine, Models.ShoppingCartDataLevel dataLevel)
        {
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException("shoppingCartId");
            }

            if (selectedDeliveryOption == null)
            {
                throw new ArgumentNullException("selectedDeliveryOption");
            }

            // Runs before any cart is loaded, so an invalid selection leaves the cart untouched.
            ValidateSelectedDeliveryOption(selectedDeliveryOption);

            OrderManager orderManager = OrderManager.Create(CrtUtilities.GetCommerceRuntime());

            Microsoft.Dynamics.Commerce.Runtime.DataModel.Address deliveryAddress = GetDeliveryAddress(selectedDeliveryOption);
            Cart responseCart;
            // Always empty here, so the shipping address updates below pass an empty channel
            // reference id.
            string channelReferenceId = string.Empty;

            switch (this.GetDeliveryPreferenceType(selectedDeliveryOption))
            {
                case DeliveryPreferenceType.PickupFromStore:
                    // The cart is recalculated and saved with the store address and delivery mode
                    // first. The store is then stamped on every line and sent in a second update,
                    // so all lines are picked up at the same store.
                    responseCart = orderManager.GetCart(shoppingCartId, customerId, CalculationModes.All);
                    if (responseCart == null)
                    {
                        throw new DataValidationException(DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
                    }

                    responseCart.ShippingAddress = deliveryAddress;
                    responseCart.DeliveryMode = selectedDeliveryOption.DeliveryModeId;
                    responseCart = orderManager.CreateOrUpdateCart(responseCart);

                    foreach (CartLine cartLine in responseCart.CartLines)
                    {
                        cartLine.StoreNumber = selectedDeliveryOption.StoreAddress.StoreId;
                    }

                    responseCart = orderManager.UpdateCartLines(responseCart.Id, responseCart.CartLines);
                    break;
                case DeliveryPreferenceType.ElectronicDelivery:
                    // Electronic delivery uses the custom address from GetDeliveryAddress, which
                    // may be null because validation checks only the e-mail for this type.
                    responseCart = orderManager.UpdateCartShippingAddress(
                        shoppingCartId,
                        customerId,
                        deliveryAddress,
                        selectedDeliveryOption.DeliveryModeId,
                        calculationModes: CalculationModes.All,
                        channelReferenceId: channelReferenceId,
                        electronicDeliveryEmailAddress: selectedDeliveryOption.ElectronicDeliveryEmail,
                        electronicDeliveryEmailContent: selectedDeliveryOption.ElectronicDeliveryEmailContent);
                    break;
                // Any preference other than store pickup or electronic delivery, ShipToAddress
                // included, goes through here with the custom address.
                default:
                    responseCart = orderManager.UpdateCartShippingAddress(shoppingCartId, customerId, deliveryAddress, selectedDeliveryOption.DeliveryModeId, calculationModes: CalculationModes.All, channelReferenceId: channelReferenceId);
                    break;
            }

            Models.ShoppingCart shoppingCart;
            if (dataLevel == Models.ShoppingCartDataLevel.All)
            {
                shoppingCart = this.ShoppingCartController.AddKitDetailsToShoppingCart(responseCart, productValidator, searchEngine);
            }
            else
            {
                var viewmodelMapper = new ShoppingCartMapper(this.Configuration);
                shoppingCart = viewmodelMapper.ConvertToViewModel(responseCart, dataLevel, productValidator, searchEngine);
            }
            return shoppingCart;
        }

        /// <summary>
        /// Validate the selected delivery option.
        /// </summary>
        /// <param name="selectedDeliveryOption">Selected delivery option details.</param>
        protected void ValidateSelectedDeliveryOption(SelectedDeliveryOption selectedDeliveryOption)
        {
            if (selectedDeliveryOption == null)
            {
                throw new ArgumentNullException("selectedDeliveryOption");
            }

            // Messages are appended, not thrown one by one, so a single DataValidationException
            // reports every failed rule.
            string validationMessage = string.Empty;

            if (string.IsNullOrWhiteSpace(selectedDeliveryOption.DeliveryModeId))
            {
                validationMessage += "The delivery mode cannot be empty for a valid delivery option.";
            }

            // GetDeliveryPreferenceType throws InvalidCastException for an unparseable preference
            // id. That happens before the aggregate exception, so earlier collected messages are
            // lost.
            DeliveryPreferenceType deliveryPreferenceType = this.GetDeliveryPreferenceType(selectedDeliveryOption);
            if (deliveryPreferenceType == DeliveryPreferenceType.PickupFromStore)
            {
                if (selectedDeliveryOption.StoreAddress == null)
                {
                    validationMessage += "The store address field cannot be null for a PickUpFromStore delivery option.";
                }
                else if (string.IsNullOrWhiteSpace(selectedDeliveryOption.StoreAddress.StoreId))
                {
                    validationMessage += "The store id field inside store address cannot be empty for a PickUpFromStore delivery option.";
                }
            }
            else if (deliveryPreferenceType == DeliveryPreferenceType.ElectronicDelivery)
            {
                if (string.IsNullOrWhiteSpace(selectedDeliveryOption.ElectronicDeliveryEmail))
                {
                    validationMessage += "The email address field cannot be empty for electronic delivery option.";
                }
            }
            else
            {
                if (selectedDeliveryOption.CustomAddress == null)
                {
                    validationMessage += "The custom address field cannot be null for a ShipToAddress delivery option.";
                }
            }

            if (!string.IsNullOrEmpty(validationMessage))
            {
                throw new DataValidationException(DataValidationErrors.AggregateValidationError, validationMessage);
            }
        }

        /// <summary>
        /// Sets the specified line delivery options in the specified sales line in the shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">The ID of the shopping cart.</param>
        /// <param name="customerId">Customer id.</param>
        /// <param name="lineDeliveryOptions">The collection of selected line delivery options.</param>
        /// <param name="productValidator">An object of product service that has the logic to validate product.</param>
        /// <param name="searchEngine">An object of search service to search products from external databases.</param>
        /// <param name="dataLevel">Data Level for cart loading.</param>
        /// <returns>The shopping cart.</returns>
        public virtual Models.ShoppingCart SetLineDeliveryOptions(string shoppingCartId, string customerId, IEnumerable<SelectedLineDeliveryOption> lineDeliveryOptions, IProductValidator productValidator, ISearchEngine searchEngine, Models.ShoppingCartDataLevel dataLevel)
        {
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException("shoppingCartId");
            }

            if (lineDeliveryOptions == null)
            {
                throw new ArgumentNullException("shippingOptions");
            }

            OrderManager orderManager = OrderManager.Create(CrtUtilities.GetCommerceRuntime());

            // The cart is read without recalculation; calculation happens once when the modified
            // lines are saved.
            Cart cart = orderManager.GetCart(shoppingCartId, customerId, CalculationModes.None);
            if (cart == null)
            {
                throw new DataValidationException(DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            this.UpdateCartLineShippingAddresses(lineDeliveryOptions, cart.CartLines);

            Cart updatedCart = orderManager.UpdateCartLines(shoppingCartId, customerId, cart.CartLines, CalculationModes.All);

            Models.ShoppingCart shoppingCart;
            if (dataLevel == Models.ShoppingCartDataLevel.All)
            {
                shoppingCart = this.ShoppingCartController.AddKitDetailsToShoppingCart(updatedCart, productValidator, searchEngine);
            }
            else
            {
                var viewmodelMapper = new ShoppingCartMapper(this.Configuration);
                shoppingCart = viewmodelMapper.ConvertToViewModel(updatedCart, dataLevel, productValidator, searchEngine);
            }

            return shoppingCart;
        }

        /// <summary>
        /// Creates an order.
        /// </summary>
        /// <param name="shoppingCartId">The ID of the shopping cart.</param>
        /// <param name="customerId">The customer identifier.</param>
        /// <param name="tenderDataLines">The tender data lines.</param>
        /// <param name="emailAddress">The for the order.</param>
        /// <param name="userName">The user id of the person that placed the order.</param>
        /// <returns>
        /// The customer order.
        /// </returns>
        public virtual string CreateOrder(string shoppingCartId, string customerId, IEnumerable<TenderDataLine> tenderDataLines, string emailAddress, string userName)
        {
            return this.CreateOrder(shoppingCartId, customerId, tenderDataLines, emailAddress, userName, true);
        }

        /// <summary>
        /// Creates an order.
        /// </summary>
        /// <param name="shoppingCartId">The ID of the shopping cart.</param>
        /// <param name="customerId">The customer identifier.</param>
        /// <param name="tenderDataLines">The tender data lines.</param>
        /// <param name="emailAddress">The for the order.</param>
        /// <param name="userName">The user id of the person that placed the order.</param>
        /// <param name="addAddressesToCustomer">
        /// A flag indicating whether the cart's shipping addresses should be added to the customer's addresses.
        /// </param>
        /// <returns>
        /// The customer order.
        /// </returns>
        public virtual string CreateOrder(string shoppingCartId, string customerId, IEnumerable<TenderDataLine> tenderDataLines, string emailAddress, string userName, bool addAddressesToCustomer)
        {
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException("shoppingCartId");
            }

            if (string.IsNullOrWhiteSpace(emailAddress))
            {
                throw new ArgumentNullException("emailAddress");
            }

            if (tenderDataLines == null)
            {
                throw new ArgumentNullException("tenderDataLines");
            }

            OrderManager orderManager = OrderManager.Create(CrtUtilities.GetCommerceRuntime());
            Cart cart = orderManager.GetCart(shoppingCartId, customerId, CalculationModes.None);

            // Runs before the null check on the cart below, so a missing cart is passed to
            // UpdateCustomerAddresses first. Any exception there is only traced as a warning and
            // the order still proceeds.
            if (addAddressesToCustomer)
            {
                try
                {
                    this.CustomerController.UpdateCustomerAddresses(cart, customerId);
                }
                catch (Exception ex)
                {
                    NetTracer.Warning(ex, "Failed to add shipping addresses to customer address collection.");
                }
            }

            if (cart == null)
            {
                throw new DataValidationException(DataValidationErrors.CartNotFound, @"Shopping cart {0} for customer {1} was not found.", shoppingCartId, customerId);
            }

            // The order number is generated only once per cart and saved before tenders are
            // validated. If a retry follows a failed checkout, it keeps the same number instead of
            // drawing a new one.
            if (string.IsNullOrWhiteSpace(cart.OrderNumber))
            {
                cart.OrderNumber = TokenHelper.GenerateOrderNumber(this.GetOrderNumberMask(), userName);
                orderManager.CreateOrUpdateCart(cart, CalculationModes.None);
            }
            
            // Uses the cart total as read with CalculationModes.None, so no recalculation happens
            // between loading the cart and matching the tenders to it.
            var cartTenderLines = this.GetCartTenderLines(tenderDataLines, cart.TotalAmount, cart.Id);

            var customerOrder = orderManager.CreateOrderFromCart(shoppingCartId, customerId, cartTenderLines, emailAddress);
            // The caller receives the channel reference id, not the order object.
            return customerOrder.ChannelReferenceId;
        }

        /// <summary>
        /// Gets the card type information.
        /// </summary>
        /// <returns>A collection of payment card types.</returns>
        public virtual Collection<Models.PaymentCardType> GetPaymentCardTypes()
        {
            OrderManager orderManager = OrderManager.Create(CrtUtilities.GetCommerceRuntime());
            return new ShoppingCartMapper(this.Configuration).ConvertToViewModel(orderManager.GetSupportedCardTypes());
        }

        /// <summary>
        /// Gets the shopping cart for the specified shopping cart identifier and customer identifier.
        /// </summary>
        /// <param name="shoppingCartId">The ID of the shopping cart.</param>
        /// <param name="customerId">The customer identifier.</param>
        /// <param name="dataLevel">Data Level for cart loading.</param>
        /// <param name="productValidator">An object of product service that has the logic to validate product.</param>
        /// <param name="searchEngine">An object of search service to search products from external databases.</param>
        /// <returns>The shopping cart.</returns>
        public virtual Models.ShoppingCart GetShoppingCart(string shoppingCartId, string customerId, Models.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            return this.ShoppingCartController.GetShoppingCart(shoppingCartId, customerId, dataLevel, productValidator, searchEngine);
        }

        /// <summary>
        /// Remove the specified cart lines and add to the given shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">The ID of the shopping cart.</param>
        /// <param name="customerId">The customer identifier.</param>
        /// <param name="lineIds">The line identifiers.</param>
        /// <param name="dataLevel">Data Level for cart loading.</param>
        /// <param name="productValidator">An object of product service that has the logic to validate product.</param>
        /// <param name="searchEngine">An object of search service to search products from external databases.</param>
        /// <returns>
        /// Updated shopping cart with removed cart lines.
        /// </returns>
        public virtual Models.ShoppingCart RemoveItems(string shoppingCartId, string customerId, IEnumerable<string> lineIds, Models.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            return this.ShoppingCartController.RemoveItems(shoppingCartId, customerId, lineIds, dataLevel, productValidator, searchEngine);
        }

        /// <summary>
        /// Updates the shipping address and delivery details of the cart lines from the selected line delivery options.
        /// </summary>
        /// <param name="selectedLineDeliveryOptions">The collection of selected line delivery options.</param>
        /// <param name="lines">The collection of sales lines in cart.</param>
        protected virtual void UpdateCartLineShippingAddresses(IEnumerable<SelectedLineDeliveryOption> selectedLineDeliveryOptions, IEnumerable<CartLine> lines)
        {
            if (selectedLineDeliveryOptions == null)
            {
                throw new ArgumentNullException("shippingOptions");
            }

            foreach (SelectedLineDeliveryOption lineDeliveryOption in selectedLineDeliveryOptions)
            {
                // Each option is validated separately, so the first invalid one throws and no line
                // is sent to the cart.
                this.ValidateSelectedDeliveryOption(lineDeliveryOption);

                Microsoft.Dynamics.Commerce.Runtime.DataModel.Address deliveryAddress = this.GetDeliveryAddress(lineDeliveryOption);
                // Single throws unless exactly one cart line has this id, so an unknown or
                // duplicated line id aborts the whole update before anything is saved.
                CartLine cartLine = lines.Where(l => l.LineId == lineDeliveryOption.LineId).Single();

                cartLine.LineData.ShippingAddress = deliveryAddress;
                cartLine.LineData.DeliveryMode = lineDeliveryOption.DeliveryModeId;

                DeliveryPreferenceType deliveryPreferenceType = this.GetDeliveryPreferenceType(lineDeliveryOption);

                if (deliveryPreferenceType == DeliveryPreferenceType.PickupFromStore)
                {
                    cartLine.LineData.StoreNumber = lineDeliveryOption.StoreAddress.StoreId;
                }

                if (deliveryPreferenceType == DeliveryPreferenceType.ElectronicDelivery)
                {
                    cartLine.LineData.ElectronicDeliveryEmail = lineDeliveryOption.ElectronicDeliveryEmail;
                    cartLine.LineData.ElectronicDeliveryEmailContent = lineDeliveryOption.ElectronicDeliveryEmailContent;
                }
            }
        }

        /// <summary>
        /// Gets the delivery address for the specified selected delivery option.
        /// </summary>
        /// <param name="selectedDeliveryOption">Selected delivery option details..</param>
        /// <returns>
        /// The delivery address.
        /// </returns>
        protected virtual Microsoft.Dynamics.Commerce.Runtime.DataModel.Address GetDeliveryAddress(SelectedDeliveryOption selectedDeliveryOption)
        {
            if (selectedDeliveryOption == null)
            {
                throw new ArgumentNullException("deliveryOptions");
            }

            Microsoft.Dynamics.Commerce.Runtime.DataModel.Address deliveryAddress = null;
            // Returns null for any parsed type not listed here.
            switch (this.GetDeliveryPreferenceType(selectedDeliveryOption))
            {
                case DeliveryPreferenceType.PickupFromStore:
                    deliveryAddress = AddressMapper.ConvertToDataModel(selectedDeliveryOption.StoreAddress);
                    break;
                case DeliveryPreferenceType.ShipToAddress:
                case DeliveryPreferenceType.ElectronicDelivery:
                    deliveryAddress = AddressMapper.ConvertToDataModel(selectedDeliveryOption.CustomAddress);
                    break;
            }

            return deliveryAddress;
        }

        /// <summary>
        /// Gets the delivery preference type of the specified selected delivery option.
        /// </summary>
        /// <param name="selectedDeliveryOptions">Selected delivery option details.</param>
        /// <returns>
        /// The delivery preference.
        /// </returns>
        protected virtual DeliveryPreferenceType GetDeliveryPreferenceType(SelectedDeliveryOption selectedDeliveryOptions)
        {
            if (selectedDeliveryOptions == null)
            {
                throw new ArgumentNullException("selectedDeliveryOptions");
            }

            DeliveryPreferenceType parsedDeliveryPreferenceType;
            // Enum.TryParse is case sensitive here and also accepts numeric strings, including
            // numbers that match no defined member. A null or empty id fails and throws.
            if (!Enum.TryParse<DeliveryPreferenceType>(selectedDeliveryOptions.DeliveryPreferenceId, out parsedDeliveryPreferenceType))
            {
                string exceptionMessage = string.Format("Selected delivery option has an invalid value for delivery preference id: {0}.", selectedDeliveryOptions.DeliveryPreferenceId);
                throw new InvalidCastException(exceptionMessage);
            }

            return parsedDeliveryPreferenceType;
        }

        /// <summary>
        /// Gets the order number mask for this instance of e-commerce application.
        /// </summary>
        /// <returns>Order number mask.</returns>
        protected virtual string GetOrderNumberMask()
        {
            // Defaults to static method supporting environment configuration file by default.
            string orderNumberMask = ConfigurationManager.AppSettings[CheckoutController.OrderNumberMaskPropertyName];

            // Falls back to the default mask when the app setting is missing, empty or whitespace.
            if (string.IsNullOrWhiteSpace(orderNumberMask))
            {
                orderNumberMask = CheckoutController.DefaultOrderNumberMask;
            }

            return orderNumberMask;
        }

        /// <summary>
        /// Gets the information about the gift card.
        /// </summary>
        /// <param name="giftCardNumber">The gift card number.</param>
        /// <returns>A gift card information.</returns>
        public virtual GiftCardInformation GetGiftCardInformation(string giftCardNumber)
        {
            // The result is created up front so that, on a service failure, a non-null object is
            // still returned with IsInfoAvailable set to false. Other exception types propagate.
            GiftCardInformation giftCard = new GiftCardInformation();
            
            try
            {
                var orderManager = OrderManager.Create(CrtUtilities.GetCommerceRuntime());
                var giftCardDm = orderManager.GetGiftCard(giftCardNumber);
             
                giftCard = CheckoutMapper.ConvertToViewModel(giftCardDm);
                giftCard.IsInfoAvailable = true;
            }
            catch (HeadquarterTransactionServiceException)
            {
                giftCard.IsInfoAvailable = false;
            }

            return giftCard;
        }

        /// <summary>
        /// Gets the collection of cart tender lines.
        /// </summary>
        /// <param name="tenderDataLines">The checkout cart tender data lines.</param>
        /// <param name="cartTotalAmount">The cart total amount.</param>
        /// <param name="checkoutCartId">The checkout cart id.</param>
        /// <returns>The collection of cart tender lines.</returns>
        protected virtual ICollection<CartTenderLine> GetCartTenderLines(IEnumerable<TenderDataLine> tenderDataLines, decimal cartTotalAmount, string checkoutCartId)
        {
            var channelManager = ChannelManager.Create(CrtUtilities.GetCommerceRuntime());
            var channelConfiguration = channelManager.GetChannelConfiguration();
            var channelCurrencyCode = channelConfiguration.Currency;

            List<CartTenderLine> cartTenderLines = new ShoppingCartMapper(this.Configuration).ConvertToDataModel(tenderDataLines);

            // Must run before the sign and total checks below, because it overwrites the credit
            // card line amount with whatever is still due. The amount the client sent for that
            // line is ignored.
            this.UpdateValidateCreditCardTenderLines(cartTotalAmount, checkoutCartId, cartTenderLines);
            // Runs after the credit card update, but the gift card line itself is never changed
            // there, so the balance check sees the amount the client sent.
            this.ValidateGiftCardTenderLines(checkoutCartId, channelCurrencyCode, cartTenderLines);

            // Runs after the credit card line has been set to the remaining due, so a card line
            // whose remainder came out zero or negative is rejected here. The check covers every
            // line, so an overpaid gift card or other tender also fails.
            var invalidTenderLines = cartTenderLines.Where(tl => tl.Amount <= 0);

            if (invalidTenderLines.Any())
            {
                throw new DataValidationException(DataValidationErrors.IncorrectPaymentAmountSign, @"Tender lines have amount 0 or negative. CheckoutCartId:{0}", checkoutCartId);
            }

            // The sum of all lines must equal the cart total exactly. Example: a cart of 100.00
            // with a 30.00 gift card and one card line gives 30.00 + 70.00 = 100.00 and passes.
            var tenderLinesTotal = cartTenderLines.Sum(a => a.Amount);
            if (tenderLinesTotal != cartTotalAmount)
            {
                throw new DataValidationException(DataValidationErrors.AmountDueMustBePaidBeforeCheckout, @"Tender lines total do not match cart total. TenderLineTotal:{0}, CartTotal:{1}, CheckoutCartId:{2}", tenderLinesTotal, cartTotalAmount, checkoutCartId);
            }

            return cartTenderLines;
        }

        /// <summary>
        /// Updates and validates the tender lines of the type credit card.
        /// </summary>
        /// <param name="cartTotalAmount">The cart total amount.</param>
        /// <param name="checkoutCartId">The checkout cart id.</param>
        /// <param name="cartTenderLines">The collection of cart tender lines.</param>
        protected virtual void UpdateValidateCreditCardTenderLines(decimal cartTotalAmount, string checkoutCartId, IEnumerable<CartTenderLine> cartTenderLines)
        {
            var nonTokenizedCcTenderLines = cartTenderLines.Where(tl => tl.PaymentCard != null);
            var tokenizedCcTenderLines = cartTenderLines.Where(tl => tl.TokenizedPaymentCard != null);

            int countNonTokenizedCcTenderLines = nonTokenizedCcTenderLines.Count();
            int countTokenizedCcTenderLines = tokenizedCcTenderLines.Count();

            // At most one card line is allowed in total, whether tokenized or not. A single line
            // carrying both a PaymentCard and a TokenizedPaymentCard counts twice and is also
            // rejected.
            if (countNonTokenizedCcTenderLines + countTokenizedCcTenderLines > 1
                || countNonTokenizedCcTenderLines > 1
                || countTokenizedCcTenderLines > 1)
            {
                throw new DataValidationException(
                    DataValidationErrors.MultipleCreditCardPaymentNotSupported,
                    @"Tender lines have more than one credit card. CheckoutCartId:{0}", checkoutCartId);
            }

            // Lines with no card of either kind, such as gift cards, are summed. The card line
            // then takes the rest of the cart total.
            var paymentAmountExceptCc = cartTenderLines
                .Where(tl => tl.PaymentCard == null && tl.TokenizedPaymentCard == null)
                .Sum(a => a.Amount);

            // Example: total 100.00 and a gift card line of 30.00 give 70.00 due on the card. If
            // the other lines exceed the total, this is negative, and that card line is later
            // rejected by the sign check in GetCartTenderLines.
            var amountDueForCcPayment = cartTotalAmount - paymentAmountExceptCc;

            if (countNonTokenizedCcTenderLines == 1)
            {
                nonTokenizedCcTenderLines.Single().Amount = amountDueForCcPayment;
            }
            else if (countTokenizedCcTenderLines == 1)
            {
                tokenizedCcTenderLines.Single().Amount = amountDueForCcPayment;
            }
            else if (amountDueForCcPayment != 0)
            {
                var message = string.Format("There is a non-zero amount [{0}] that must be paid by credit card. However, no credit card payment lines were found.", amountDueForCcPayment);
                throw new InvalidOperationException(message);
            }
        }

        /// <summary>
        /// Validates the tender lines of the type gift card.
        /// </summary>
        /// <param name="checkoutCartId">The checkout cart id.</param>
        /// <param name="channelCurrencyCode">The channel currency code.</param>
        /// <param name="cartTenderLines">The collection of cart tender lines.</param>
        protected virtual void ValidateGiftCardTenderLines(string checkoutCartId, string channelCurrencyCode, IEnumerable<CartTenderLine> cartTenderLines)
        {
            var giftCardTenderLines = cartTenderLines.Where(tl => !string.IsNullOrWhiteSpace(tl.GiftCardId));
            // SingleOrDefault throws InvalidOperationException when more than one line carries a
            // gift card id, so only one gift card per order is accepted.
            var giftCardTenderLine = giftCardTenderLines.SingleOrDefault();

            if (giftCardTenderLine != null)
            {
                // GetGiftCardInformation swallows HeadquarterTransactionServiceException and
                // returns an object with IsInfoAvailable false. That flag is not checked, so an
                // unreachable service shows up as a currency mismatch or balance failure below.
                var giftCard = this.GetGiftCardInformation(giftCardTenderLine.GiftCardId);

                string error;
                // Plain ordinal string comparison: codes differing only in case or surrounding
                // spaces count as a mismatch.
                if (giftCard.CurrencyCode != channelCurrencyCode)
                {
                    error = string.Format(
                        @"The gift card currency '{0}' does not match the channel currency '{1}'. CheckoutCartId:{2}",
                        giftCard.CurrencyCode,
                        channelCurrencyCode,
                        checkoutCartId);

                    throw new DataValidationException(CheckoutController.GiftCardCurrencyDifferentFromChannelCurrencyError, error);
                }

                // Only a balance below the requested amount fails; a balance equal to the amount
                // passes.
                if (giftCard.Balance < giftCardTenderLine.Amount)
                {
                    error = string.Format(
                        @"The gift card balance available has changed since the user selected the payment option. UserSelected:'{0}' ActualAmount:{1}. CheckoutCartId:{2}",
                        giftCardTenderLine.Amount,
                        giftCard.Balance,
                        checkoutCartId);

                    throw new DataValidationException(CheckoutController.GiftCardBalanceChangedSincePostedError, error);
                }
            }
        }
    }
}
