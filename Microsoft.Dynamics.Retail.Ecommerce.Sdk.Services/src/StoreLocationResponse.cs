namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Represents a response containing nearby stores.
    /// </summary>
    [DataContract]
    public class StoreLocationResponse : ServiceResponse
    {
        /// <summary>
        /// Gets or sets the stores; null when the call failed.
        /// </summary>
        [DataMember]
        public Collection<StoreLocation> Stores { get; set; }
    }
}
