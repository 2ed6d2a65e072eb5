namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Loyalty card transaction.
    /// </summary>
    [DataContract]
    [Serializable]
    public class LoyaltyCardTransaction
    {
        /// <summary>
        /// Gets or sets the channel name.
        /// </summary>
        [DataMember]
        public string ChannelName { get; set; }

        /// <summary>
        /// Gets or sets the entry date.
        /// </summary>
        [DataMember]
        public string EntryDate { get; set; }

        /// <summary>
        /// Gets or sets the entry time.
        /// </summary>
        [DataMember]
        public string EntryTime { get; set; }

        /// <summary>
        /// Gets or sets the entry type.
        /// </summary>
        [DataMember]
        public string EntryTypeFriendly { get; set; }

        /// <summary>
        /// Gets or sets the expiration date.
        /// </summary>
        [DataMember]
        public string ExpirationDateFriendly { get; set; }

        /// <summary>
        /// Gets or sets the reward point amount.
        /// </summary>
        [DataMember]
        public decimal RewardPointAmountQuantity { get; set; }

        /// <summary>
        /// Gets or sets the transaction id.
        /// </summary>
        [DataMember]
        public string TransactionId { get; set; }
    }
}
