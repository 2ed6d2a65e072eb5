namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using DataModel = Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Models = Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Customer mapper class.
    /// </summary>
    public static class CustomerMapper
    {
        /// <summary>
        /// Converts the specified data model customer into a view model.
        /// </summary>
        /// <param name="customer">The customer to convert.</param>
        /// <returns>The view model.</returns>
        internal static Models.Customer ConvertToViewModel(DataModel.Customer customer)
        {
            return new Models.Customer
            {
                AccountNumber = customer.AccountNumber,
                FirstName = customer.FirstName,
                LastName = customer.LastName,
                Email = customer.Email,
                Phone = customer.Phone
            };
        }

        /// <summary>
        /// Converts the specified data model addresses into view models.
        /// </summary>
        /// <param name="addresses">The addresses to convert.</param>
        /// <returns>The view models.</returns>
        internal static Collection<Models.Address> ConvertToViewModel(IEnumerable<DataModel.Address> addresses)
        {
            Collection<Models.Address> result = new Collection<Models.Address>();
            foreach (DataModel.Address address in addresses)
            {
                result.Add(AddressMapper.ConvertToViewModel(address));
            }

            return result;
        }

        /// <summary>
        /// Copies the view model's fields (all but the account number) onto the data model customer.
        /// </summary>
        /// <param name="target">The data model customer to update.</param>
        /// <param name="source">The view model customer.</param>
        /// <returns>The updated data model customer.</returns>
        internal static DataModel.Customer UpdateDataModel(DataModel.Customer target, Models.Customer source)
        {
            target.FirstName = source.FirstName;
            target.LastName = source.LastName;
            target.Email = source.Email;
            target.Phone = source.Phone;
            return target;
        }

        /// <summary>
        /// Replaces the data model customer's addresses with the given view model addresses.
        /// </summary>
        /// <param name="target">The data model customer to update.</param>
        /// <param name="addresses">The new addresses.</param>
        /// <returns>The updated data model customer.</returns>
        internal static DataModel.Customer ConvertToDataModel(DataModel.Customer target, IEnumerable<Models.Address> addresses)
        {
            List<DataModel.Address> dataModelAddresses = new List<DataModel.Address>();
            foreach (Models.Address address in addresses)
            {
                dataModelAddresses.Add(AddressMapper.ConvertToDataModel(address));
            }

            target.Addresses = dataModelAddresses;
            return target;
        }
    }
}
