namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Map from a storefront user to a customer.
    /// </summary>
    [DataContract]
    [Serializable]
    public class UserCustomerMap
    {
        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        [DataMember]
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets the customer account number.
        /// </summary>
        [DataMember]
        public string CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the time the customer was verified.
        /// </summary>
        [DataMember]
        public DateTime CustomerVerifiedDateTime { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        [DataMember]
        public UserCustomerMapStatus Status { get; set; }
    }
}
