namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Represents a response containing the sales orders of a customer.
    /// </summary>
    [DataContract]
    public class SalesOrderCollectionResponse : ServiceResponse
    {
        /// <summary>
        /// Gets or sets the sales orders; null when the call failed.
        /// </summary>
        [DataMember]
        public Collection<SalesOrder> SalesOrders { get; set; }
    }
}
