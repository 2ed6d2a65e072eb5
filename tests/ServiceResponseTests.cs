/*
 * Checks two shared response behaviours. One is how a response picks its redirect url from its
 * errors. The other is how calls that need a signed-in, mapped customer return the not-authorized
 * error code in the response rather than throwing.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests
{
    using System.Linq;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Example;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
    using Xunit;

    public class ServiceResponseTests
    {
        [Fact]
        public void RedirectUrl_IsTheFirstNonBlankOneOfTheErrors()
        {
            var response = new NullResponse();
            Assert.Equal(string.Empty, response.RedirectUrl);
            // AddError formats the message with the extra arguments, as string.Format fills {0},
            // and this error sets no redirect url.
            response.AddError("Declined", "Card {0} declined.", "Visa");
            Assert.Equal("Card Visa declined.", response.Errors.Single().ErrorMessage);
            Assert.Equal(string.Empty, response.RedirectUrl);

            response.Errors.Add(new ResponseError("Blank", "no link") { RedirectUrl = "  " });
            response.Errors.Add(new ResponseError("Authorize", "pay") { RedirectUrl = "https://pay.example.com/1" });
            response.Errors.Add(new ResponseError("Later", "pay") { RedirectUrl = "https://pay.example.com/2" });
            // The value assigned here loses to the errors. Whitespace-only urls are skipped, and
            // the first non-blank url in list order wins.
            response.RedirectUrl = "https://ignored.example.com";
            Assert.Equal("https://pay.example.com/1", response.RedirectUrl);
        }

        [Fact]
        public void ExecuteForAuthorizedUser_NobodySignedIn_RecordsAnError()
        {
            var shop = new Shop();
            var customer = shop.Customer.GetCustomer();
            Assert.Null(customer.Customer);
            Assert.Equal(ServiceExecution.NotAuthorizedErrorCode, customer.Errors.Single().ErrorCode);
            // With nobody signed in, the customer is null and each call records exactly one error
            // instead of returning data.
            Assert.Equal(ServiceExecution.NotAuthorizedErrorCode, shop.Order.GetSalesOrdersByCustomer(true).Errors.Single().ErrorCode);

            // Signed in but not yet mapped to a customer is refused alike.
            shop.Session.SignIn("f|%|nobody@example.com", "Nobody", "nobody@example.com");
            Assert.Equal(ServiceExecution.NotAuthorizedErrorCode, shop.Customer.UpdateAddresses(new Core.Models.Address[0]).Errors.Single().ErrorCode);
            Assert.Equal(ServiceExecution.NotAuthorizedErrorCode, shop.WishList.CreateWishList("x").Errors.Single().ErrorCode);
        }
    }
}
