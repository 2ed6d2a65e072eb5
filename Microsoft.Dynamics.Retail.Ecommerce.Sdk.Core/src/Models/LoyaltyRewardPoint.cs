namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Loyalty reward point balance.
    /// </summary>
    [DataContract]
    [Serializable]
    public class LoyaltyRewardPoint
    {
        /// <summary>
        /// Gets or sets the active points.
        /// </summary>
        [DataMember]
        public decimal ActivePoints { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the expiration time value.
        /// </summary>
        [DataMember]
        public int ExpirationTimeValue { get; set; }

        /// <summary>
        /// Gets or sets the expired points.
        /// </summary>
        [DataMember]
        public decimal ExpiredPoints { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the points are redeemable.
        /// </summary>
        [DataMember]
        public bool IsRedeemable { get; set; }

        /// <summary>
        /// Gets or sets the issued points.
        /// </summary>
        [DataMember]
        public decimal IssuedPoints { get; set; }

        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        [DataMember]
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the redeem ranking.
        /// </summary>
        [DataMember]
        public int RedeemRanking { get; set; }

        /// <summary>
        /// Gets or sets the reward point currency.
        /// </summary>
        [DataMember]
        public string RewardPointCurrency { get; set; }

        /// <summary>
        /// Gets or sets the reward point id.
        /// </summary>
        [DataMember]
        public string RewardPointId { get; set; }

        /// <summary>
        /// Gets or sets the reward point type.
        /// </summary>
        [DataMember]
        public int RewardPointType { get; set; }

        /// <summary>
        /// Gets or sets the used points.
        /// </summary>
        [DataMember]
        public decimal UsedPoints { get; set; }
    }
}
