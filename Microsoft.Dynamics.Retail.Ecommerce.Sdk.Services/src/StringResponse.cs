namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Response object for getting a string.
    /// </summary>
    [DataContract]
    public class StringResponse : ServiceResponse
    {
        /// <summary>
        /// Null by default, which is distinct from an empty string returned by a successful call.
        /// </summary>
        private string value;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringResponse" /> class.
        /// </summary>
        public StringResponse()
        {
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [DataMember]
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }
}
