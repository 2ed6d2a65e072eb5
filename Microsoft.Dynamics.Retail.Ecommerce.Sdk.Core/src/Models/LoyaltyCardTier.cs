namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Tier of a loyalty card.
    /// </summary>
    [DataContract]
    [Serializable]
    public class LoyaltyCardTier
    {
        /// <summary>
        /// Gets or sets the loyalty tier record id.
        /// </summary>
        [DataMember]
        public long LoyaltyTierRecordId { get; set; }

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
        /// Gets or sets the start date as text.
        /// </summary>
        [DataMember]
        public string ValidFromFriendly { get; set; }

        /// <summary>
        /// Gets or sets the end date as text.
        /// </summary>
        [DataMember]
        public string ValidToFriendly { get; set; }
    }
}
