/*
 * Reads order history through the order service. It covers the committed orders of seeded customer
 * C-1001, read as a list, by sales id and by confirmation id, and a pending order that a new
 * customer places through checkout and finds by the checkout cart's id. The boolean passed to each
 * call decides whether order lines are filled in.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests
{
    using System;
    using System.Linq;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Xunit;
    using static Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests.Shop;

    public class OrderTests
    {
        [Fact]
        public void OrderHistory_OfSignedInCustomer_BySalesIdConfirmationIdAndTransactionId()
        {
            Shop jane = Shop.SignInAsJane();
            // Only entries with a sales id are compared, newest first. Passing true asks for
            // lines, which the item counts need.
            var orders = jane.Order.GetSalesOrdersByCustomer(true).SalesOrders.Where(o => o.SalesId != null).ToList();
            Assert.Equal(new[] { "SO-0002|WEB-0002|T-0002|Created|$66.30|2", "SO-0001|WEB-0001|T-0001|Invoiced|$53.50|2" }, orders.Select(o => string.Join("|", o.SalesId, o.ConfirmationId, o.Id, o.Status, o.TotalAmountWithCurrency, o.Items.Count)));
            Assert.All(jane.Order.GetSalesOrdersByCustomer(false).SalesOrders, o => Assert.Empty(o.Items));

            SalesOrder first = jane.Order.GetCommittedSalesOrder("SO-0001", true).SalesOrder;
            // The subtotal 48.50 is 2 x 12.00 + 24.50. With the 5.00 charge it gives the 53.50
            // total seen in the list.
            Assert.Equal(("WEB-0001", "$48.50", "$5.00", "STD"), (first.ConfirmationId, first.SubtotalWithCurrency, first.ChargeAmountWithCurrency, first.DeliveryModeId));
            Assert.Equal(new[] { "1001x2", "1003x1" }, first.Items.Select(i => i.ProductId + "x" + i.Quantity));
            SalesOrder second = jane.Order.GetCommittedSalesOrderByConfirmationId("WEB-0002", false).SalesOrder;
            Assert.Equal(("SO-0002", "$5.70", "SAVE10"), (second.SalesId, second.DiscountAmountWithCurrency, second.DiscountCodes.Single()));
            // Placed at 02:00 Seattle time (stored with its -07:00 offset), shown in the channel's time zone.
            Assert.Equal(new DateTime(2025, 6, 20, 2, 0, 0).ToString(), second.OrderPlacedDate);

            // A pending order, found by its transaction id (the checkout cart's id).
            var shop = new Shop();
            shop.SignInNewCustomer();
            shop.Cart.AddItems(false, new[] { new Listing { ListingId = 1001, Quantity = 2 } }, All);
            shop.Cart.CommenceCheckout(All);
            // The id is read before the order is placed, and the pending order's Id turns out to
            // be this same value.
            string transactionId = shop.Session.GetCheckoutCartId();
            ShoppingCart cart = shop.Checkout.SetOrderDeliveryOption(ShipTo("STD"), All).ShoppingCart;
            var placed = shop.Checkout.CreateOrder(new[] { new TenderDataLine { Amount = cart.TotalAmount, PaymentCard = Card } }, "test@example.com");
            Assert.Empty(placed.Errors);

            SalesOrder pending = shop.Order.GetPendingSalesOrder(transactionId, true).SalesOrder;
            // 2 x 12.00 = 24.00, plus the 5.00 STD charge, gives $29.00. The confirmation id
            // equals the order number that CreateOrder returned.
            Assert.Equal((placed.OrderNumber, "$29.00", 2), (pending.ConfirmationId, pending.TotalAmountWithCurrency, pending.Items.Single().Quantity));
            Assert.Equal(transactionId, shop.Order.GetSalesOrdersByCustomer(false).SalesOrders.Single().Id);
            // The pending order belongs only to the new customer and does not appear in the seeded
            // customer's history.
            Assert.Null(jane.Order.GetSalesOrdersByCustomer(false).SalesOrders.SingleOrDefault(o => o.Id == transactionId));
        }
    }
}
