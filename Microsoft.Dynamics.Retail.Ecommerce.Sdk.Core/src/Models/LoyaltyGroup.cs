namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// Loyalty group.
    /// </summary>
    [DataContract]
    [Serializable]
    public class LoyaltyGroup
    {
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        [DataMember]
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the tiers of the card.
        /// </summary>
        [DataMember]
        public Collection<LoyaltyCardTier> LoyaltyCardTiers { get; set; }

        /// <summary>
        /// Gets or sets the tiers of the group.
        /// </summary>
        [DataMember]
        public Collection<LoyaltyTier> LoyaltyTiers { get; set; }
    }
}
