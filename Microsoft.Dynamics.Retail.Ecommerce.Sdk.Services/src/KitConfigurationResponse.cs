namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Represents a response containing kits setup information.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class KitConfigurationResponse : ServiceResponse
    {
        /// <summary>
        /// Not initialized, so it is null until kit setup information is assigned; callers should
        /// check for errors first.
        /// </summary>
        private KitConfigurationInformation kitConfigurationInformation;

        /// <summary>
        /// Initializes a new instance of the <see cref="KitConfigurationResponse"/> class.
        /// </summary>
        public KitConfigurationResponse()
        {
        }

        /// <summary>
        /// Gets or sets Kit configuration information.
        /// </summary>
        [DataMember]
        public KitConfigurationInformation KitConfigurationInformation
        {
            get { return this.kitConfigurationInformation; }
            set { this.kitConfigurationInformation = value; }
        }
    }
}
