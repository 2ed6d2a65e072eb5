namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests
{
    using System;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Example;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
    using Xunit;

    /// <summary>
    /// One shopper's session with the storefront's nine services, as the example wires them.
    /// </summary>
    public sealed class Shop
    {
        public const ShoppingCartDataLevel All = ShoppingCartDataLevel.All;

        /// <summary>Initializes a new instance of the <see cref="Shop"/> class, anonymous.</summary>
        public Shop()
        {
            this.Session = new StorefrontSession();
            this.Channel = new ChannelService(this.Session);
            this.Checkout = new CheckoutService(this.Session);
            this.Customer = new CustomerService(this.Session);
            this.Loyalty = new LoyaltyService(this.Session);
            this.Order = new OrderService(this.Session);
            this.Pricing = new PricingService(this.Session);
            this.Cart = new ShoppingCartService(this.Session);
            this.Stores = new StoreProductAvailabilityService(this.Session);
            this.WishList = new WishListService(this.Session);
        }

        public StorefrontSession Session { get; }

        public ChannelService Channel { get; }

        public CheckoutService Checkout { get; }

        public CustomerService Customer { get; }

        public LoyaltyService Loyalty { get; }

        public OrderService Order { get; }

        public PricingService Pricing { get; }

        public ShoppingCartService Cart { get; }

        public StoreProductAvailabilityService Stores { get; }

        public WishListService WishList { get; }

        // Arrange data shared by the test files (new objects each time: tests may change them).
        public static Address UsAddress => new Address { Name = "Test Shopper", Street = "1 Main Street", City = "Seattle", State = "WA", ZipCode = "98101", Country = "US" };

        public static Payment Card => new Payment { CardNumber = "4111111111111111", CardType = "Visa", CCID = "123", ExpirationMonth = 12, ExpirationYear = DateTime.UtcNow.Year + 2, NameOnCard = "Test Shopper", PaymentAddress = UsAddress };

        public static Listing[] One(long listingId) => new[] { new Listing { ListingId = listingId, Quantity = 1 } };

        public static SelectedDeliveryOption ShipTo(string mode) => new SelectedDeliveryOption { DeliveryModeId = mode, DeliveryPreferenceId = "ShipToAddress", CustomAddress = UsAddress };

        /// <summary>Signs a new user in and creates the customer mapped to that user; returns its account number.</summary>
        public string SignInNewCustomer()
        {
            string email = Guid.NewGuid().ToString("N") + "@example.com";
            this.Session.SignIn("f|%|" + email, "Test Shopper", email);
            var response = this.Customer.CreateCustomer(new Customer { FirstName = "Test", LastName = "Shopper", Email = email });
            Assert.Empty(response.Errors);
            return response.Customer.AccountNumber;
        }

        /// <summary>A new shop signed in as the seeded customer C-1001 (Jane Doe), by mapping a new user to it.</summary>
        public static Shop SignInAsJane()
        {
            var shop = new Shop();
            string userId = "f|%|" + Guid.NewGuid().ToString("N");
            shop.Session.AuthorizationManager.CreateUserCustomerMap(new UserCustomerMap { UserId = userId, CustomerId = "C-1001", Status = UserCustomerMapStatus.Active });
            shop.Session.SignIn(userId, "Jane Doe", "jane.doe@example.com");
            return shop;
        }

        /// <summary>Adds 2 x 1001 (12.00) and 1 x 2002 (22.00): 46.00.</summary>
        public ShoppingCartResponse AddMugsAndShirt()
        {
            var response = this.Cart.AddItems(false, new[] { new Listing { ListingId = 1001, Quantity = 2 }, new Listing { ListingId = 2002, Quantity = 1 } }, All);
            Assert.Empty(response.Errors);
            return response;
        }
    }
}
