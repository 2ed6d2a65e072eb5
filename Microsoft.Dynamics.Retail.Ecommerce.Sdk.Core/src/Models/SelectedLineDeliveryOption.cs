namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Delivery option selected for a cart line.
    /// </summary>
    [DataContract]
    [Serializable]
    public class SelectedLineDeliveryOption : SelectedDeliveryOption
    {
        /// <summary>
        /// Gets or sets the line id.
        /// </summary>
        [DataMember]
        public string LineId { get; set; }
    }
}
