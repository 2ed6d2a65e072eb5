namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// The customer service operations; implemented by CustomerServiceBase.
    /// </summary>
    public interface ICustomerService
    {
        /// <summary>
        /// Gets a customer.
        /// </summary>
        CustomerResponse GetCustomer();

        /// <summary>
        /// Creates a new customer. The user must already be signed in.
        /// </summary>
        CustomerResponse CreateCustomer(Customer customer);

        /// <summary>
        /// Creates a customer for an anonymous user, using the activation code received in the activation email.
        /// </summary>
        CustomerResponse CreateCustomerByEmail(string emailAddress, string activationToken);

        /// <summary>
        /// Searches for a specific customer by email address.
        /// </summary>
        bool SearchCustomers(string emailAddress);

        /// <summary>
        /// Updates the customer. The user must already be signed in.
        /// </summary>
        NullResponse UpdateCustomer(Customer customer);

        /// <summary>
        /// Gets the list of addresses for the specified customer.
        /// </summary>
        AddressCollectionResponse GetAddresses();

        /// <summary>
        /// Updates the addresses for the user. The user must already be signed in.
        /// </summary>
        NullResponse UpdateAddresses(IEnumerable<Address> addresses);

        /// <summary>
        /// Associate user with a customer.
        /// </summary>
        StringResponse AssociateCustomer(string email, string givenName, string surname, string userId);
    }
}
