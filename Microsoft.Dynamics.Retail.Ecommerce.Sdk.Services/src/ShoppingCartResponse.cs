namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Represents a response containing a shopping cart.
    /// </summary>
    [DataContract]
    public class ShoppingCartResponse : ServiceResponse
    {
        /// <summary>
        /// Gets or sets the shopping cart; null when the call failed.
        /// </summary>
        [DataMember]
        public ShoppingCart ShoppingCart { get; set; }
    }
}
