namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Cart header delivery information.
    /// </summary>
    [DataContract]
    [Serializable]
    public class CartDeliveryPreferences
    {
        /// <summary>
        /// Gets or sets header delivery method.
        /// </summary>
        [DataMember]
        public IEnumerable<DeliveryPreferenceType> HeaderDeliveryPreferenceTypes { get; set; }

        /// <summary>
        /// Gets or sets line delivery methods.
        /// </summary>
        [DataMember]
        public IEnumerable<LineDeliveryPreference> LineDeliveryPreferences { get; set; }
    }
}
