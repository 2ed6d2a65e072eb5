/*
 * Checks the loyalty service inside one storefront session: issuing a card and putting it on the
 * cart, refusing an unknown card id, and reading a seeded card's groups, tiers, point balances and
 * transactions. Each test builds its own Shop, so the cart and the signed-in customer belong to
 * that session alone. The third test reads the seeded card LC-0001 through a new user mapped to
 * customer C-1001.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests
{
    using System;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Xunit;
    using static Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests.Shop;

    public class LoyaltyTests
    {
        [Fact]
        public void LoyaltyCardOnCart_NewCardIssuedToCustomer_ExistingCardSet()
        {
            var shop = new Shop();
            string account = shop.SignInNewCustomer();
            Assert.Empty(shop.Cart.AddItems(false, One(1001), All).Errors);

            // Generating a card needs a signed-in customer and a cart. The test requires the new
            // number to have the LC-dddd shape and to differ from the seeded LC-0001.
            ShoppingCart cart = shop.Loyalty.GenerateLoyaltyCardId(false, All).ShoppingCart;
            Assert.Matches(@"^LC-\d{4}$", cart.LoyaltyCardId);
            Assert.NotEqual("LC-0001", cart.LoyaltyCardId);
            LoyaltyCard card = shop.Loyalty.GetLoyaltyCards().LoyaltyCards.Single();
            Assert.Equal((cart.LoyaltyCardId, account), (card.CardNumber, card.CustomerAccount));
            Assert.Equal("Silver", shop.Loyalty.GetLoyaltyCardStatus(card.CardNumber).LoyaltyCard.LoyaltyGroups.Single().LoyaltyCardTiers.Single().TierId);
            // A fresh read of the cart confirms that the card id was stored, not only echoed back
            // in the generate response.
            Assert.Equal(cart.LoyaltyCardId, shop.Cart.GetShoppingCart(false, All).ShoppingCart.LoyaltyCardId);

            // Switching to LC-0001 is accepted even though that card was not issued to this
            // customer. The total stays $12.00, one 1001 at 12.00, so attaching a card changes no
            // price here.
            cart = shop.Loyalty.UpdateLoyaltyCardId(false, "LC-0001", All).ShoppingCart;
            Assert.Equal("LC-0001", cart.LoyaltyCardId);
            Assert.Equal("$12.00", cart.TotalAmountWithCurrency);
        }

        [Fact]
        public void UpdateLoyaltyCardId_UnknownCard_IsRefusedAndCartKeepsNone()
        {
            var shop = new Shop();
            shop.Cart.AddItems(false, One(1001), All);
            var response = shop.Loyalty.UpdateLoyaltyCardId(false, "LC-9999", All);
            Assert.Equal(DataValidationErrors.ObjectNotFound, response.Errors.Single().ErrorCode);
            // Null and empty both count as no card, so the test does not fix which of the two an
            // untouched cart returns.
            Assert.True(string.IsNullOrEmpty(shop.Cart.GetShoppingCart(false, All).ShoppingCart.LoyaltyCardId));
        }

        [Fact]
        public void LoyaltyStatus_CardsWithGroupsTiersAndPointBalances_Transactions()
        {
            Shop shop = Shop.SignInAsJane();
            Assert.Contains("LC-0001", shop.Loyalty.GetLoyaltyCards().LoyaltyCards.Select(c => c.CardNumber));

            LoyaltyCard card = shop.Loyalty.GetLoyaltyCardStatus("LC-0001").LoyaltyCard;
            LoyaltyGroup group = card.LoyaltyGroups.Single();
            Assert.Equal("Coffee Club", group.Name);
            Assert.Equal(new[] { "Silver:1", "Gold:2" }, group.LoyaltyTiers.Select(t => t.TierId + ":" + t.TierLevel));
            Assert.Equal(311, group.LoyaltyCardTiers.Single().LoyaltyTierRecordId);
            LoyaltyRewardPoint points = card.RewardPoints.Single();
            // Active points are issued points less used and expired ones: 230 - 50 - 20 = 160.
            Assert.Equal(("CCPoints", "USD", 230m, 50m, 20m, 160m), (points.RewardPointId, points.RewardPointCurrency, points.IssuedPoints, points.UsedPoints, points.ExpiredPoints, points.ActivePoints));

            LoyaltyCard all = shop.Loyalty.GetAllLoyaltyCardsStatus().LoyaltyCards.Single(c => c.CardNumber == "LC-0001");
            Assert.Equal(160m, all.RewardPoints.Single().ActivePoints);

            // A count of 2 returns the two newest entries, newest first. A count of -1 returns all
            // four in the same order.
            var latest = shop.Loyalty.GetLoyaltyCardTransactions("LC-0001", "CCPoints", 2).LoyaltyCardTransactions;
            Assert.Equal(new[] { "LT-0004:Expire:-20", "LT-0003:Redeem:-50" }, latest.Select(t => t.TransactionId + ":" + t.EntryTypeFriendly + ":" + t.RewardPointAmountQuantity.ToString("0")));
            var transactions = shop.Loyalty.GetLoyaltyCardTransactions("LC-0001", "CCPoints", -1).LoyaltyCardTransactions;
            Assert.Equal(new[] { "LT-0004", "LT-0003", "LT-0002", "LT-0001" }, transactions.Select(t => t.TransactionId));

            // Entered at 16:30 UTC: date and time both in the channel's time zone (08:30 in Seattle).
            LoyaltyCardTransaction entry = transactions.Single(t => t.TransactionId == "LT-0002");
            // The expected strings go through the same DateTime formatting calls, so no
            // culture-specific format is written into the test.
            Assert.Equal((new DateTime(2025, 3, 2, 8, 30, 0).ToString(), new DateTime(2025, 3, 2, 8, 30, 0).ToShortTimeString()), (entry.EntryDate, entry.EntryTime));
        }
    }
}
