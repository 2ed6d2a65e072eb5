namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// Loyalty card.
    /// </summary>
    [DataContract]
    [Serializable]
    public class LoyaltyCard
    {
        /// <summary>
        /// Gets or sets the card number.
        /// </summary>
        [DataMember]
        public string CardNumber { get; set; }

        /// <summary>
        /// Gets or sets the card tender type.
        /// </summary>
        [DataMember]
        public int CardTenderType { get; set; }

        /// <summary>
        /// Gets or sets the customer account.
        /// </summary>
        [DataMember]
        public string CustomerAccount { get; set; }

        /// <summary>
        /// Gets or sets the party record id.
        /// </summary>
        [DataMember]
        public long PartyRecordId { get; set; }

        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        [DataMember]
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the loyalty groups.
        /// </summary>
        [DataMember]
        public Collection<LoyaltyGroup> LoyaltyGroups { get; set; }

        /// <summary>
        /// Gets or sets the reward points.
        /// </summary>
        [DataMember]
        public IList<LoyaltyRewardPoint> RewardPoints { get; set; }
    }
}
