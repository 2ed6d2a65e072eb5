namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Shipping address of a cart line.
    /// </summary>
    [DataContract]
    [Serializable]
    public class SelectedLineShippingInfo
    {
        /// <summary>
        /// Gets or sets the line id.
        /// </summary>
        [DataMember]
        public string LineId { get; set; }

        /// <summary>
        /// Gets or sets the address to ship to.
        /// </summary>
        [DataMember]
        public Address ShipToAddress { get; set; }
    }
}
