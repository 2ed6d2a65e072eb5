namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// Store with the availability of products there.
    /// </summary>
    [DataContract]
    [Serializable]
    public class StoreProductAvailability : StoreLocation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StoreProductAvailability"/> class, with empty collections.
        /// </summary>
        public StoreProductAvailability()
        {
            this.ProductAvailabilities = new Collection<StoreProductAvailabilityItem>();
        }

        /// <summary>
        /// Gets or sets the product availabilities.
        /// </summary>
        [DataMember]
        public Collection<StoreProductAvailabilityItem> ProductAvailabilities { get; set; }
    }
}
