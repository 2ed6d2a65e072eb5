namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Delivery option selected for a cart.
    /// </summary>
    [DataContract]
    [Serializable]
    public class SelectedDeliveryOption
    {
        /// <summary>
        /// Gets or sets the delivery mode id.
        /// </summary>
        [DataMember]
        public string DeliveryModeId { get; set; }

        /// <summary>
        /// Gets or sets the delivery preference (a <see cref="DeliveryPreferenceType"/> name).
        /// </summary>
        [DataMember]
        public string DeliveryPreferenceId { get; set; }

        /// <summary>
        /// Gets or sets the address to ship to.
        /// </summary>
        [DataMember]
        public Address CustomAddress { get; set; }

        /// <summary>
        /// Gets or sets the store to pick up from.
        /// </summary>
        [DataMember]
        public StoreAddress StoreAddress { get; set; }

        /// <summary>
        /// Gets or sets the e-mail for electronic delivery.
        /// </summary>
        [DataMember]
        public string ElectronicDeliveryEmail { get; set; }

        /// <summary>
        /// Gets or sets the e-mail content for electronic delivery.
        /// </summary>
        [DataMember]
        public string ElectronicDeliveryEmailContent { get; set; }
    }
}
