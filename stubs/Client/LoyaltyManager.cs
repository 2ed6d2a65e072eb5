// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.Client
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>Loyalty cards; balances are summed from the cards' transactions.</summary>
    public class LoyaltyManager
    {
        private readonly CommerceRuntime runtime;

        private LoyaltyManager(CommerceRuntime runtime)
        {
            this.runtime = runtime;
        }

        /// <summary>Creates a manager.</summary>
        public static LoyaltyManager Create(CommerceRuntime runtime)
        {
            return new LoyaltyManager(runtime);
        }

        /// <summary>Issues a new card in the loyalty programme, in its lowest tier, with no points.</summary>
        public LoyaltyCard IssueLoyaltyCard(LoyaltyCard loyaltyCard)
        {
            lock (this.runtime.SyncRoot)
            {
                List<LoyaltyCardData> cards = this.runtime.Data.Loyalty.Cards;
                LoyaltyTier tier = this.runtime.Data.Loyalty.Groups.SelectMany(g => g.LoyaltyTiers).OrderBy(t => t.TierLevel).First();
                var card = new LoyaltyCardData
                {
                    CardNumber = string.Format(CultureInfo.InvariantCulture, "LC-{0:D4}", cards.Count + 1),
                    CardTenderType = loyaltyCard.CardTenderType,
                    CustomerAccount = loyaltyCard.CustomerAccount,
                    PartyRecordId = loyaltyCard.PartyRecordId,
                    RecordId = cards.Max(c => c.RecordId) + 1,
                    Tiers = { new LoyaltyCardTier { TierId = tier.TierId, ValidFrom = DateTimeOffset.UtcNow.Date, ValidTo = DateTimeOffset.UtcNow.Date.AddYears(1) } },
                };
                cards.Add(card);
                return this.Status(card);
            }
        }

        /// <summary>Gets a card with its groups, tiers and balances.</summary>
        public LoyaltyCard GetLoyaltyCardStatus(string loyaltyCardNumber)
        {
            return this.runtime.Sync(() => this.Status(this.Card(loyaltyCardNumber)));
        }

        /// <summary>Gets a customer's cards.</summary>
        public PagedResult<LoyaltyCard> GetCustomerLoyaltyCards(string customerAccountNumber, QueryResultSettings settings)
        {
            lock (this.runtime.SyncRoot)
            {
                var cards = this.runtime.Data.Loyalty.Cards.Where(c => c.CustomerAccount != null && string.Equals(c.CustomerAccount, customerAccountNumber, StringComparison.OrdinalIgnoreCase));
                return new PagedResult<LoyaltyCard>(cards.Select(this.Status).ToList(), settings);
            }
        }

        /// <summary>Gets a card's transactions of a reward point, newest first.</summary>
        public PagedResult<LoyaltyCardTransaction> GetLoyaltyCardTransactions(string loyaltyCardNumber, string rewardPointId, QueryResultSettings settings)
        {
            return this.runtime.Sync(() => new PagedResult<LoyaltyCardTransaction>(this.Transactions(this.Card(loyaltyCardNumber), rewardPointId).OrderByDescending(t => t.EntryDateTime).ToList(), settings));
        }

        /// <summary>Finds a card or throws.</summary>
        private LoyaltyCardData Card(string cardNumber)
        {
            return this.runtime.Data.Loyalty.Cards.FirstOrDefault(c => string.Equals(c.CardNumber, cardNumber, StringComparison.OrdinalIgnoreCase)) ?? throw CommerceRuntime.NotFound("Loyalty card", cardNumber);
        }

        /// <summary>A card's transactions of a reward point.</summary>
        private IEnumerable<LoyaltyCardTransaction> Transactions(LoyaltyCardData card, string rewardPointId)
        {
            return card.Transactions.Where(t => string.Equals(t.Key, rewardPointId, StringComparison.OrdinalIgnoreCase)).SelectMany(t => t.Value);
        }

        /// <summary>Makes a card with the programme's groups, the card's tiers and its balances per reward point.</summary>
        private LoyaltyCard Status(LoyaltyCardData card)
        {
            var result = new LoyaltyCard { CardNumber = card.CardNumber, CardTenderType = card.CardTenderType, CustomerAccount = card.CustomerAccount, PartyRecordId = card.PartyRecordId, RecordId = card.RecordId };
            foreach (LoyaltyGroup group in this.runtime.Data.Loyalty.Groups)
            {
                result.LoyaltyGroups.Add(new LoyaltyGroup
                {
                    Description = group.Description,
                    Name = group.Name,
                    RecordId = group.RecordId,
                    LoyaltyTiers = group.LoyaltyTiers.ToList(),
                    LoyaltyCardTiers = card.Tiers.Select((t, i) => (Tier: t, Index: i)).Join(group.LoyaltyTiers, c => c.Tier.TierId, g => g.TierId, (c, g) =>
                        new LoyaltyCardTier { RecordId = (card.RecordId * 100) + c.Index + 1, LoyaltyTierRecordId = g.RecordId, TierId = g.TierId, ValidFrom = c.Tier.ValidFrom, ValidTo = c.Tier.ValidTo }).ToList(),
                });
            }

            foreach (LoyaltyRewardPoint point in this.runtime.Data.Loyalty.RewardPoints)
            {
                var transactions = this.Transactions(card, point.RewardPointId).ToList();
                Func<LoyaltyRewardPointEntryType, decimal> sum = type => Math.Abs(transactions.Where(t => t.EntryType == type).Sum(t => t.RewardPointAmountQuantity));
                result.RewardPoints.Add(new LoyaltyRewardPoint
                {
                    RewardPointId = point.RewardPointId,
                    RecordId = point.RecordId,
                    Description = point.Description,
                    ExpirationTimeValue = point.ExpirationTimeValue,
                    IsRedeemable = point.IsRedeemable,
                    RedeemRanking = point.RedeemRanking,
                    RewardPointCurrency = point.RewardPointCurrency,
                    RewardPointType = point.RewardPointType,
                    IssuedPoints = sum(LoyaltyRewardPointEntryType.Earn),
                    UsedPoints = sum(LoyaltyRewardPointEntryType.Redeem),
                    ExpiredPoints = sum(LoyaltyRewardPointEntryType.Expire),
                    ActivePoints = sum(LoyaltyRewardPointEntryType.Earn) - sum(LoyaltyRewardPointEntryType.Redeem) - sum(LoyaltyRewardPointEntryType.Expire),
                });
            }

            return result;
        }
    }
}
