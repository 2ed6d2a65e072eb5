namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using DataModel = Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Models = Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Address mapper class.
    /// </summary>
    public static class AddressMapper
    {
        /// <summary>
        /// Converts the specified data model address into a view model.
        /// </summary>
        /// <param name="address">The address to convert.</param>
        /// <returns>The view model, or null for a null address.</returns>
        internal static Models.Address ConvertToViewModel(DataModel.Address address)
        {
            if (address == null)
            {
                return null;
            }

            return new Models.Address
            {
                Country = address.Country,
                State = address.State,
                County = address.County,
                City = address.City,
                DistrictName = address.DistrictName,
                AttentionTo = address.AttentionTo,
                Name = address.Name,
                Street = address.Street,
                StreetNumber = address.StreetNumber,
                ZipCode = address.ZipCode,
                Phone = address.Phone,
                Email = address.Email,
                EmailContent = address.EmailContent,
                RecordId = address.RecordId,
                Deactivate = address.Deactivate,
                IsPrimary = address.IsPrimary,
                AddressType = (Models.AddressType)address.AddressTypeValue,
                AddressFriendlyName = address.AddressFriendlyName
            };
        }

        /// <summary>
        /// Converts the specified view model address (or store address) into a data model.
        /// </summary>
        /// <param name="address">The address to convert.</param>
        /// <returns>The data model, or null for a null address.</returns>
        internal static DataModel.Address ConvertToDataModel(Models.Address address)
        {
            if (address == null)
            {
                return null;
            }

            return new DataModel.Address
            {
                Country = address.Country,
                State = address.State,
                County = address.County,
                City = address.City,
                DistrictName = address.DistrictName,
                AttentionTo = address.AttentionTo,
                Name = address.Name,
                Street = address.Street,
                StreetNumber = address.StreetNumber,
                ZipCode = address.ZipCode,
                Phone = address.Phone,
                Email = address.Email,
                EmailContent = address.EmailContent,
                RecordId = address.RecordId,
                Deactivate = address.Deactivate,
                IsPrimary = address.IsPrimary,
                AddressTypeValue = (int)address.AddressType,
                AddressFriendlyName = address.AddressFriendlyName
            };
        }
    }
}
