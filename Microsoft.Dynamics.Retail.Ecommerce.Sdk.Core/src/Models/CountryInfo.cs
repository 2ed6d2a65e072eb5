namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Country (region) information entity.
    /// </summary>
    [DataContract]
    [Serializable]
    public class CountryInfo
    {
        /// <summary>
        /// Gets or sets the country (region) code.
        /// </summary>
        [DataMember]
        public string CountryCode { get; set; }

        /// <summary>
        /// Gets or sets the country (region) name.
        /// </summary>
        [DataMember]
        public string CountryName { get; set; }
    }
}
