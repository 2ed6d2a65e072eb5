namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;
    using Address = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.Address;
    using CartLine = Microsoft.Dynamics.Commerce.Runtime.DataModel.CartLine;
    using ChannelConfiguration = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.ChannelConfiguration;
    using Customer = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.Customer;
    using UserCustomerMap = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.UserCustomerMap;
    using UserCustomerMapStatus = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.UserCustomerMapStatus;

    /// <summary>
    /// The customer controller.
    /// </summary>
    public class CustomerController : ControllerBase
    {
        /// <summary>
        /// Default Email Template.
        /// </summary>
        public static readonly string ResetPasswordEmailTemplate = "ResetPass";

        /// <summary>
        /// Error code string for not able to find customer for given email.
        /// </summary>
        private const string NoCustomerExistsWithGivenEmailError = "NoCustomerExistsWithGivenEmailError";

        /// <summary>
        /// Lock object for the channel controller initialization.
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// Channel controller singleton.
        /// </summary>
        private ChannelController channelControllerValue;

        /// <summary>
        /// AuthorizationManager value accessor.
        /// </summary>
        private IAuthorizationManager authorizationManagerValue;

        /// <summary>
        /// Gets and sets the authorization manager.
        /// </summary>
        protected IAuthorizationManager AuthorizationManager
        {
            // Fails fast rather than returning null, so any caller that reaches the map store
            // before SetAuthorizationManager has run gets a clear error instead of a null
            // reference later.
            get
            {
                if (this.authorizationManagerValue == null)
                {
                    throw new InvalidOperationException("This call requires the Authorization Manager to be initialized by calling SetAuthorizationManager method.");
                }

                return this.authorizationManagerValue;
            }

            // The setter is private, so SetAuthorizationManager is the only way to supply a
            // manager. Passing null there leaves the getter throwing.
            private set
            {
                this.authorizationManagerValue = value;
            }
        }

        /// <summary>
        /// Gets ChannelController.
        /// </summary>
        protected virtual ChannelController ChannelController
        {
            get
            {
                // Double-checked creation. The first test skips the lock once a controller exists.
                // The second test inside the lock stops two threads that both saw null from each
                // building one. The lock is static and shared by every instance, although the
                // field it guards belongs to each instance.
                if (this.channelControllerValue == null)
                {
                    lock (syncRoot)
                    {
                        if (this.channelControllerValue == null)
                        {
                            // Configuration is applied before the controller is published to the
                            // field, so no other thread can get one without settings.
                            ChannelController controller = new ChannelController();
                            controller.SetConfiguration(this.Configuration);
                            this.channelControllerValue = controller;
                        }
                    }
                }

                return this.channelControllerValue;
            }
        }
        
        /// <summary>
        /// Set the authorization manager.
        /// </summary>
        /// <param name="manager">Initializes the authorization manager.</param>
        public void SetAuthorizationManager(IAuthorizationManager manager)
        {
            this.AuthorizationManager = manager;
        }


        /// <summary>
        /// Get customer by account number.
        /// </summary>
        /// <param name="accountNumber">Account number.</param>
        /// <returns>Customer.</returns>
        public virtual Customer GetCustomer(string accountNumber)
        {
            // Each call builds its own runtime and manager, so nothing is kept between calls on
            // this controller.
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            CustomerManager manager = CustomerManager.Create(runtime);
            Microsoft.Dynamics.Commerce.Runtime.DataModel.Customer dataModelCustomer = manager.GetCustomer(accountNumber);

            // A missing account yields null rather than an exception. Callers must check the
            // result.
            if (dataModelCustomer == null)
            {
                return null;
            }

            return CustomerMapper.ConvertToViewModel(dataModelCustomer);
        }

        /// <summary>
        /// Create new customer in storefront.
        /// </summary>
        /// <param name="customer">Customer.</param>
        /// <param name="userId">User id.</param>
        /// <returns>Customer.</returns>
        public virtual Customer CreateCustomer(Customer customer, string userId)
        {
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            CustomerManager manager = CustomerManager.Create(runtime);

            // The view model is copied onto a fresh data-model customer, so only the fields the
            // mapper sets are carried into creation.
            Microsoft.Dynamics.Commerce.Runtime.DataModel.Customer dmCustomer = CustomerMapper.UpdateDataModel(new Microsoft.Dynamics.Commerce.Runtime.DataModel.Customer(), customer); 
            Microsoft.Dynamics.Commerce.Runtime.DataModel.Customer newDmCustomer = manager.CreateCustomer(dmCustomer);
            // The map is written only after the runtime has created the customer. This is because
            // it needs the account number that creation assigns. If writing the map throws, the
            // customer record stays created with no user linked to it.
            this.CreateUserCustomerMap(newDmCustomer, userId);
            return CustomerMapper.ConvertToViewModel(newDmCustomer);
        }

        /// <summary>
        /// Create a new customer if there does not exist a CRT customer record mapped to the supplied email.
        /// </summary>
        /// <param name="emailAddress">Email address of the customer.</param>
        /// <param name="activationToken">Activation token from the customer.</param>
        /// <param name="userId">Authentication user Id.</param>
        /// <returns>Customer.</returns>
        public virtual Customer CreateCustomerByEmail(string emailAddress, string activationToken, string userId)
        {
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            CustomerManager manager = CustomerManager.Create(runtime);

            // The token is checked before any lookup or creation. An invalid request therefore
            // changes nothing.
            manager.ValidateAccountActivationRequest(emailAddress, activationToken);
            CustomerSearchCriteria customerSearchCriteria = new CustomerSearchCriteria
            {
                Keyword = emailAddress
            };

            // Only the first match of a keyword search on the email is used. If several records
            // match, the rest are ignored.
            GlobalCustomer searchResult = manager.SearchCustomers(customerSearchCriteria, new QueryResultSettings()).Results.FirstOrDefault();
            if (searchResult == null)
            {
                string errorMessage = string.Format(CultureInfo.CurrentCulture, "Customer not found for the provided email address: {0}.", emailAddress);
                throw new DataValidationException(NoCustomerExistsWithGivenEmailError, errorMessage);
            }

            Microsoft.Dynamics.Commerce.Runtime.DataModel.Customer dmCustomer = null; 
            // A search hit with no account number is a party that has no customer account yet. A
            // customer is created from that party number, not from the email.
            if (string.IsNullOrEmpty(searchResult.AccountNumber))
            {
                Microsoft.Dynamics.Commerce.Runtime.DataModel.Customer newDmCustomer = new Microsoft.Dynamics.Commerce.Runtime.DataModel.Customer();
                newDmCustomer.NewCustomerPartyNumber = searchResult.PartyNumber;

                // create new customer from existing corp. contact
                dmCustomer = manager.CreateCustomer(newDmCustomer);
            }
            else
            {
                // return existing customer
                dmCustomer = manager.GetCustomer(searchResult.AccountNumber);
            }

            // Creaet UserCustomerMap entity with customer and user id
            this.CreateUserCustomerMap(dmCustomer, userId);
            // Activation is finalized last, after the customer and the user map exist. A failure
            // earlier leaves the token unconsumed, so the same request can be retried.
            manager.FinalizeAccountActivation(emailAddress, activationToken);

            // The result is mapped from the customer that was either created or fetched, whichever
            // branch ran.
            return CustomerMapper.ConvertToViewModel(dmCustomer);
        }

        /// <summary>
        /// Search customers.
        /// </summary>
        /// <param name="emailAddress">Email address.</param>
        /// <returns>Bool.</returns>
        public virtual bool SearchCustomers(string emailAddress)
        {
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            CustomerManager manager = CustomerManager.Create(runtime);

            CustomerSearchCriteria customerSearchCriteria = new CustomerSearchCriteria
            {
                Keyword = emailAddress
            };

            PagedResult<GlobalCustomer> searchResult = manager.SearchCustomers(customerSearchCriteria, new QueryResultSettings());

            // Returns true if any record matches the keyword, even if it does not match the email
            // exactly.
            return searchResult.Results.Any();
        }

        /// <summary>
        /// Search customers and return customer id (account number).
        /// </summary>
        /// <param name="emailAddress">Email address.</param>
        /// <returns>Customer Id (Account Number).</returns>
        public virtual string SearchCustomersAndReturnCustomerId(string emailAddress)
        {
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            CustomerManager manager = CustomerManager.Create(runtime);

            CustomerSearchCriteria customerSearchCriteria = new CustomerSearchCriteria
            {
                Keyword = emailAddress
            };

            PagedResult<GlobalCustomer> searchResult = manager.SearchCustomers(customerSearchCriteria, new QueryResultSettings());
            // With several matches, the first result's account number is returned. That value may
            // be empty for a match that has no customer account.
            if (searchResult.Results.Any())
            {
                return searchResult.Results[0].AccountNumber;
            }

            return null;
        }

        /// <summary>
        /// Update the customer.
        /// </summary>
        /// <param name="customer">Ecommerce customer view model.</param>
        public virtual void UpdateCustomer(Customer customer)
        {
            if (customer == null)
            {
                throw new ArgumentNullException("customer");
            }

            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            CustomerManager manager = CustomerManager.Create(runtime);
            // The stored record is loaded first, so that fields the view model does not map keep
            // their current values when it is written back.
            Microsoft.Dynamics.Commerce.Runtime.DataModel.Customer dmCustomer = manager.GetCustomer(customer.AccountNumber);
            dmCustomer = CustomerMapper.UpdateDataModel(dmCustomer, customer);
            manager.UpdateCustomer(dmCustomer);
        }

        /// <summary>
        /// Update all addresses that are associated with the customer.
        /// </summary>
        /// <param name="accountNumber">Account number.</param>
        /// <param name="updatedAddresses">Updated list of addresses to be written back to the customer.</param>
        public virtual void UpdateAddresses(string accountNumber, IEnumerable<Address> updatedAddresses)
        {
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            CustomerManager manager = CustomerManager.Create(runtime);
            Microsoft.Dynamics.Commerce.Runtime.DataModel.Customer dmCustomer = manager.GetCustomer(accountNumber);

            // An unknown account number is silently ignored. No exception is thrown and no address
            // is written.
            if (dmCustomer == null)
            {
                return;
            }

            // The given list replaces the customer's addresses as the mapper builds them. Passing
            // only a subset can drop the others.
            dmCustomer = CustomerMapper.ConvertToDataModel(dmCustomer, updatedAddresses);
            manager.UpdateCustomer(dmCustomer);
        }

        /// <summary>
        /// Updates or creates the addresses for the customer after receiving a cart from the CRT.
        /// </summary>
        /// <param name="cart">Cart received from CRT.</param>
        /// <param name="customerId">Customer ID for which to write back the address.</param>
        public virtual void UpdateCustomerAddresses(Microsoft.Dynamics.Commerce.Runtime.DataModel.Cart cart, string customerId)
        {
            if (cart == null)
            {
                throw new ArgumentNullException("cart");
            }

            // Without a customer, for example at guest checkout, there is nothing to write
            // addresses back to, so the method returns quietly.
            if (string.IsNullOrWhiteSpace(customerId))
            {
                return;
            }

            ChannelConfiguration channelConfiguration = this.ChannelController.GetChannelConfiguration();

            List<Address> addressesFromCart = new List<Address>();

            // Pickup and email deliveries carry no address worth saving to the customer, so only
            // other delivery modes contribute the header address.
            if (cart.ShippingAddress != null && cart.DeliveryMode != channelConfiguration.PickupDeliveryModeCode && cart.DeliveryMode != channelConfiguration.EmailDeliveryModeCode)
            {
                addressesFromCart.Add(AddressMapper.ConvertToViewModel(cart.ShippingAddress));
            }

            foreach (CartLine cartLine in cart.CartLines)
            {
                // The conversion runs for every line, before the null check below. So
                // AddressMapper is also called with a null address, and that result is then
                // discarded.
                Address cartAddress = AddressMapper.ConvertToViewModel(cartLine.ShippingAddress);

                // add this check for checking if the shipping address is null
                if (cartLine.ShippingAddress != null && cartLine.DeliveryMode != channelConfiguration.PickupDeliveryModeCode && cartLine.DeliveryMode != channelConfiguration.EmailDeliveryModeCode)
                {
                    addressesFromCart.Add(cartAddress);
                }
            }

            // An empty list skips the update entirely. This avoids loading and rewriting a
            // customer when the cart has no savable address.
            if (addressesFromCart.Any())
            {
                // Lines that share the header address would otherwise add the same address once
                // per line. Grouping on every listed field keeps one address per distinct value.
                // Two addresses that differ in any one field, including RecordId, are both kept.
                // For example, header plus two lines all with the same address give one entry; if
                // one line has another phone number, there are two entries.
                addressesFromCart = addressesFromCart
                .GroupBy(a => new
                {
                    a.Country,
                    a.ZipCode,
                    a.State,
                    a.City,
                    a.Street,
                    a.Name,
                    a.County,
                    a.AttentionTo,
                    a.DistrictName,
                    a.AddressType,
                    a.AddressFriendlyName,
                    a.Deactivate,
                    a.Email,
                    a.EmailContent,
                    a.IsPrimary,
                    a.Phone,
                    a.RecordId,
                    a.StreetNumber,
                    a.ExtensionData
                })
                .Select(a => a.First())
                .ToList();

                this.UpdateAddresses(customerId, addressesFromCart);
            }
        }

        /// <summary>
        /// Get addresses for customer.
        /// </summary>
        /// <param name="accountNumber">Account number.</param>
        /// <returns>Address collection.</returns>
        public virtual Collection<Address> GetAddresses(string accountNumber)
        {
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            CustomerManager manager = CustomerManager.Create(runtime);
            Microsoft.Dynamics.Commerce.Runtime.DataModel.Customer dmCustomer = manager.GetCustomer(accountNumber);

            if (dmCustomer == null)
            {
                return null;
            }

            return CustomerMapper.ConvertToViewModel(dmCustomer.Addresses);
        }

        /// <summary>
        /// Create customer.
        /// </summary>
        /// <param name="email">Email address.</param>
        /// <param name="givenName">Customer first name.</param>
        /// <param name="surname">Customer last name.</param>
        /// <param name="userId">User id.</param>
        /// <returns>Customer id.</returns>
        public virtual string AssociateCustomer(string email, string givenName, string surname, string userId)
        {
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            CustomerManager manager = CustomerManager.Create(runtime);

            Microsoft.Dynamics.Commerce.Runtime.DataModel.Customer customer;
            // The email is used as the first name when no given name is supplied, so the created
            // customer always has a non-blank first name when an email is present.
            string customerFirstName = !string.IsNullOrWhiteSpace(givenName) ? givenName : email;
            customer = new Microsoft.Dynamics.Commerce.Runtime.DataModel.Customer
            {
                Email = email,
                FirstName = customerFirstName,
                LastName = surname,
                Language = CultureInfo.CurrentUICulture.ToString()
            };

            customer = manager.CreateCustomer(customer);
            this.CreateUserCustomerMap(customer, userId);

            return customer.AccountNumber;
        }

        /// <summary>
        /// Find customer by email address.
        /// </summary>
        /// <param name="emailAddress">Email address.</param>
        /// <returns>Customer id.</returns>
        public virtual string GetRegisteredCustomerIdByEmailAddress(string emailAddress)
        {
            // The map key is the email with a fixed prefix. It finds only maps stored under that
            // same key form.
            string userCustomerMapId = "f|%|" + emailAddress;
            UserCustomerMap map;
            if (this.AuthorizationManager.TryReadCustomerMap(userCustomerMapId, out map))
            {
                // Inactive maps are treated the same as missing ones. Both return null.
                if (map.Status == UserCustomerMapStatus.Active)
                {
                    return map.CustomerId;
                }
            }

            return null;
        }

        /// <summary>
        /// Send email template to specified customer.
        /// </summary>
        /// <param name="customerId">Customer id.</param>
        /// <param name="templateId">Template to use.</param>
        /// <param name="activationUrl">Click-through activation URL to sent.</param>
        public virtual void SendEmailToCustomer(string customerId, string templateId, string activationUrl)
        {
            // Only the activation URL is passed to the email as content.
            Collection<NameValuePair> emailContent = new Collection<NameValuePair>
            {
                new NameValuePair { Name = "ActivationUrl", Value = activationUrl },
            };

            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            CustomerManager manager = CustomerManager.Create(runtime);

            manager.SendEmailToCustomer(customerId, templateId, emailContent);
        }

        /// <summary>
        /// Send the account activation email to the customer.
        /// </summary>
        /// <param name="emailAddress">Email address to send the email to.</param>
        /// <param name="emailTemplateId">Template to use.</param>
        /// <param name="customerName">Customer name.</param>
        /// <param name="activationUrl">Click-through activation URL to sent.</param>
        /// <param name="activationToken">The token required to activate an account. We use email address with Guid as our current implementation for the token.</param>
        /// <param name="storefrontName">Storefront name.</param>
        public virtual void SendAccountActivationEmailToCustomer(string emailAddress, string emailTemplateId, string customerName, string activationUrl, string activationToken, string storefrontName)
        {
            // The placeholder names, including their letter case, must match those the email
            // template expects.
            Collection<NameValuePair> emailContent = new Collection<NameValuePair>
            {
                new NameValuePair { Name = "customername", Value = customerName },
                new NameValuePair { Name = "ActivationLink", Value = activationUrl },
                new NameValuePair { Name = "CompanyName", Value = storefrontName },
                new NameValuePair { Name = "ActivationToken", Value = activationToken },
            };

            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            CustomerManager manager = CustomerManager.Create(runtime);

            manager.SendAccountActivationEmailToCustomer(emailAddress, emailTemplateId, emailContent);
        }

        /// <summary>
        /// Validate the account activation request and confirm the email address.
        /// </summary>
        /// <param name="emailAddress">Email address to send the email to.</param>
        /// <param name="activationToken">The token required to activate an account. We use email address with Guid as our current implementation for the token.</param>
        public virtual void ValidateAccountActivationRequest(string emailAddress, string activationToken)
        {
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            CustomerManager manager = CustomerManager.Create(runtime);

            manager.ValidateAccountActivationRequest(emailAddress, activationToken);
        }

        /// <summary>
        /// Create the link between ecommerce user and CRT user.
        /// </summary>
        /// <param name="dmCustomer">The customer.</param>
        /// <param name="userId">The user ID.</param>
        protected virtual void CreateUserCustomerMap(Microsoft.Dynamics.Commerce.Runtime.DataModel.Customer dmCustomer, string userId)
        {
            if (dmCustomer == null)
            {
                throw new ArgumentNullException("dmCustomer");
            }

            UserCustomerMap newMap = new UserCustomerMap
            {
                CustomerId = dmCustomer.AccountNumber,
                CustomerVerifiedDateTime = DateTime.UtcNow,
                Status = UserCustomerMapStatus.Active,
                UserId = userId
            };

            // The map links the sign-in user to the account number. A customer with an empty
            // account number is mapped to an empty id.
            this.AuthorizationManager.CreateUserCustomerMap(newMap);
        }
    }
}
