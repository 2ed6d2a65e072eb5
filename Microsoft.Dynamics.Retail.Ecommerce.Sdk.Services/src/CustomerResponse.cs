namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Represents a response containing a customer.
    /// </summary>
    [DataContract]
    public class CustomerResponse : ServiceResponse
    {
        /// <summary>
        /// Stays null until a customer is found and assigned; callers should check HasErrors first.
        /// </summary>
        private Customer customer;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerResponse"/> class.
        /// </summary>
        public CustomerResponse()
        {
        }

        /// <summary>
        /// Gets or sets the customer.
        /// </summary>
        [DataMember]
        public Customer Customer
        {
            get { return this.customer; }
            set { this.customer = value; }
        }
    }
}
