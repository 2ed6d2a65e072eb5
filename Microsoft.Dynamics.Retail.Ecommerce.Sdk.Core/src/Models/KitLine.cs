namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A chosen kit component.
    /// </summary>
    [DataContract]
    [Serializable]
    public class KitLine
    {
        /// <summary>
        /// Gets or sets the kit line id.
        /// </summary>
        [DataMember]
        public long LineId { get; set; }

        /// <summary>
        /// Gets or sets the component product id.
        /// </summary>
        [DataMember]
        public long ProductId { get; set; }
    }
}
