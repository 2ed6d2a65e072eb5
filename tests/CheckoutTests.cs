/*
 * Drives checkout through a Shop: copying the shopping cart into a checkout cart, listing and
 * choosing delivery options, reading payment card types and gift cards, and placing orders. Most
 * tests start from the same cart, two of product 1001 and one of 2002 worth 46.00, so expected
 * totals are that sum plus any delivery charge. Calls are chained on one Shop because each works
 * on the cart ids its session holds, and refused calls are checked to leave the cart, the stored
 * ids and gift card balances as they were.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests
{
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
    using Xunit;
    using static Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests.Shop;
    using DataCartType = Microsoft.Dynamics.Commerce.Runtime.DataModel.CartType;

    public class CheckoutTests
    {
        /// <summary>A checkout cart of 2 x 1001 and 1 x 2002 (46.00).</summary>
        private static ShoppingCart StartCheckout(Shop shop)
        {
            shop.AddMugsAndShirt();
            var response = shop.Cart.CommenceCheckout(All);
            // Asserting no errors on CommenceCheckout here makes a setup failure show at its cause
            // instead of in a later assertion.
            Assert.Empty(response.Errors);
            return response.ShoppingCart;
        }

        /// <summary>
        /// Reads a card's current balance; tests take it before and after an order to see whether
        /// the card was charged.
        /// </summary>
        private static decimal Balance(Shop shop, string giftCardId) => shop.Checkout.GetGiftCardInformation(giftCardId).GiftCardInformation.Balance;

        [Fact]
        public void CommenceCheckout_CopiesTheShoppingCart_StoresItsId_AndDeletesThePreviousOne()
        {
            var shop = new Shop();
            // A promotion code and a loyalty card are set on the shopping cart before checkout, so
            // the test can see both carried over.
            ShoppingCart cart = shop.AddMugsAndShirt().ShoppingCart;
            var code = shop.Cart.AddOrRemovePromotionCode(false, "SAVE10", true, All);
            var card = shop.Loyalty.UpdateLoyaltyCardId(false, "LC-0001", All);

            // Checkout is started twice: the second call must make a fresh cart and drop the
            // first.
            var first = shop.Cart.CommenceCheckout(All);
            var second = shop.Cart.CommenceCheckout(All);

            Assert.Empty(code.Errors.Concat(card.Errors).Concat(first.Errors).Concat(second.Errors));
            ShoppingCart checkout = second.ShoppingCart;
            // The new checkout id differs from both the shopping cart and the first checkout, so
            // each call copies anew rather than reusing a cart.
            Assert.DoesNotContain(checkout.CartId, new[] { cart.CartId, first.ShoppingCart.CartId });
            Assert.Equal(checkout.CartId, shop.Session.GetCheckoutCartIdFromPersistenceStorage(SessionType.Anonymous));
            Assert.Equal(DataCartType.Checkout, checkout.CartType);
            Assert.Equal(cart.Items.Select(i => i.ProductId + "x" + i.Quantity), checkout.Items.Select(i => i.ProductId + "x" + i.Quantity));
            Assert.Equal(new[] { "SAVE10" }, checkout.DiscountCodes);
            Assert.Equal("LC-0001", checkout.LoyaltyCardId);
            // 41.40 equals the 46.00 of the items less ten percent, showing the promotion code
            // reaches the checkout total.
            Assert.Equal(41.40m, checkout.TotalAmount);

            // Pointing the session back at the first checkout id proves that cart was deleted:
            // reading it reports CartNotFound.
            shop.Session.SetCartIdInPersistenceStorage(SessionType.Anonymous, CartType.Checkout, first.ShoppingCart.CartId);
            Assert.Equal(DataValidationErrors.CartNotFound, Assert.Single(shop.Cart.GetShoppingCart(true, All).Errors).ErrorCode);

            // A cart id that no longer exists is refused as not found by the calls that change the cart.
            var pickup = shop.Checkout.SetOrderDeliveryOption(new SelectedDeliveryOption { DeliveryModeId = "PICKUP", DeliveryPreferenceId = "PickupFromStore", StoreAddress = new StoreAddress { StoreId = "S0001" } }, All);
            var lines = shop.Checkout.SetLineDeliveryOptions(new[] { new SelectedLineDeliveryOption { LineId = checkout.Items[0].LineId, DeliveryModeId = "STD", DeliveryPreferenceId = "ShipToAddress", CustomAddress = UsAddress } }, All);
            // With the shopping cart id also set to the deleted cart, starting checkout again has
            // no cart to copy.
            shop.Session.SetCartIdInPersistenceStorage(SessionType.Anonymous, CartType.Shopping, first.ShoppingCart.CartId);
            var restarted = shop.Cart.CommenceCheckout(All);
            Assert.All(new[] { pickup, lines, restarted }, r => Assert.Equal(DataValidationErrors.CartNotFound, Assert.Single(r.Errors).ErrorCode));
        }

        [Fact]
        public void DeliveryOptions_AllModes_ThoseForTheAddress_PerLine_AndPreferences()
        {
            var shop = new Shop();
            // A mug line and a 30.00 gift card line give two lines whose delivery choices differ
            // below.
            shop.Cart.AddItems(false, new[] { new Listing { ListingId = 1001, Quantity = 1 }, new Listing { ListingId = 1005, Quantity = 1, GiftCardAmount = 30m } }, All);
            ShoppingCart checkout = shop.Cart.CommenceCheckout(All).ShoppingCart;
            string mugLine = checkout.Items.Single(i => i.ProductId == 1001).LineId, giftLine = checkout.Items.Single(i => i.ProductId == 1005).LineId;
            Address canada = UsAddress;
            canada.Country = "CA";

            var all = shop.Checkout.GetDeliveryOptionsInfo();
            var forUs = shop.Checkout.GetOrderDeliveryOptionsForShipping(UsAddress);
            // The mug line is asked about with a US address and the gift line with a Canadian one.
            var perLine = shop.Checkout.GetLineDeliveryOptionsForShipping(new[] { new SelectedLineShippingInfo { LineId = mugLine, ShipToAddress = UsAddress }, new SelectedLineShippingInfo { LineId = giftLine, ShipToAddress = canada } });
            var preferences = shop.Checkout.GetDeliveryPreferences();

            Assert.Empty(all.Errors.Concat(forUs.Errors).Concat(perLine.Errors).Concat(preferences.Errors));
            Assert.Equal(new[] { "STD", "EXP", "PICKUP", "EMAIL" }, all.DeliveryOptions.Select(o => o.Id));
            Assert.Equal(new[] { "STD Standard shipping", "EXP Express shipping" }, forUs.DeliveryOptions.Select(o => o.Id + " " + o.Description));
            // For the US address the mug line gets both shipping modes, while the gift line going
            // to CA gets only STD.
            Assert.Equal(new[] { mugLine + ":STD,EXP", giftLine + ":STD" }, perLine.LineDeliveryOptions.Select(l => l.LineId + ":" + string.Join(",", l.DeliveryOptions.Select(o => o.Id))));
            var cartPreferences = preferences.CartDeliveryPreferences;
            // The header list is empty while the two lines' preference lists share no type.
            Assert.Empty(cartPreferences.HeaderDeliveryPreferenceTypes);
            Assert.Equal(new[] { DeliveryPreferenceType.ShipToAddress, DeliveryPreferenceType.PickupFromStore }, cartPreferences.LineDeliveryPreferences.Single(l => l.LineId == mugLine).DeliveryPreferenceTypes);
            Assert.Equal(new[] { DeliveryPreferenceType.ElectronicDelivery }, cartPreferences.LineDeliveryPreferences.Single(l => l.LineId == giftLine).DeliveryPreferenceTypes);
        }

        [Fact]
        public void SetOrderDeliveryOption_ShipPickupOrEmail_SetsModeAddressOrStore_AndRecomputesTheCharge()
        {
            var shop = new Shop();
            StartCheckout(shop);
            var store = new StoreAddress { StoreId = "S0001", Name = "Seattle Downtown", Street = "1500 4th Ave", City = "Seattle", State = "WA", ZipCode = "98101", Country = "US" };

            // Three selections in a row on one checkout cart; each response shows the cart after
            // that call alone.
            var ship = shop.Checkout.SetOrderDeliveryOption(ShipTo("STD"), All);
            var pickup = shop.Checkout.SetOrderDeliveryOption(new SelectedDeliveryOption { DeliveryModeId = "PICKUP", DeliveryPreferenceId = "PickupFromStore", StoreAddress = store }, All);
            var email = shop.Checkout.SetOrderDeliveryOption(new SelectedDeliveryOption { DeliveryModeId = "EMAIL", DeliveryPreferenceId = "ElectronicDelivery", ElectronicDeliveryEmail = "gift@example.com" }, All);

            Assert.Empty(ship.Errors.Concat(pickup.Errors).Concat(email.Errors));
            // Standard shipping adds a 5.00 charge, 46.00 + 5.00 = 51.00, with the address taken
            // from the selection.
            Assert.Equal(("STD", "1 Main Street", "$5.00", 51.00m), (ship.ShoppingCart.DeliveryModeId, ship.ShoppingCart.ShippingAddress.Street, ship.ShoppingCart.ChargeAmountWithCurrency, ship.ShoppingCart.TotalAmount));
            // Pickup puts the store's street in the shipping address and drops the charge, so the
            // total falls back to 46.00.
            Assert.Equal(("PICKUP", "1500 4th Ave", 46.00m), (pickup.ShoppingCart.DeliveryModeId, pickup.ShoppingCart.ShippingAddress.Street, pickup.ShoppingCart.TotalAmount));
            Assert.Equal("EMAIL", email.ShoppingCart.DeliveryModeId);
            // The e-mail choice is copied onto every line of the cart.
            Assert.All(email.ShoppingCart.Items, i => Assert.Equal("gift@example.com", i.ElectronicDeliveryEmail));
        }

        [Fact]
        public void SetLineDeliveryOptions_SetsEachLinesMode_AndChargesEveryModeInUse()
        {
            var shop = new Shop();
            ShoppingCart checkout = StartCheckout(shop);
            // Product 1001 ships standard and 2002 express, both to the same US address.
            var options = checkout.Items.Select(i => new SelectedLineDeliveryOption { LineId = i.LineId, DeliveryModeId = i.ProductId == 1001 ? "STD" : "EXP", DeliveryPreferenceId = "ShipToAddress", CustomAddress = UsAddress });

            var response = shop.Checkout.SetLineDeliveryOptions(options.ToList(), All);

            Assert.Empty(response.Errors);
            Assert.Equal(new[] { "1001:STD", "2002:EXP" }, response.ShoppingCart.Items.OrderBy(i => i.ProductId).Select(i => i.ProductId + ":" + i.DeliveryModeId));
            Assert.All(response.ShoppingCart.Items, i => Assert.Equal("1 Main Street", i.ShippingAddress.Street));
            // The two modes in use give a 20.00 charge, and 46.00 + 20.00 = 66.00.
            Assert.Equal("$20.00", response.ShoppingCart.ChargeAmountWithCurrency);
            Assert.Equal(66.00m, response.ShoppingCart.TotalAmount);
        }

        [Theory]
        [InlineData("", "ShipToAddress", "delivery mode cannot be empty")]
        [InlineData("PICKUP", "PickupFromStore", "store address")]
        [InlineData("EMAIL", "ElectronicDelivery", "email address")]
        public void SetOrderDeliveryOption_InvalidSelection_IsRefused(string mode, string preference, string message)
        {
            var shop = new Shop();
            StartCheckout(shop);

            // Each case leaves out what its mode needs, a mode id, a store for pickup or an e-mail
            // for electronic delivery, while the US address is given in every case.
            var response = shop.Checkout.SetOrderDeliveryOption(new SelectedDeliveryOption { DeliveryModeId = mode, DeliveryPreferenceId = preference, CustomAddress = UsAddress }, All);

            ResponseError error = Assert.Single(response.Errors);
            // The problems come back as one aggregate error whose message names the missing piece.
            Assert.Equal(DataValidationErrors.AggregateValidationError, error.ErrorCode);
            Assert.Contains(message, error.ErrorMessage);
            // A refused selection leaves the cart with no delivery mode.
            Assert.Null(shop.Cart.GetShoppingCart(true, All).ShoppingCart.DeliveryModeId);
        }

        [Fact]
        public void PaymentCardTypes_AndGiftCardInformation()
        {
            var checkout = new Shop().Checkout;

            var cardTypes = checkout.GetPaymentCardTypes();
            // GC-3000 holds 10.00 in USD; the invalid tender cases below rely on that balance.
            var gift = checkout.GetGiftCardInformation("GC-3000");
            var unknown = checkout.GetGiftCardInformation("GC-9999");

            Assert.Empty(cardTypes.Errors.Concat(gift.Errors).Concat(unknown.Errors));
            Assert.Equal(new[] { "Visa", "MasterCard", "Amex" }, cardTypes.CardTypes.Select(c => c.Id));
            Assert.True(gift.GiftCardInformation.IsInfoAvailable);
            Assert.Equal("GC-3000", gift.GiftCardInformation.GiftCardId);
            Assert.Equal(10.00m, gift.GiftCardInformation.Balance);
            Assert.Equal("USD", gift.GiftCardInformation.CurrencyCode);
            // An unknown card gives no error, only a response whose information is marked
            // unavailable.
            Assert.False(unknown.GiftCardInformation.IsInfoAvailable);
        }

        [Fact]
        public void CreateOrder_PaidByGiftCardAndCard_PlacesTheOrderAndCleansUp()
        {
            var shop = new Shop();
            // Signed in, so the order is placed for a customer and the checkout id is kept under
            // the authenticated session.
            shop.SignInNewCustomer();
            StartCheckout(shop);
            shop.Checkout.SetOrderDeliveryOption(ShipTo("STD"), All);
            decimal before = Balance(shop, "GC-1000");

            // 20.00 from the gift card and 31.00 by card cover exactly the 51.00 total, the 46.00
            // of items plus 5.00 standard shipping.
            var order = shop.Checkout.CreateOrder(new[] { new TenderDataLine { GiftCardId = "GC-1000", Amount = 20m }, new TenderDataLine { PaymentCard = Card, Amount = 31m } }, shop.Session.GetUserEmail());

            Assert.Empty(order.Errors);
            Assert.Matches("^ORD-[0-9]{4}-[A-Za-z]{2}$", order.OrderNumber);
            Assert.Equal(before - 20m, Balance(shop, "GC-1000"));
            // Placing the order empties the shopping cart, clears the stored checkout id and saves
            // the shipping address to the customer's addresses.
            Assert.Empty(shop.Cart.GetShoppingCart(false, All).ShoppingCart.Items);
            Assert.Null(shop.Session.GetCheckoutCartIdFromPersistenceStorage(SessionType.Authenticated));
            Assert.Contains(shop.Customer.GetAddresses().Addresses, a => a.Street == "1 Main Street" && a.City == "Seattle");
            // Exactly one order is listed for the customer, under the order number that was
            // returned.
            SalesOrder placed = Assert.Single(shop.Order.GetSalesOrdersByCustomer(true).SalesOrders);
            Assert.Equal(order.OrderNumber, placed.ConfirmationId);
            Assert.Equal("$51.00", placed.TotalAmountWithCurrency);
            Assert.Equal(2, placed.Items.Count);
        }

        [Theory]
        [InlineData("two cards", DataValidationErrors.MultipleCreditCardPaymentNotSupported)]
        [InlineData("GC-2000", "GiftCardCurrencyDifferentFromChannelCurrency")]
        [InlineData("over balance", "GiftCardBalanceChangedSincePosted")]
        [InlineData("negative", DataValidationErrors.IncorrectPaymentAmountSign)]
        [InlineData("over total", DataValidationErrors.IncorrectPaymentAmountSign)]
        [InlineData("short of total", "GeneralError")]
        public void CreateOrder_InvalidTenderLines_AreRefused_AndNothingIsPlaced(string tender, string errorCode)
        {
            var shop = new Shop();
            // No delivery mode is set, so the total to cover is the plain 46.00.
            ShoppingCart checkout = StartCheckout(shop);
            TenderDataLine card = new TenderDataLine { PaymentCard = Card, Amount = 46m };
            // Each case breaks one rule: two cards; a gift card in another currency; 20.00 from
            // GC-3000 whose balance is 10.00; a negative amount; 50.00 from GC-1000 against a
            // 46.00 total; or only 5.00 offered for 46.00.
            TenderDataLine[] lines =
                tender == "two cards" ? new[] { card, new TenderDataLine { PaymentCard = Card, Amount = 1m } }
                : tender == "GC-2000" ? new[] { new TenderDataLine { GiftCardId = "GC-2000", Amount = 10m }, card }
                : tender == "over balance" ? new[] { new TenderDataLine { GiftCardId = "GC-3000", Amount = 20m }, card }
                : tender == "negative" ? new[] { new TenderDataLine { GiftCardId = "GC-3000", Amount = -5m }, card }
                : tender == "over total" ? new[] { new TenderDataLine { GiftCardId = "GC-1000", Amount = 50m }, card }
                : new[] { new TenderDataLine { GiftCardId = "GC-3000", Amount = 5m } };
            decimal[] before = { Balance(shop, "GC-1000"), Balance(shop, "GC-3000") };

            var order = shop.Checkout.CreateOrder(lines, "shopper@example.com");

            // Each case fails with exactly one error, carrying its own code.
            Assert.Equal(errorCode, Assert.Single(order.Errors).ErrorCode);
            Assert.Null(order.OrderNumber);
            // A refused order keeps the checkout cart id, both cart lines and both gift card
            // balances unchanged.
            Assert.Equal(checkout.CartId, shop.Session.GetCheckoutCartIdFromPersistenceStorage(SessionType.Anonymous));
            Assert.Equal(2, shop.Cart.GetShoppingCart(false, All).ShoppingCart.Items.Count);
            Assert.Equal(before, new[] { Balance(shop, "GC-1000"), Balance(shop, "GC-3000") });
        }
    }
}
