namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// State or province of a country.
    /// </summary>
    [DataContract]
    [Serializable]
    public class StateProvinceInfo
    {
        /// <summary>
        /// Gets or sets the country (region) code.
        /// </summary>
        [DataMember]
        public string CountryCode { get; set; }

        /// <summary>
        /// Gets or sets the state id.
        /// </summary>
        [DataMember]
        public string StateId { get; set; }

        /// <summary>
        /// Gets or sets the state name.
        /// </summary>
        [DataMember]
        public string StateName { get; set; }
    }
}
