namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Type used for creating a sales order.
    /// </summary>
    [DataContract]
    public class CreateSalesOrderResponse : ServiceResponse
    {
        /// <summary>
        /// Remains null when no order was created, so a missing number together with errors marks a
        /// failed order.
        /// </summary>
        private string orderNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateSalesOrderResponse"/> class.
        /// </summary>
        public CreateSalesOrderResponse()
        {
        }

        /// <summary>
        /// Gets or sets the order number.
        /// </summary>
        [DataMember]
        public string OrderNumber
        {
            get { return this.orderNumber; }
            set { this.orderNumber = value; }
        }
    }
}
