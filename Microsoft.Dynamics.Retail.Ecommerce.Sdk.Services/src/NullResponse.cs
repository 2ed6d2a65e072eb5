namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Type used by service methods that do not need to return any data.
    /// </summary>
    [DataContract]
    public class NullResponse : ServiceResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NullResponse"/> class.
        /// </summary>
        public NullResponse()
        {
        }
    }
}
