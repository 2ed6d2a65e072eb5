namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Delivery preferences of a cart line.
    /// </summary>
    [DataContract]
    [Serializable]
    public class LineDeliveryPreference
    {
        /// <summary>
        /// Gets or sets the line id.
        /// </summary>
        [DataMember]
        public string LineId { get; set; }

        /// <summary>
        /// Gets or sets the delivery preferences.
        /// </summary>
        [DataMember]
        public IEnumerable<DeliveryPreferenceType> DeliveryPreferenceTypes { get; set; }
    }
}
