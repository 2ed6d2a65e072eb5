namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;
    using System.Configuration;

    /// <summary>
    /// Address entity class.
    /// </summary>
    [DataContract]
    [Serializable]
    public class Address : IExtensibleDataObject
    {
        /// <summary>
        /// The app settings key whose value becomes the starting country of every new address.
        /// </summary>
        private const string TargetCountryCodePropertyName = "StoreFront_CountryCode";

        /// <summary>
        /// The extension data is skipped by binary serialization. It only carries unknown members
        /// through data contract round trips.
        /// </summary>
        [NonSerialized]
        private ExtensionDataObject extensionData;

        /// <summary>
        /// Gets or sets the extension data.
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionData; }
            set { this.extensionData = value; }
        }

        /// <summary>
        /// Gets or sets country, region id.
        /// </summary>
        [DataMember]
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets state, province id.
        /// </summary>
        [DataMember]
        public string State { get; set; }

        /// <summary>
        /// Gets or sets county, province Id.
        /// </summary>
        [DataMember]
        public string County { get; set; }

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        [DataMember]
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the district.
        /// </summary>
        [DataMember]
        public string DistrictName { get; set; }

        /// <summary>
        /// Gets or sets the location, attention to.
        /// </summary>
        [DataMember]
        public string AttentionTo { get; set; }

        /// <summary>
        /// Gets or sets the name, while in postal address for customer receiving address will be used as alias name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the street. 
        /// </summary>
        [DataMember]
        public string Street { get; set; }

        /// <summary>
        /// Gets or sets the street number describes the house or building number.
        /// </summary>
        [DataMember]
        public string StreetNumber { get; set; }

        /// <summary>
        /// Gets or sets the zip code.
        /// </summary>
        [DataMember]
        public string ZipCode { get; set; }

        /// <summary>
        /// Gets or sets the phone number.
        /// </summary>
        [DataMember]
        public string Phone { get; set; }

        /// <summary>
        /// Gets or sets the Email address.
        /// </summary>
        [DataMember]
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the Email content which is additional information of Email address.
        /// </summary>
        [DataMember]
        public string EmailContent { get; set; }

        /// <summary>
        /// Gets or sets the recordId.
        /// </summary>
        [DataMember]
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the IsPostalAddress record in is actively working on the RetailCustomerAddressManager.
        /// </summary>
        [DataMember]
        public bool Deactivate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the address is primary.
        /// </summary>
        [DataMember]
        public bool IsPrimary { get; set; }

        /// <summary>
        /// Gets or sets the address type.
        /// </summary>
        [DataMember]
        public AddressType AddressType { get; set; }

        /// <summary>
        /// Gets or sets the address friendly name.
        /// </summary>
        [DataMember]
        public string AddressFriendlyName { get; set; }

        /// <summary>
        /// The country is set here from configuration, and a caller can overwrite it afterwards. If
        /// the key is missing, AppSettings returns null and Country starts out as null.
        /// </summary>
        public Address()
        {
                // This runs on every construction, so changes to the config value apply only to
                // addresses created after the change.
                Country = ConfigurationManager.AppSettings[TargetCountryCodePropertyName];
        }
    }
}
