namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// Delivery options of a cart line.
    /// </summary>
    [DataContract]
    [Serializable]
    public class LineDeliveryOption
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LineDeliveryOption"/> class.
        /// </summary>
        /// <param name="lineId">The line id.</param>
        /// <param name="deliveryOptions">The delivery options.</param>
        public LineDeliveryOption(string lineId, Collection<DeliveryOption> deliveryOptions)
        {
            this.LineId = lineId;
            this.DeliveryOptions = deliveryOptions;
        }

        /// <summary>
        /// Gets or sets the line id.
        /// </summary>
        [DataMember]
        public string LineId { get; set; }

        /// <summary>
        /// Gets or sets the delivery options.
        /// </summary>
        [DataMember]
        public Collection<DeliveryOption> DeliveryOptions { get; set; }
    }
}
