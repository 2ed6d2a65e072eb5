namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Represents a response containing a sales order.
    /// </summary>
    [DataContract]
    public class SalesOrderResponse : ServiceResponse
    {
        /// <summary>
        /// Gets or sets the sales order; null when the call failed.
        /// </summary>
        [DataMember]
        public SalesOrder SalesOrder { get; set; }
    }
}
