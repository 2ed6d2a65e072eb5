namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Type to hold a collection of countries.
    /// </summary>
    [DataContract]
    public sealed class CountryInfoResponse : ServiceResponse
    {
        /// <summary>
        /// Left null by the constructor, so a failed request may send no country list at all
        /// instead of an empty one.
        /// </summary>
        private IEnumerable<CountryInfo> countries;

        /// <summary>
        /// Initializes a new instance of the <see cref="CountryInfoResponse"/> class.
        /// </summary>
        public CountryInfoResponse()
        {
        }

        /// <summary>
        /// Gets the collection of countries.
        /// </summary>
        [DataMember]
        public IEnumerable<CountryInfo> Countries
        {
            get { return this.countries; }
            // Internal setter: only this assembly fills the countries.
            internal set { this.countries = value; }
        }
    }
}
