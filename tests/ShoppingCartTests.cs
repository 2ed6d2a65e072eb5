/*
 * Drives the shopping cart service through one storefront session at a time. It checks how a cart
 * is created, held under the session's anonymous or authenticated slot, merged on sign-in,
 * expired, discounted by promotion codes and affiliation tiers, and filled with a kit, and how bad
 * input is refused. Totals are checked against the seeded listing prices: 1001 at 12.00, 1002 at
 * 18.00, 1003 at 24.50 and 2002 at 22.00. One test dates a cart back by reaching into the
 * runtime's cart store. Another uses a session subclass that reports an unknown cart type.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Example;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
    using Xunit;
    using static Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests.Shop;
    using Cart = Microsoft.Dynamics.Commerce.Runtime.DataModel.Cart;

    public class ShoppingCartTests
    {
        /// <summary>
        /// Orders lines by product id, so comparisons don't depend on the order the cart returns
        /// them in. Each entry reads like "1001 x2 $12.00 = $24.00".
        /// </summary>
        private static IEnumerable<string> Lines(ShoppingCart cart) =>
            cart.Items.OrderBy(i => i.ProductId).Select(i => i.ProductId + " x" + i.Quantity + " " + i.PriceWithCurrency + " = " + i.NetAmountWithCurrency);

        [Fact]
        public void AnonymousCart_IsCreatedOnFirstAdd_KeptBySession_AndComputedFromPrices()
        {
            var shop = new Shop();

            // The first add creates the cart, since this new session had none before.
            ShoppingCart cart = shop.AddMugsAndShirt().ShoppingCart;
            Assert.Equal(cart.CartId, shop.Session.GetShoppingCartIdFromPersistenceStorage(SessionType.Anonymous));
            Assert.Equal(new[] { "1001 x2 $12.00 = $24.00", "2002 x1 $22.00 = $22.00" }, Lines(cart));
            Assert.Equal(46.00m, cart.TotalAmount);
            Assert.Equal("$46.00", cart.SubtotalWithCurrency);

            var added = shop.Cart.AddItems(false, One(1003), All);
            // Line ids taken from the first response still address the same lines after the later
            // add.
            var updated = shop.Cart.UpdateItems(false, new[] { new TransactionItem { LineId = cart.Items.Single(i => i.ProductId == 1001).LineId, Quantity = 3 } }, All);
            var removed = shop.Cart.RemoveItems(false, new[] { cart.Items.Single(i => i.ProductId == 2002).LineId }, All);
            var read = shop.Cart.GetShoppingCart(false, All);

            Assert.Empty(added.Errors.Concat(updated.Errors).Concat(removed.Errors).Concat(read.Errors));
            Assert.Equal(cart.CartId, added.ShoppingCart.CartId);
            // 46.00 + 24.50 = 70.50. Raising the 1001 line from 2 to 3 adds 12.00, giving 82.50.
            // Removing 2002 takes off 22.00, giving 60.50.
            Assert.Equal(70.50m, added.ShoppingCart.TotalAmount);
            Assert.Equal(82.50m, updated.ShoppingCart.TotalAmount);
            Assert.Equal(60.50m, removed.ShoppingCart.TotalAmount);
            Assert.Equal(cart.CartId, read.ShoppingCart.CartId);
            Assert.Equal(new[] { "1001 x3 $12.00 = $36.00", "1003 x1 $24.50 = $24.50" }, Lines(read.ShoppingCart));
            Assert.Equal(60.50m, read.ShoppingCart.TotalAmount);
        }

        [Fact]
        public void SignIn_ClaimsTheAnonymousCart_AsTheCustomersActiveCart()
        {
            var shop = new Shop();
            string anonymousCartId = shop.Cart.AddItems(false, One(1001), All).ShoppingCart.CartId;

            shop.SignInNewCustomer();
            var response = shop.Cart.GetShoppingCart(false, All);
            var added = shop.Cart.AddItems(false, One(1003), All);

            Assert.Empty(response.Errors.Concat(added.Errors));
            Assert.Equal(anonymousCartId, response.ShoppingCart.CartId);
            // On sign-in the cart id moves from the anonymous slot to the authenticated one and
            // the cart keeps its id: 12.00 + 24.50 = 36.50.
            Assert.Null(shop.Session.GetShoppingCartIdFromPersistenceStorage(SessionType.Anonymous));
            Assert.Equal(anonymousCartId, shop.Session.GetShoppingCartIdFromPersistenceStorage(SessionType.Authenticated));
            Assert.Equal(anonymousCartId, added.ShoppingCart.CartId);
            Assert.Equal(new[] { "1001 x1 $12.00 = $12.00", "1003 x1 $24.50 = $24.50" }, Lines(added.ShoppingCart));
            Assert.Equal(36.50m, added.ShoppingCart.TotalAmount);
        }

        [Fact]
        public void SignIn_MovesAnonymousItemsIntoTheCustomersExistingCart()
        {
            var shop = new Shop();
            shop.SignInNewCustomer();
            // The user id and email are kept so that signing in again reaches this customer and
            // its cart.
            string userId = shop.Session.GetUserIdentifier(), email = shop.Session.GetUserEmail();
            string customerCartId = shop.Cart.AddItems(false, One(1002), All).ShoppingCart.CartId;
            shop.Session.SignOut();
            // After sign-out, adds go to a new anonymous cart rather than to the customer's cart.
            string anonymousCartId = shop.Cart.AddItems(false, new[] { new Listing { ListingId = 1001, Quantity = 2 } }, All).ShoppingCart.CartId;

            shop.Session.SignIn(userId, "Test Shopper", email);
            var response = shop.Cart.GetShoppingCart(false, All);

            Assert.Empty(response.Errors);
            Assert.NotEqual(anonymousCartId, customerCartId);
            // The customer's existing cart wins. Its 1002 at 18.00 plus the moved 2 x 1001 = 24.00
            // gives 42.00, and the anonymous slot is cleared.
            Assert.Equal(customerCartId, response.ShoppingCart.CartId);
            Assert.Equal(new[] { "1001 x2 $12.00 = $24.00", "1002 x1 $18.00 = $18.00" }, Lines(response.ShoppingCart));
            Assert.Equal(42.00m, response.ShoppingCart.TotalAmount);
            Assert.Null(shop.Session.GetShoppingCartIdFromPersistenceStorage(SessionType.Anonymous));
        }

        [Theory]
        [InlineData(30, false)]
        [InlineData(31, true)]
        public void CustomerCart_UnchangedLongerThanExpiryTerm_IsNotReturned(int daysOld, bool expired)
        {
            var shop = new Shop();
            shop.SignInNewCustomer();
            string cartId = shop.AddMugsAndShirt().ShoppingCart.CartId;
            // The extra hour takes the cart past the whole-day mark. A cart aged 30 days and an
            // hour is still returned; one aged 31 days and an hour is not.
            AgeStoredCart(cartId, TimeSpan.FromDays(daysOld) + TimeSpan.FromHours(1));

            var read = shop.Cart.GetShoppingCart(false, All);
            var added = shop.Cart.AddItems(false, One(1003), All);

            Assert.Empty(read.Errors.Concat(added.Errors));
            // An expired cart is not an error: the read returns no cart. The next add then starts
            // a new cart holding only 1003 at 24.50; without expiry the total is 46.00 + 24.50 =
            // 70.50.
            Assert.Equal(expired ? null : cartId, read.ShoppingCart?.CartId);
            Assert.Equal(expired, added.ShoppingCart.CartId != cartId);
            Assert.Equal(expired ? 24.50m : 70.50m, added.ShoppingCart.TotalAmount);
        }

        [Fact]
        public void PromotionCode_IsAppliedAndListed_AndRemovingItUndoesIt()
        {
            var shop = new Shop();
            shop.AddMugsAndShirt();

            // The same call adds the code when the flag is true and removes it when the flag is
            // false.
            var added = shop.Cart.AddOrRemovePromotionCode(false, "SAVE10", true, All);
            var promotions = shop.Cart.GetPromotions(false, All);
            var removed = shop.Cart.AddOrRemovePromotionCode(false, "SAVE10", false, All);

            Assert.Empty(added.Errors.Concat(promotions.Errors).Concat(removed.Errors));
            Assert.Equal(new[] { "SAVE10" }, added.ShoppingCart.DiscountCodes);
            // 10% of 46.00 is 4.60, split by line as 2.40 on the 24.00 line and 2.20 on the 22.00
            // line, and 46.00 - 4.60 = 41.40.
            Assert.Equal(4.60m, added.ShoppingCart.DiscountAmount);
            Assert.Equal(41.40m, added.ShoppingCart.TotalAmount);
            Assert.Equal(new[] { 2.40m, 2.20m }, added.ShoppingCart.Items.OrderBy(i => i.ProductId).Select(i => i.DiscountAmount));
            Assert.All(added.ShoppingCart.Items, i => Assert.Equal("Save 10%", i.OfferNames));
            Assert.Equal(new[] { "Save 10% (SAVE10)" }, promotions.ShoppingCart.PromotionLines);
            Assert.Empty(removed.ShoppingCart.DiscountCodes);
            Assert.Equal(0m, removed.ShoppingCart.DiscountAmount);
            // Removing the code clears both the code list and the discount, so the total returns
            // to 46.00.
            Assert.Equal(46.00m, removed.ShoppingCart.TotalAmount);
        }

        [Fact]
        public void UnknownPromotionCode_IsRefused_AndTheCartKeepsItsTotal()
        {
            var shop = new Shop();
            shop.AddMugsAndShirt();

            var response = shop.Cart.AddOrRemovePromotionCode(false, "NOSUCHCODE", true, All);

            // The refusal comes back as one error in the response, not as an exception, and no
            // discount is applied.
            Assert.Equal(DataValidationErrors.ObjectNotFound, Assert.Single(response.Errors).ErrorCode);
            var cart = shop.Cart.GetShoppingCart(false, All).ShoppingCart;
            Assert.Empty(cart.DiscountCodes);
            Assert.Equal(46.00m, cart.TotalAmount);
        }

        [Fact]
        public void Kit_VariantOfChosenComponents_ComponentVariants_AndKitLineInCart()
        {
            var shop = new Shop();
            var kitLines = new[] { new KitLine { LineId = 1, ProductId = 1001 }, new KitLine { LineId = 2, ProductId = 1003 }, new KitLine { LineId = 3, ProductId = 2001 } };

            // The configuration request names three component lines. The cart line added next from
            // listing 2101 carries those same three components.
            var configuration = shop.Cart.GetKitConfigurationInformation(1007, 1, kitLines);
            var variants = shop.Cart.GetKitComponentVariants(1006, 1006, 1007, 3, 1);
            var added = shop.Cart.AddItems(false, One(2101), All);

            Assert.Empty(configuration.Errors.Concat(variants.Errors).Concat(added.Errors));
            var kit = configuration.KitConfigurationInformation;
            Assert.Equal(2101, kit.ProductIdentifier);
            Assert.Equal("KIT-001", kit.CustomerItemNumber);
            Assert.Equal(50.00m, kit.BasePrice);
            Assert.Equal("$50.00", kit.BasePriceWithCurrency);
            Assert.Equal(4m, kit.AvailabilityCount);
            // Variant values are sorted before the comparison, since their order is not part of
            // the check.
            Assert.Equal(new[] { "2001", "2002" }, variants.KitComponentVariants.Select(v => v.Value).OrderBy(v => v));
            TransactionItem line = Assert.Single(added.ShoppingCart.Items);
            Assert.Equal(TransactionItemType.Kit, line.ItemType);
            Assert.Equal("$50.00", line.PriceWithCurrency);
            Assert.Equal(new[] { "1:1001", "2:1003", "3:2001" }, line.KitComponents.Select(c => c.LineId + ":" + c.ProductId).OrderBy(c => c));
        }

        [Fact]
        public void AffiliationTiersSetOnTheCart_AreReadBack_AndDiscountTheCart()
        {
            var shop = new Shop();
            shop.AddMugsAndShirt();

            // Tiers are kept in the order given, not sorted, and that order shows both in the
            // read-back and in each line's offer name.
            shop.Cart.SetCartAffiliationLoyaltyTiers(new long[] { 502, 501 });
            var response = shop.Cart.GetCartAffiliationLoyaltyTiers();

            Assert.Empty(response.Errors);
            Assert.Equal(new long[] { 502, 501 }, response.AffiliationLoyaltyTiers);
            ShoppingCart cart = shop.Cart.GetShoppingCart(false, All).ShoppingCart;
            // Tiers 502 and 501 together take 20% off 46.00: 9.20 off, 36.80 left.
            Assert.Equal((9.20m, 36.80m), (cart.DiscountAmount, cart.TotalAmount));
            Assert.All(cart.Items, i => Assert.Equal("Affiliation 502, 501", i.OfferNames));

            // Without a cart there are no tiers to read, and none can be set.
            var noCart = new Shop().Cart;
            Assert.Empty(noCart.GetCartAffiliationLoyaltyTiers().AffiliationLoyaltyTiers);
            // Setting tiers without a cart throws a DataValidationException carrying CartNotFound.
            // The other calls here report their errors in the response instead.
            Assert.Equal(DataValidationErrors.CartNotFound, Assert.Throws<DataValidationException>(() => noCart.SetCartAffiliationLoyaltyTiers(new long[] { 501 })).ErrorResourceId);
        }

        [Fact]
        public void NonPositiveQuantity_IsRefusedOnAddAndUpdate()
        {
            var shop = new Shop();
            ShoppingCart cart = shop.AddMugsAndShirt().ShoppingCart;

            var added = shop.Cart.AddItems(false, new[] { new Listing { ListingId = 1003, Quantity = 0 } }, All);
            // A quantity of 0 on add and -1 on update are each refused with InvalidQuantity, and
            // the cart keeps its lines.
            var updated = shop.Cart.UpdateItems(false, new[] { new TransactionItem { LineId = cart.Items[0].LineId, Quantity = -1 } }, All);

            Assert.Equal(DataValidationErrors.InvalidQuantity, Assert.Single(added.Errors).ErrorCode);
            Assert.Equal(DataValidationErrors.InvalidQuantity, Assert.Single(updated.Errors).ErrorCode);
            Assert.Equal(Lines(cart), Lines(shop.Cart.GetShoppingCart(false, All).ShoppingCart));
        }

        [Fact]
        public void UnknownLineId_IsRefusedOnUpdateAndRemove()
        {
            var shop = new Shop();
            ShoppingCart cart = shop.AddMugsAndShirt().ShoppingCart;

            // An unknown line on update yields the general error code, while remove reports
            // ObjectNotFound.
            var updated = shop.Cart.UpdateItems(false, new[] { new TransactionItem { LineId = "no-such-line", Quantity = 1 } }, All);
            // Removing a valid line together with an unknown one fails as a whole: ObjectNotFound
            // is reported, and the valid line stays as well.
            var removed = shop.Cart.RemoveItems(false, new[] { cart.Items[0].LineId, "no-such-line" }, All);

            Assert.Equal(ServiceExecution.GeneralErrorCode, Assert.Single(updated.Errors).ErrorCode);
            Assert.Equal(DataValidationErrors.ObjectNotFound, Assert.Single(removed.Errors).ErrorCode);
            Assert.Equal(Lines(cart), Lines(shop.Cart.GetShoppingCart(false, All).ShoppingCart));

            // Pointing the anonymous slot at a cart id that does not exist makes the next update
            // fail with CartNotFound.
            shop.Session.SetCartIdInPersistenceStorage(SessionType.Anonymous, CartType.Shopping, "no-such-cart");
            updated = shop.Cart.UpdateItems(false, new[] { new TransactionItem { LineId = cart.Items[0].LineId, Quantity = 1 } }, All);
            Assert.Equal(DataValidationErrors.CartNotFound, Assert.Single(updated.Errors).ErrorCode);
        }

        [Theory]
        [InlineData("get")]
        [InlineData("add")]
        [InlineData("remove")]
        public void UnknownCartType_IsRefused(string call)
        {
            var session = new UnknownCartTypeSession();
            var service = new ShoppingCartService(session);

            // Each of the three calls must return exactly one error that mentions the type value
            // 99, and no cart.
            ShoppingCartResponse response = call == "get" ? service.GetShoppingCart(false, All)
                : call == "add" ? service.AddItems(false, One(1001), All)
                : service.RemoveItems(false, new[] { "line" }, All);

            Assert.Contains("99", Assert.Single(response.Errors).ErrorMessage);
            Assert.Null(response.ShoppingCart);
        }

        /// <summary>Dates a stored cart back; the stand-in offers no public way, so its cart store is reached by reflection.</summary>
        private static void AgeStoredCart(string cartId, TimeSpan age)
        {
            // Reads the non-public instance property Carts from the runtime returned by
            // CrtUtilities.GetCommerceRuntime and casts it to a dictionary keyed by cart id.
            var carts = (IDictionary<string, Cart>)typeof(CommerceRuntime).GetProperty("Carts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(CrtUtilities.GetCommerceRuntime());
            // Setting ModifiedDateTime to now minus age makes the cart look unchanged for that
            // long. A cart id that is not in the dictionary throws KeyNotFoundException here.
            carts[cartId].ModifiedDateTime = DateTimeOffset.UtcNow - age;
        }

        /// <summary>A storefront session whose cart type is one the SDK does not know.</summary>
        private sealed class UnknownCartTypeSession : StorefrontSession
        {
            /// <summary>
            /// Returns (CartType)99 whatever the checkout flag is, so every cart lookup meets a
            /// type the service refuses.
            /// </summary>
            public override CartType GetCurrentCartType(bool isCheckoutSession) => (CartType)99;
        }
    }
}
