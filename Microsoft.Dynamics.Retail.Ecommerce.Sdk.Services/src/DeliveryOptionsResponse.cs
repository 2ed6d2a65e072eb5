namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Type used to hold a response from the GetDeliveryOptions service method.
    /// </summary>
    [DataContract]
    public class DeliveryOptionsResponse : ServiceResponse
    {
        /// <summary>
        /// Both collections can be null: the constructors pass null straight through, unlike the
        /// Set methods below.
        /// </summary>
        private Collection<DeliveryOption> deliveryOptions;
        private Collection<LineDeliveryOption> lineDeliveryOptions;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryOptionsResponse"/> class.
        /// </summary>
        public DeliveryOptionsResponse()
            : this(null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryOptionsResponse"/> class.
        /// </summary>
        /// <param name="deliveryOptions">The delivery options.</param>
        public DeliveryOptionsResponse(Collection<DeliveryOption> deliveryOptions)
            : this(deliveryOptions, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryOptionsResponse" /> class.
        /// </summary>
        /// <param name="lineDeliveryOptions">The line delivery options.</param>
        public DeliveryOptionsResponse(Collection<LineDeliveryOption> lineDeliveryOptions)
            : this(null, lineDeliveryOptions)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryOptionsResponse"/> class.
        /// </summary>
        /// <param name="deliveryOptions">The delivery options.</param>
        /// <param name="lineDeliveryOptions">The line delivery options.</param>
        public DeliveryOptionsResponse(Collection<DeliveryOption> deliveryOptions, Collection<LineDeliveryOption> lineDeliveryOptions)
        {
            // No null substitution here, so whichever argument was omitted stays null on the
            // response.
            this.DeliveryOptions = deliveryOptions;
            this.LineDeliveryOptions = lineDeliveryOptions;
        }

        /// <summary>
        /// Sets the responses delivery options.
        /// </summary>
        /// <param name="deliveryMethods">The delivery options.</param>
        public void SetDeliveryOptions(Collection<DeliveryOption> deliveryMethods)
        {
            // A null argument becomes an empty collection, so after this call DeliveryOptions is
            // never null.
            this.DeliveryOptions = deliveryMethods ?? new Collection<DeliveryOption>();
        }

        /// <summary>
        /// Sets the response's delivery options which can be set per line.
        /// </summary>
        /// <param name="itemDeliveryMethods">The line delivery options.</param>
        public void SetLineDeliveryOptions(Collection<LineDeliveryOption> itemDeliveryMethods)
        {
            // Same null-to-empty rule as SetDeliveryOptions, applied to the per-line options.
            this.LineDeliveryOptions = itemDeliveryMethods ?? new Collection<LineDeliveryOption>();
        }

        /// <summary>
        /// Gets or set the list of delivery options.
        /// </summary>
        [DataMember]
        public Collection<DeliveryOption> DeliveryOptions
        {
            get { return this.deliveryOptions; }
            // Private setter: outside the class the lists change only through the constructors or
            // the Set methods.
            private set { this.deliveryOptions = value; }
        }

        /// <summary>
        /// Gets or sets the list of line delivery options. A delivery option can be set per line.
        /// </summary>
        [DataMember]
        public Collection<LineDeliveryOption> LineDeliveryOptions
        {
            get { return this.lineDeliveryOptions; }
            private set { this.lineDeliveryOptions = value; }
        }
    }
}
