// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    using System;
    using System.Collections.Generic;

    /// <summary>A loyalty card with its groups and point balances.</summary>
    public class LoyaltyCard
    {
        public string CardNumber { get; set; }
        public int CardTenderType { get; set; }

        /// <summary>The owner's account number (null if anonymous).</summary>
        public string CustomerAccount { get; set; }

        public long PartyRecordId { get; set; }
        public long RecordId { get; set; }
        public IList<LoyaltyGroup> LoyaltyGroups { get; set; } = new List<LoyaltyGroup>();
        public IList<LoyaltyRewardPoint> RewardPoints { get; set; } = new List<LoyaltyRewardPoint>();
    }

    /// <summary>A loyalty group.</summary>
    public class LoyaltyGroup
    {
        public string Description { get; set; }
        public string Name { get; set; }
        public long RecordId { get; set; }
        public IList<LoyaltyCardTier> LoyaltyCardTiers { get; set; } = new List<LoyaltyCardTier>();
        public IList<LoyaltyTier> LoyaltyTiers { get; set; } = new List<LoyaltyTier>();
    }

    /// <summary>A tier of a loyalty group.</summary>
    public class LoyaltyTier
    {
        public string Description { get; set; }
        public long RecordId { get; set; }
        public string TierId { get; set; }
        public decimal TierLevel { get; set; }
    }

    /// <summary>A tier a card holds.</summary>
    public class LoyaltyCardTier
    {
        public long LoyaltyTierRecordId { get; set; }
        public long RecordId { get; set; }
        public string TierId { get; set; }
        public DateTimeOffset ValidFrom { get; set; }
        public DateTimeOffset ValidTo { get; set; }
    }

    /// <summary>A reward point kind and a card's balance of it.</summary>
    public class LoyaltyRewardPoint
    {
        /// <summary>The issued - used - expired points.</summary>
        public decimal ActivePoints { get; set; }

        public string Description { get; set; }
        public int ExpirationTimeValue { get; set; }
        public decimal ExpiredPoints { get; set; }
        public bool IsRedeemable { get; set; }
        public decimal IssuedPoints { get; set; }
        public long RecordId { get; set; }
        public int RedeemRanking { get; set; }
        public string RewardPointCurrency { get; set; }
        public string RewardPointId { get; set; }
        public int RewardPointType { get; set; }
        public decimal UsedPoints { get; set; }
    }

    /// <summary>The kind of a loyalty card transaction.</summary>
    public enum LoyaltyRewardPointEntryType
    {
        /// <summary>Points earned.</summary>
        Earn = 1,

        /// <summary>Points redeemed.</summary>
        Redeem = 2,

        /// <summary>Points expired.</summary>
        Expire = 3,
    }

    /// <summary>A loyalty card transaction.</summary>
    public class LoyaltyCardTransaction
    {
        public string ChannelName { get; set; }

        /// <summary>The entry time (UTC).</summary>
        public DateTime EntryDateTime { get; set; }

        /// <summary>The expiration date (UTC).</summary>
        public DateTime ExpirationDate { get; set; }

        public LoyaltyRewardPointEntryType EntryType { get; set; }

        /// <summary>The points (negative for redeem and expire).</summary>
        public decimal RewardPointAmountQuantity { get; set; }

        public string TransactionId { get; set; }
    }
}
