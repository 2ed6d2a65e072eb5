using System.Runtime.InteropServices;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    /// <summary>
    /// Service operations from the customer service that can be handled by a WCF class.
    /// </summary>
    [ComVisible(false)]
    public abstract class CustomerServiceBase : ServiceBase<CustomerController>, ICustomerService
    {
        /// <summary>
        /// Gets a customer.
        /// </summary>
        /// <returns>The customer response.</returns>
        public virtual CustomerResponse GetCustomer()
        {
            // The response is created before the call so the lambda can set Customer on it; the
            // same object is returned whether or not the lambda ran.
            var response = new CustomerResponse();                                        

            // The account number is supplied by ExecuteForAuthorizedUser, not by the caller, so
            // only the signed-in account's customer is read.
            this.ExecuteForAuthorizedUser(
                response,
                accountNumber =>
                {
                    response.Customer = this.Controller.GetCustomer(accountNumber);
                });                 

            return response;                    
        }

        /// <summary>
        /// Creates a new customer. The user must already be signed in.
        /// </summary>
        /// <param name="customer">The customer to create.</param>
        /// <returns>The customer response.</returns>
        public virtual CustomerResponse CreateCustomer(Customer customer)
        {
            var response = new CustomerResponse();

            // A user who is already associated gets back the empty response, with no customer and
            // nothing done to it here.
            if (!this.ServiceUtility.IsAssociated())
            {
                this.ExecuteAfterRequestValidation(
                    response,
                    () =>
                    {
                        string userIdentifier = this.ServiceUtility.GetUserIdentifier();
                        response.Customer = this.Controller.CreateCustomer(customer, userIdentifier);
                        // Claims are added only after creation, because they need the account
                        // number the controller has just assigned.
                        this.ServiceUtility.AddCustomClaims(response.Customer.AccountNumber);
                    });
            }
            
            return response;
        }

        /// <summary>
        /// Creates a customer for an anonymous user, using the activation code received in the activation email.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="activationToken">The activation token.</param>
        /// <returns>The customer response.</returns>
        public virtual CustomerResponse CreateCustomerByEmail(string emailAddress, string activationToken)
        {
            var response = new CustomerResponse();

            // Same guard as CreateCustomer: an associated user gets the empty response back.
            if (!this.ServiceUtility.IsAssociated())
            {
                // This path uses Execute, while CreateCustomer uses ExecuteAfterRequestValidation.
                this.Execute(
                    response,
                    () =>
                    {
                        string userIdentifier = this.ServiceUtility.GetUserIdentifier();
                        response.Customer = this.Controller.CreateCustomerByEmail(emailAddress, activationToken, userIdentifier);
                        this.ServiceUtility.AddCustomClaims(response.Customer.AccountNumber);
                    });
            }
            return response;
        }

        /// <summary>
        /// Searches for a specific customer by email address.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <returns>True if customer exists, false otherwise.</returns>
        public virtual bool SearchCustomers(string emailAddress)
        {
            // This response is handed to Execute but never returned, so the caller sees only the
            // bool.
            var response = new CustomerResponse();
            // Stays false when the user is associated or the lambda does not run, so false does
            // not prove that no customer exists.
            bool customerExists = false;
            if (!this.ServiceUtility.IsAssociated())
            {
                this.Execute(
                    response,
                    () =>
                    {
                        customerExists = this.Controller.SearchCustomers(emailAddress);                        
                    });
            }
            return customerExists;
        }

        /// <summary>
        /// Updates the customer. The user must already be signed in.
        /// </summary>
        /// <param name="customer">The customer to update.</param>
        /// <returns>The response.</returns>
        public virtual NullResponse UpdateCustomer(Customer customer)
        {            
            var response = new NullResponse();

            this.ExecuteForAuthorizedUser(
                response,
                accountNumber =>
                {
                    // Whatever account number the caller put on the customer is replaced with the
                    // signed-in one before the update.
                    customer.AccountNumber = accountNumber;
                    this.Controller.UpdateCustomer(customer);
                });
            
            return response;
        }

        /// <summary>
        /// Gets the list of addresses for the specified customer.
        /// </summary>
        /// <returns>A Collection of addresses for the specified customer.</returns>
        public virtual AddressCollectionResponse GetAddresses()
        {
            AddressCollectionResponse response = new AddressCollectionResponse();
            // Stays null unless the lambda runs, so Addresses on the response is null in that
            // case.
            System.Collections.ObjectModel.Collection<Address> addresses = null;

            this.ExecuteForAuthorizedUser(
                response,
                accountNumber =>
                {
                    addresses = this.Controller.GetAddresses(accountNumber);                    
                });

            // Set after the execute call, so the response carries whatever the lambda left,
            // including null.
            response.Addresses = addresses;
            return response;
        }

        /// <summary>
        /// Updates the addresses for the user. The user must already be signed in.
        /// </summary>
        /// <param name="addresses">The list of new addresses.</param>
        /// <returns>A base response.</returns>
        public virtual NullResponse UpdateAddresses(System.Collections.Generic.IEnumerable<Address> addresses)
        {
            NullResponse response = new NullResponse();

            this.ExecuteForAuthorizedUser(
                response,
                accountNumber =>
                {
                    // The addresses are tied to the signed-in account number, not to any account
                    // data carried by the addresses themselves.
                    this.Controller.UpdateAddresses(accountNumber, addresses);
                });

            return response;
        }

        /// <summary>
        /// Associate user with a customer.
        /// </summary>
        /// <param name="email">User email.</param>
        /// <param name="givenName">User given name.</param>
        /// <param name="surname">User surname.</param>
        /// <param name="userId">User ID.</param>        
        /// <returns>Response of non-entity of type string.</returns>
        public virtual StringResponse AssociateCustomer(
            string email,
            string givenName,
            string surname,
            string userId
        )
        {
            StringResponse response = new StringResponse();

            // There is no IsAssociated check here, and userId comes from the caller rather than
            // from GetUserIdentifier as in the create methods.
            this.ExecuteAfterRequestValidation(
                response,
                () =>
                {                    
                    response.Value = this.Controller.AssociateCustomer(email, givenName, surname, userId);
                });

            return response;
        }        
    }
}
