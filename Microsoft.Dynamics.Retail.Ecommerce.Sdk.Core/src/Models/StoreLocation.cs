namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Store with its location.
    /// </summary>
    [DataContract]
    [Serializable]
    public class StoreLocation : StoreAddress
    {
        /// <summary>
        /// Gets or sets the channel id.
        /// </summary>
        [DataMember]
        public long ChannelId { get; set; }

        /// <summary>
        /// Gets or sets the store name.
        /// </summary>
        [DataMember]
        public string StoreName { get; set; }

        /// <summary>
        /// Gets or sets the distance from the searched point.
        /// </summary>
        [DataMember]
        public string Distance { get; set; }

        /// <summary>
        /// Gets or sets the inventory location id.
        /// </summary>
        [DataMember]
        public string InventoryLocationId { get; set; }

        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        [DataMember]
        public decimal Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        [DataMember]
        public decimal Longitude { get; set; }

        /// <summary>
        /// Gets or sets the postal address id.
        /// </summary>
        [DataMember]
        public long PostalAddressId { get; set; }
    }
}
