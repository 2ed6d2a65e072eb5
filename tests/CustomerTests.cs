/*
 * Checks customer accounts through a Shop and a CustomerController bound to the shop's session:
 * sign-in facts, creating and mapping customers, editing a customer and its addresses, and
 * activation by e-mail. Sent mails are read back from a CustomerManager over the commerce runtime,
 * which the tests use as an outbox. Several tests build e-mails from GUIDs because the in-memory
 * store is shared by every test in the process.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests
{
    using System;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Example;
    using Xunit;
    using Address = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.Address;
    using Customer = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.Customer;

    public class CustomerTests
    {
        private static CustomerController Controller(Shop shop)
        {
            // Wiring in the shop session's configuration and authorization manager lets controller
            // results be compared with those of the shop's services.
            var controller = new CustomerController();
            controller.SetConfiguration(shop.Session.Configuration);
            controller.SetAuthorizationManager(shop.Session.AuthorizationManager);
            return controller;
        }

        private static string SendActivation(Shop shop, string email)
        {
            // The token is the e-mail followed by a GUID in 32 hex digits, so each call produces a
            // different token.
            string token = email + Guid.NewGuid().ToString("N");
            // Sends an activation mail with template Activate and the token, which later tests
            // find among the sent mails.
            Controller(shop).SendAccountActivationEmailToCustomer(email, "Activate", "Customer", "https://shop.example.com/activate", token, "Contoso");
            return token;
        }

        [Fact]
        public void SessionFacts_ComeFromTheSignedInUser()
        {
            var shop = new Shop();
            // The session reports no authentication before SignIn, and afterwards the e-mail that
            // was given to SignIn.
            Assert.False(shop.Checkout.IsAuthenticatedSession().IsTrue);
            shop.Session.SignIn("f|%|amy@example.com", "Amy", "amy@example.com");
            Assert.True(shop.Checkout.IsAuthenticatedSession().IsTrue);
            Assert.Equal("amy@example.com", shop.Checkout.GetUserEmail().Value);
        }

        [Fact]
        public void CreateCustomer_NewAccountIsMappedToTheUser()
        {
            var shop = new Shop();
            string account = shop.SignInNewCustomer();
            // New accounts are numbered C-5 followed by three digits.
            Assert.Matches(@"^C-5\d{3}$", account);
            UserCustomerMap map;
            // The signed-in user's identifier maps to the new account with Active status.
            Assert.True(shop.Session.AuthorizationManager.TryReadCustomerMap(shop.Session.GetUserIdentifier(), out map));
            Assert.Equal((account, UserCustomerMapStatus.Active), (map.CustomerId, map.Status));

            // AssociateCustomer maps another user to a customer of its own, named by the e-mail when no given name comes.
            string email = Guid.NewGuid().ToString("N") + "@example.com";
            // No first name is given; the read-back below expects the e-mail in its place.
            var associate = shop.Customer.AssociateCustomer(email, null, "Smith", "f|%|" + email);
            Assert.Empty(associate.Errors);
            // A second session over the same authorization manager signs in as that user to read
            // its customer.
            var second = new StorefrontSession(shop.Session.AuthorizationManager);
            second.SignIn("f|%|" + email, "Smith", email);
            Customer associated = new CustomerService(second).GetCustomer().Customer;
            Assert.Equal(associate.Value, associated.AccountNumber);
            // The associated customer is distinct from the one made for the first user.
            Assert.NotEqual(account, associated.AccountNumber);
            Assert.Equal((email, "Smith", email), (associated.FirstName, associated.LastName, associated.Email));
        }

        [Fact]
        public void UpdateCustomer_ChangesAreKept()
        {
            Customer jane = Shop.SignInAsJane().Customer.GetCustomer().Customer;
            // Seeded customer C-1001 is read back with its stored fields.
            Assert.Equal(("C-1001", "Jane", "Doe", "jane.doe@example.com", "206-555-0101"), (jane.AccountNumber, jane.FirstName, jane.LastName, jane.Email, jane.Phone));

            var shop = new Shop();
            string account = shop.SignInNewCustomer();
            Customer customer = shop.Customer.GetCustomer().Customer;
            customer.LastName = "Changed";
            customer.Phone = "206-555-0199";
            // The whole customer object is sent back after two edits, and the read afterwards
            // keeps its other fields.
            Assert.Empty(shop.Customer.UpdateCustomer(customer).Errors);
            Customer read = shop.Customer.GetCustomer().Customer;
            Assert.Equal((account, "Test", "Changed", "206-555-0199"), (read.AccountNumber, read.FirstName, read.LastName, read.Phone));
        }

        [Fact]
        public void UpdateAddresses_NewListIsKept_WithRecordIds_LessDeactivated()
        {
            // The seeded customer has exactly one address.
            Assert.Equal("1 Main St", Shop.SignInAsJane().Customer.GetAddresses().Addresses.Single().Street);

            var shop = new Shop();
            shop.SignInNewCustomer();
            Assert.Empty(shop.Customer.GetAddresses().Addresses);
            var home = new Address { Name = "Test Shopper", Street = "2 Pine St", City = "Seattle", State = "WA", ZipCode = "98101", Country = "US", AddressType = AddressType.Delivery };
            var work = new Address { Name = "Test Shopper", Street = "9 Oak Ave", City = "Portland", State = "OR", ZipCode = "97201", Country = "US", AddressType = AddressType.Invoice };
            // Addresses are saved in the order given, each gaining a distinct non-zero record id.
            Assert.Empty(shop.Customer.UpdateAddresses(new[] { home, work }).Errors);
            Assert.Equal(new[] { "2 Pine St|Seattle|Delivery", "9 Oak Ave|Portland|Invoice" }, shop.Customer.GetAddresses().Addresses.Select(a => a.Street + "|" + a.City + "|" + a.AddressType));
            Address[] saved = shop.Customer.GetAddresses().Addresses.ToArray();
            Assert.All(saved, a => Assert.NotEqual(0, a.RecordId));
            Assert.Equal(2, saved.Select(a => a.RecordId).Distinct().Count());
            // Sending the saved list back with one address deactivated and the other edited leaves
            // only the edited one, under its old record id.
            saved[0].Deactivate = true;
            saved[1].Street = "10 Oak Ave";
            Assert.Empty(shop.Customer.UpdateAddresses(saved).Errors);
            Address kept = shop.Customer.GetAddresses().Addresses.Single();
            Assert.Equal(("10 Oak Ave", saved[1].RecordId), (kept.Street, kept.RecordId));
            // A list holding only the first address replaces the stored list, so the edited one is
            // gone.
            Assert.Empty(shop.Customer.UpdateAddresses(new[] { home }).Errors);
            Assert.Equal("2 Pine St", shop.Customer.GetAddresses().Addresses.Single().Street);
        }

        [Fact]
        public void ActivationByEmail_CreatesTheContactsCustomerAndMapsTheUser()
        {
            const string Email = "john.roe@example.com";
            var shop = new Shop();
            CustomerController controller = Controller(shop);
            string token = SendActivation(shop, Email);
            // Last picks the most recent sent mail to this address.
            CustomerManager outbox = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());
            SentEmail mail = outbox.GetSentEmails().Last(m => m.EmailAddress == Email);
            Assert.True(mail.IsActivation);
            Assert.Equal("Activate", mail.TemplateId);
            Assert.Equal(token, mail.Content.Single(p => p.Name == "ActivationToken").Value);
            // A token with one extra character is refused by throwing, while the exact token
            // passes without one.
            Assert.Throws<DataValidationException>(() => controller.ValidateAccountActivationRequest(Email, token + "x"));
            controller.ValidateAccountActivationRequest(Email, token);

            shop.Session.SignIn("f|%|" + Email, "John Roe", Email);
            // SearchCustomers already finds this e-mail before the account is created.
            Assert.True(shop.Customer.SearchCustomers(Email));
            // Creating by e-mail with the activation token yields a new C-5 account with both
            // names set.
            Customer john = shop.Customer.CreateCustomerByEmail(Email, token).Customer;
            Assert.Equal(("John", "Roe", Email), (john.FirstName, john.LastName, john.Email));
            Assert.Matches(@"^C-5\d{3}$", john.AccountNumber);
            // The controller's lookup by e-mail and the shop session now both resolve to that
            // account.
            Assert.Equal(john.AccountNumber, controller.GetRegisteredCustomerIdByEmailAddress(Email));
            Assert.Equal(john.AccountNumber, shop.Customer.GetCustomer().Customer.AccountNumber);

            // A non-activation mail carries the given URL under the ActivationUrl content name.
            controller.SendEmailToCustomer(john.AccountNumber, "Welcome", "https://shop.example.com/welcome");
            mail = outbox.GetSentEmails().Last();
            Assert.Equal((Email, "Welcome", false), (mail.EmailAddress, mail.TemplateId, mail.IsActivation));
            Assert.Equal("https://shop.example.com/welcome", mail.Content.Single(p => p.Name == "ActivationUrl").Value);
        }

        [Fact]
        public void ActivationToken_UsedTwice_IsRefused()
        {
            // jane.doe@example.com is the existing C-1001: the first use finds it, the second is refused.
            const string Email = "jane.doe@example.com";
            var first = new Shop();
            string token = SendActivation(first, Email);
            first.Session.SignIn("f|%|" + Guid.NewGuid().ToString("N"), "Jane", Email);
            // Each shop signs in a different random user identifier under the same e-mail.
            Assert.Equal("C-1001", first.Customer.CreateCustomerByEmail(Email, token).Customer.AccountNumber);

            var second = new Shop();
            second.Session.SignIn("f|%|" + Guid.NewGuid().ToString("N"), "Jane", Email);
            // The refusal comes back as an error in the response, not as an exception.
            var again = second.Customer.CreateCustomerByEmail(Email, token);
            Assert.Null(again.Customer);
            Assert.Equal(DataValidationErrors.ObjectNotFound, again.Errors.Single().ErrorCode);
            Assert.False(second.Session.IsAssociated());
        }

        [Fact]
        public void CreateCustomerByEmail_NoCustomerOrContactForTheEmail_IsRefused()
        {
            // The GUID-based e-mail matches no customer or contact in the store.
            string email = Guid.NewGuid().ToString("N") + "@example.com";
            var shop = new Shop();
            string token = SendActivation(shop, email);
            shop.Session.SignIn("f|%|" + email, "Nobody", email);
            Assert.False(shop.Customer.SearchCustomers(email));
            // With nothing found, creation fails with this error and the controller's e-mail
            // lookup gives null.
            Assert.Equal("NoCustomerExistsWithGivenEmailError", shop.Customer.CreateCustomerByEmail(email, token).Errors.Single().ErrorCode);
            Assert.Null(Controller(shop).GetRegisteredCustomerIdByEmailAddress(email));
        }
    }
}
