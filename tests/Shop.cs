namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests
{
    using System;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Example;
    using Xunit;

    /// <summary>
    /// One shopper's session with the storefront's nine services, as the example wires them.
    /// </summary>
    public sealed class Shop
    {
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

        /// <summary>Signs a new user in and creates the customer mapped to that user; returns its account number.</summary>
        public string SignInNewCustomer()
        {
            string email = Guid.NewGuid().ToString("N") + "@example.com";
            this.Session.SignIn("f|%|" + email, "Test Shopper", email);
            var response = this.Customer.CreateCustomer(new Customer { FirstName = "Test", LastName = "Shopper", Email = email });
            Assert.Empty(response.Errors);
            return response.Customer.AccountNumber;
        }
    }
}
