namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Address of a store.
    /// </summary>
    [DataContract]
    [Serializable]
    public class StoreAddress : Address
    {
        /// <summary>
        /// Gets or sets the store id.
        /// </summary>
        [DataMember]
        public string StoreId { get; set; }
    }
}
