namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Represents a response containing nearby stores with the availability of products.
    /// </summary>
    [DataContract]
    public class StoreProductAvailabilityResponse : ServiceResponse
    {
        /// <summary>
        /// Gets or sets the stores with product availability; null when the call failed.
        /// </summary>
        [DataMember]
        public Collection<StoreProductAvailability> Stores { get; set; }
    }
}
