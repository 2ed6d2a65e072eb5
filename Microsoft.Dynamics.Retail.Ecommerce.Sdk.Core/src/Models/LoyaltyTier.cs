namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Loyalty tier.
    /// </summary>
    [DataContract]
    [Serializable]
    public class LoyaltyTier
    {
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        [DataMember]
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the tier id.
        /// </summary>
        [DataMember]
        public string TierId { get; set; }

        /// <summary>
        /// Gets or sets the tier level.
        /// </summary>
        [DataMember]
        public decimal TierLevel { get; set; }
    }
}
