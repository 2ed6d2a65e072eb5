/*
 * Checks wish lists kept per signed-in customer: creating lists, adding, changing and removing
 * lines, renaming and marking a favourite, listing a customer's lists and deleting one. It also
 * checks that another customer can neither read nor change a list it does not own.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests
{
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Xunit;
    using static Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests.Shop;

    public class WishListTests
    {
        /// <summary>
        /// Renders the lines in stored order as product x quantity, for example "1001x3 2002x2".
        /// </summary>
        private static string Lines(WishList list) => string.Join(" ", list.WishListLines.Select(l => l.ProductId + "x" + l.Quantity.ToString("0")));

        [Fact]
        public void WishLists_KeptPerCustomer_LinesAddedChangedRemoved_ListDeleted()
        {
            var shop = new Shop();
            string account = shop.SignInNewCustomer();
            WishList list = shop.WishList.CreateWishList("Birthday").WishList;
            Assert.Equal(("Birthday", account, 0), (list.Name, list.CustomerId, list.WishListLines.Count));

            var added = shop.WishList.AddItemsToWishList(list.Id, new[] { new Listing { ListingId = 1001, Quantity = 1 }, new Listing { ListingId = 2002, Quantity = 2 } }).WishList;
            Assert.Equal("1001x1 2002x2", Lines(added));
            // Adding a listing already on the list raises its quantity, 1 + 2 = 3, instead of
            // adding a second line. The update that follows sets 2002 to 5 outright.
            Assert.Equal("1001x3 2002x2", Lines(shop.WishList.AddItemsToWishList(list.Id, new[] { new Listing { ListingId = 1001, Quantity = 2 } }).WishList));
            Assert.Equal("1001x3 2002x5", Lines(shop.WishList.UpdateItemsOnWishList(list.Id, new[] { new Listing { ListingId = 2002, Quantity = 5 } }).WishList));
            WishList renamed = shop.WishList.UpdateWishListProperties(list.Id, "Christmas", true).WishList;
            Assert.Equal(("Christmas", true), (renamed.Name, renamed.IsFavorite));
            // A null favourite flag keeps the earlier true, while the name still changes.
            Assert.True(shop.WishList.UpdateWishListProperties(list.Id, "Xmas", null).WishList.IsFavorite);
            // A line is removed by its product id, given as a string.
            Assert.Empty(shop.WishList.RemoveItemFromWishList(list.Id, "1001").Errors);
            WishList read = shop.WishList.GetWishList(list.Id).WishList;
            Assert.Equal(("Xmas", "2002x5"), (read.Name, Lines(read)));

            WishList other = shop.WishList.CreateWishList("Other").WishList;
            // The service's list order is not part of the check, so the OrderBy puts the first
            // list ahead of the other.
            Assert.Equal(new[] { list.Id, other.Id }, shop.WishList.GetWishListsForCurrentCustomer().WishLists.Select(l => l.Id).OrderBy(id => id == list.Id ? 0 : 1));

            // Another customer reaches neither the list nor sees it among its own.
            var stranger = new Shop();
            stranger.SignInNewCustomer();
            // Another customer's list is reported as not found rather than as refused.
            Assert.Equal(DataValidationErrors.ObjectNotFound, stranger.WishList.GetWishList(list.Id).Errors.Single().ErrorCode);
            Assert.Empty(stranger.WishList.GetWishListsForCurrentCustomer().WishLists);

            Assert.Empty(shop.WishList.DeleteWishList(list.Id).Errors);
            Assert.Equal(other.Id, shop.WishList.GetWishListsForCurrentCustomer().WishLists.Single().Id);
            // After the deletion only the other list remains, and reading the deleted list returns
            // errors.
            Assert.True(shop.WishList.GetWishList(list.Id).HasErrors);
        }

        [Fact]
        public void WishList_OfAnotherCustomer_CannotBeChangedOrDeleted()
        {
            var owner = new Shop();
            owner.SignInNewCustomer();
            WishList list = owner.WishList.CreateWishList("Mine").WishList;
            owner.WishList.AddItemsToWishList(list.Id, One(1003));

            var stranger = new Shop();
            stranger.SignInNewCustomer();
            var listing = new[] { new Listing { ListingId = 1003, Quantity = 9 } };
            // Each change attempt by a non-owner must come back with errors.
            Assert.True(stranger.WishList.AddItemsToWishList(list.Id, listing).HasErrors);
            Assert.True(stranger.WishList.UpdateItemsOnWishList(list.Id, listing).HasErrors);
            Assert.True(stranger.WishList.UpdateWishListProperties(list.Id, "Taken", true).HasErrors);
            Assert.True(stranger.WishList.RemoveItemFromWishList(list.Id, "1003").HasErrors);
            Assert.True(stranger.WishList.DeleteWishList(list.Id).HasErrors);

            // All five attempts leave the owner's list unchanged: the name is Mine and the lines
            // are 1003x1.
            WishList kept = owner.WishList.GetWishList(list.Id).WishList;
            Assert.Equal(("Mine", "1003x1"), (kept.Name, Lines(kept)));
        }
    }
}
