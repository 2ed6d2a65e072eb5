namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Response object for setting and getting delivery preferences.
    /// </summary>
    [DataContract]
    public class DeliveryPreferenceResponse : ServiceResponse
    {
        /// <summary>
        /// Null until the service assigns preferences; both the get and set operations return them
        /// through this field.
        /// </summary>
        private CartDeliveryPreferences cartDeliveryPreferences;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryPreferenceResponse" /> class.
        /// </summary>
        public DeliveryPreferenceResponse()
        {
        }

        /// <summary>
        /// Gets or sets the cart delivery preferences.
        /// </summary>
        [DataMember]
        public CartDeliveryPreferences CartDeliveryPreferences
        {
            get { return this.cartDeliveryPreferences; }
            set { this.cartDeliveryPreferences = value; }
        }
    }
}
