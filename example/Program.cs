/*
 * Runs a console walk-through of a storefront purchase against one shared StorefrontSession. The
 * flow browses categories and products, fills a cart while anonymous, signs in and creates a
 * customer, then commences checkout. It then picks delivery, pays with a card for the cart total,
 * and lists the customer's orders. Each response goes through Check, which prints its errors. A
 * failed step does not stop the run: later steps carry on with null or zero fallbacks.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Example
{
    using System;
    using System.Linq;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;

    /// <summary>Runs one short shopping flow through the services and prints what comes back.</summary>
    public static class Program
    {
        /// <summary>Browses, adds to an anonymous cart, signs in, checks out, pays and lists the orders.</summary>
        public static void Main()
        {
            // This one session instance is handed to every service built here, so every call in
            // the flow is made through the same session object.
            var session = new StorefrontSession();
            var cartService = new ShoppingCartService(session);
            var checkoutService = new CheckoutService(session);
            const string Email = "alex.kim@example.com";

            Console.WriteLine("Categories: " + string.Join(", ", DemoController.GetChannelNavigationalHierarchy().Select(c => c.Name)));
            var products = DemoController.GetProducts(session.GetCulture());
            foreach (var product in products)
            {
                Console.WriteLine("  {0} {1}: {2}", product.RecordId, product.ProductNumber, product.ProductName);
            }

            // Two of the Classic Mug and one Blue/M Logo T-Shirt (a variant), from stubs/ChannelData.json.
            var listings = new[] { new Listing { ListingId = 1001, Quantity = 2 }, new Listing { ListingId = 2002, Quantity = 1 } };
            // Items are added before sign-in, with isCheckoutSession false, so this step exercises
            // the anonymous cart.
            PrintCart("Anonymous cart", cartService.AddItems(false, listings, ShoppingCartDataLevel.All));

            // The sign-in must come before CreateCustomer, which requires a signed-in user.
            session.SignIn("f|%|" + Email, "Alex Kim", Email);
            CustomerResponse customer = new CustomerService(session).CreateCustomer(new Customer { FirstName = "Alex", LastName = "Kim", Email = Email });
            if (Check("Create customer", customer))
            {
                Console.WriteLine("Customer {0} for user {1}", customer.Customer.AccountNumber, session.GetUserIdentifier());
            }

            // The cart is printed only if CommenceCheckout reports no errors; the flow continues
            // either way.
            PrintCart("Checkout cart", cartService.CommenceCheckout(ShoppingCartDataLevel.All));

            var address = new Address { Name = "Alex Kim", Street = "1 Main Street", City = "Seattle", State = "WA", ZipCode = "98101" };
            DeliveryOptionsResponse options = checkoutService.GetOrderDeliveryOptionsForShipping(address);
            if (Check("Delivery options", options))
            {
                Console.WriteLine("Delivery options: " + string.Join(", ", options.DeliveryOptions.Select(o => o.Id + " (" + o.Description + ")")));
            }

            // If the options call failed or returned no options, the null-conditional chain sets
            // DeliveryModeId to null instead of throwing.
            var delivery = new SelectedDeliveryOption { DeliveryModeId = options.DeliveryOptions?.FirstOrDefault()?.Id, DeliveryPreferenceId = DeliveryPreferenceType.ShipToAddress.ToString(), CustomAddress = address };
            ShoppingCartResponse cart = checkoutService.SetOrderDeliveryOption(delivery, ShoppingCartDataLevel.All);
            PrintCart("With delivery", cart);

            PaymentCardTypesResponse cardTypes = checkoutService.GetPaymentCardTypes();
            // The card type falls back to null the same way when card types are unavailable. The
            // expiry year is the current UTC year plus two.
            var card = new Payment { CardNumber = "4111111111111111", CardType = cardTypes.CardTypes?.FirstOrDefault()?.Id, CCID = "123", ExpirationMonth = 12, ExpirationYear = DateTime.UtcNow.Year + 2, NameOnCard = "Alex Kim", PaymentAddress = address };
            // A single tender line pays the total of the cart returned after setting delivery. If
            // that cart is null, the amount sent is 0.
            CreateSalesOrderResponse order = checkoutService.CreateOrder(new[] { new TenderDataLine { Amount = cart.ShoppingCart?.TotalAmount ?? 0, PaymentCard = card } }, Email);
            if (Check("Order", order))
            {
                Console.WriteLine("Order confirmation id: " + order.OrderNumber);
            }

            // Passing true asks for sales lines, which the item count printed below reads.
            SalesOrderCollectionResponse orders = new OrderService(session).GetSalesOrdersByCustomer(true);
            if (Check("Orders", orders))
            {
                // This loop runs only when Check passes, because SalesOrders is null when the call
                // failed.
                foreach (SalesOrder salesOrder in orders.SalesOrders)
                {
                    Console.WriteLine("  {0} {1} {2}: {3} item(s), total {4}", salesOrder.ConfirmationId, salesOrder.OrderPlacedDate, salesOrder.Status, salesOrder.Items.Count, salesOrder.TotalAmountWithCurrency);
                }
            }
        }

        /// <summary>
        /// Prints the cart totals and one row per line, but only when the response has no errors,
        /// since ShoppingCart is null on failure.
        /// </summary>
        private static void PrintCart(string title, ShoppingCartResponse response)
        {
            if (Check(title, response))
            {
                ShoppingCart cart = response.ShoppingCart;
                Console.WriteLine("{0} {1}: subtotal {2}, charges {3}, tax {4}, total {5}", title, cart.CartId, cart.SubtotalWithCurrency, cart.ChargeAmountWithCurrency, cart.TaxAmountWithCurrency, cart.TotalAmountWithCurrency);
                foreach (TransactionItem item in cart.Items)
                {
                    Console.WriteLine("  line {0}: product {1} x {2} at {3} = {4}", item.LineId, item.ProductId, item.Quantity, item.PriceWithCurrency, item.NetAmountWithCurrency);
                }
            }
        }

        /// <summary>
        /// Every error is printed before the result is returned, so failures still show up where
        /// the caller ignores the Boolean.
        /// </summary>
        private static bool Check(string title, ServiceResponse response)
        {
            foreach (ResponseError error in response.Errors)
            {
                Console.WriteLine("{0} error {1}: {2}", title, error.ErrorCode, error.ErrorMessage);
            }

            return !response.HasErrors;
        }
    }
}
