namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using DataModel = Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Models = Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// LoyaltyMapper class.
    /// </summary>
    public static class LoyaltyMapper
    {
        /// <summary>
        /// Converts a <see cref="DataModel.LoyaltyCard"/> read model to loyalty card view model.
        /// </summary>
        /// <param name="loyaltyCard">The source member model instance.</param>
        /// <returns>The destination member view model instance.</returns>
        internal static Models.LoyaltyCard ConvertToViewModel(DataModel.LoyaltyCard loyaltyCard)
        {
            // Unlike most overloads here, a null card maps to null instead of throwing.
            if (loyaltyCard == null)
            {
                return null;
            }

            Models.LoyaltyCard loyaltyCardView = new Models.LoyaltyCard
            {
                CardNumber = loyaltyCard.CardNumber,
                CardTenderType = loyaltyCard.CardTenderType,
                CustomerAccount = loyaltyCard.CustomerAccount,
                LoyaltyGroups = LoyaltyMapper.ConvertToViewModel(loyaltyCard.LoyaltyGroups),
                PartyRecordId = loyaltyCard.PartyRecordId,
                RecordId = loyaltyCard.RecordId,
                RewardPoints = LoyaltyMapper.ConvertToViewModel(loyaltyCard.RewardPoints),
            };
            return loyaltyCardView;
        }

        /// <summary>
        /// Converts a <see cref="DataModel.LoyaltyCard"/> read model to loyalty card view model.
        /// </summary>
        /// <param name="loyaltyCardCollection">The source member model instance.</param>
        /// <returns>The destination member view model instance.</returns>
        internal static ReadOnlyCollection<Models.LoyaltyCard> ConvertToViewModel(ReadOnlyCollection<DataModel.LoyaltyCard> loyaltyCardCollection)
        {
            var collection = new List<Models.LoyaltyCard>();
            // A null collection throws NullReferenceException here, and null cards in it become
            // null entries.
            foreach (DataModel.LoyaltyCard loyaltyCard in loyaltyCardCollection)
            {
                collection.Add(ConvertToViewModel(loyaltyCard));
            }

            return collection.AsReadOnly();
        }

        /// <summary>
        /// Converts a <see cref="DataModel.LoyaltyGroup"/> read model to loyalty group view model.
        /// </summary>
        /// <param name="loyaltyGroup">The source loyalty group model instance.</param>
        /// <returns>The destination loyalty group view model instance.</returns>
        internal static Models.LoyaltyGroup ConvertToViewModel(DataModel.LoyaltyGroup loyaltyGroup)
        {
            // Null groups map to null entries, while their tier and reward point collections must
            // not be null or the nested overloads throw.
            if (loyaltyGroup == null)
            {
                return null;
            }

            Models.LoyaltyGroup loyaltyGroupView = new Models.LoyaltyGroup
            {
                Description = loyaltyGroup.Description,
                LoyaltyCardTiers = LoyaltyMapper.ConvertToViewModel(loyaltyGroup.LoyaltyCardTiers),
                LoyaltyTiers = LoyaltyMapper.ConvertToViewModel(loyaltyGroup.LoyaltyTiers),
                Name = loyaltyGroup.Name,
                RecordId = loyaltyGroup.RecordId,
            };

            return loyaltyGroupView;
        }

        /// <summary>
        /// Converts a <see cref="DataModel.LoyaltyGroup"/> read model collection to loyalty group view model collection.
        /// </summary>
        /// <param name="loyaltyGroupCollection">The source loyalty group model collection.</param>
        /// <returns>The destination loyalty group view model collection.</returns>
        internal static Collection<Models.LoyaltyGroup> ConvertToViewModel(IList<DataModel.LoyaltyGroup> loyaltyGroupCollection)
        {
            if (loyaltyGroupCollection == null)
            {
                throw new ArgumentNullException("loyaltyGroupCollection");
            }

            Collection<Models.LoyaltyGroup> collection = new Collection<Models.LoyaltyGroup>();

            foreach (DataModel.LoyaltyGroup loyaltyGroup in loyaltyGroupCollection)
            {
                collection.Add(ConvertToViewModel(loyaltyGroup));
            }

            return collection;
        }

        /// <summary>
        /// Converts a <see cref="DataModel.LoyaltyCardTier"/> to loyalty card tier view model.
        /// </summary>
        /// <param name="loyaltyCardTier">The source loyalty card tier model instance.</param>
        /// <returns>The destination loyalty card tier view model instance.</returns>
        internal static Models.LoyaltyCardTier ConvertToViewModel(DataModel.LoyaltyCardTier loyaltyCardTier)
        {
            // Throws on a null tier, so one null entry in a card tier list fails the whole group
            // conversion.
            if (loyaltyCardTier == null)
            {
                throw new ArgumentNullException("loyaltyCardTier");
            }

            // The "d" short date pattern of the invariant culture gives month/day/year, so 5 March
            // 2024 prints as 03/05/2024 whatever the store culture.
            string validFromFriendly = string.Format(CultureInfo.InvariantCulture, "{0:d}", loyaltyCardTier.ValidFrom);
            string validToFriendly = string.Format(CultureInfo.InvariantCulture, "{0:d}", loyaltyCardTier.ValidTo);

            Models.LoyaltyCardTier loyaltyCardTierView = new Models.LoyaltyCardTier
            {
                LoyaltyTierRecordId = loyaltyCardTier.LoyaltyTierRecordId,
                RecordId = loyaltyCardTier.RecordId,
                TierId = loyaltyCardTier.TierId,
                ValidFromFriendly = validFromFriendly,
                ValidToFriendly = validToFriendly,
            };

            return loyaltyCardTierView;
        }

        /// <summary>
        /// Converts a <see cref="DataModel.LoyaltyCardTier"/> read model collection to loyalty card tier view model collection.
        /// </summary>
        /// <param name="loyaltyCardTierCollection">The source loyalty card tier model collection.</param>
        /// <returns>The destination loyalty card tier view model collection.</returns>
        internal static Collection<Models.LoyaltyCardTier> ConvertToViewModel(IList<DataModel.LoyaltyCardTier> loyaltyCardTierCollection)
        {
            if (loyaltyCardTierCollection == null)
            {
                throw new ArgumentNullException("loyaltyCardTierCollection");
            }

            Collection<Models.LoyaltyCardTier> collection = new Collection<Models.LoyaltyCardTier>();

            foreach (DataModel.LoyaltyCardTier loyaltyCardTier in loyaltyCardTierCollection)
            {
                collection.Add(ConvertToViewModel(loyaltyCardTier));
            }

            return collection;
        }

        /// <summary>
        /// Converts a <see cref="DataModel.LoyaltyTier"/> read model to loyalty tier view model.
        /// </summary>
        /// <param name="loyaltyTier">The source loyalty tier model instance.</param>
        /// <returns>The destination loyalty tier view model instance.</returns>
        internal static Models.LoyaltyTier ConvertToViewModel(DataModel.LoyaltyTier loyaltyTier)
        {
            if (loyaltyTier == null)
            {
                throw new ArgumentNullException("loyaltyTier");
            }

            Models.LoyaltyTier loyaltyTierView = new Models.LoyaltyTier
            {
                Description = loyaltyTier.Description,
                RecordId = loyaltyTier.RecordId,
                TierId = loyaltyTier.TierId,
                TierLevel = loyaltyTier.TierLevel,
            };

            return loyaltyTierView;
        }

        /// <summary>
        /// Converts a <see cref="DataModel.LoyaltyTier"/> read model collection to loyalty tier view mode collection.
        /// </summary>
        /// <param name="loyaltyTierCollection">The source loyalty tier model collection.</param>
        /// <returns>The destination loyalty tier view model collection.</returns>
        internal static Collection<Models.LoyaltyTier> ConvertToViewModel(IList<DataModel.LoyaltyTier> loyaltyTierCollection)
        {
            if (loyaltyTierCollection == null)
            {
                throw new ArgumentNullException("loyaltyTierCollection");
            }

            Collection<Models.LoyaltyTier> collection = new Collection<Models.LoyaltyTier>();

            foreach (DataModel.LoyaltyTier loyaltyTier in loyaltyTierCollection)
            {
                collection.Add(ConvertToViewModel(loyaltyTier));
            }

            return collection;
        }

        /// <summary>
        /// Converts a <see cref="DataModel.LoyaltyRewardPoint"/> read model collection to loyalty reward point view model collection.
        /// </summary>
        /// <param name="loyaltyRewardPoint">The source loyalty reward point model.</param>
        /// <returns>The destination loyalty reward point view model.</returns>
        internal static Models.LoyaltyRewardPoint ConvertToViewModel(DataModel.LoyaltyRewardPoint loyaltyRewardPoint)
        {
            if (loyaltyRewardPoint == null)
            {
                throw new ArgumentNullException("loyaltyRewardPoint");
            }

            Models.LoyaltyRewardPoint loyaltyRewardPointView = new Models.LoyaltyRewardPoint
            {
                ActivePoints = loyaltyRewardPoint.ActivePoints,
                Description = loyaltyRewardPoint.Description,
                ExpirationTimeValue = loyaltyRewardPoint.ExpirationTimeValue,
                ExpiredPoints = loyaltyRewardPoint.ExpiredPoints,
                IsRedeemable = loyaltyRewardPoint.IsRedeemable,
                IssuedPoints = loyaltyRewardPoint.IssuedPoints,
                RecordId = loyaltyRewardPoint.RecordId,
                RedeemRanking = loyaltyRewardPoint.RedeemRanking,
                RewardPointCurrency = loyaltyRewardPoint.RewardPointCurrency,
                RewardPointId = loyaltyRewardPoint.RewardPointId,
                RewardPointType = loyaltyRewardPoint.RewardPointType,
                UsedPoints = loyaltyRewardPoint.UsedPoints,
            };

            return loyaltyRewardPointView;
        }

        /// <summary>
        /// Converts a <see cref="DataModel.LoyaltyRewardPoint"/> read model collection to loyalty reward point view model collection.
        /// </summary>
        /// <param name="loyaltyRewardPointCollection">The source loyalty reward point model collection.</param>
        /// <returns>The destination loyalty reward point view model collection.</returns>
        internal static IList<Models.LoyaltyRewardPoint> ConvertToViewModel(IList<DataModel.LoyaltyRewardPoint> loyaltyRewardPointCollection)
        {
            if (loyaltyRewardPointCollection == null)
            {
                throw new ArgumentNullException("loyaltyRewardPointCollection");
            }

            Collection<Models.LoyaltyRewardPoint> collection = new Collection<Models.LoyaltyRewardPoint>();

            // Null reward points are skipped here, whereas null tiers in the other collections
            // throw.
            foreach (DataModel.LoyaltyRewardPoint loyaltyRewardPoint in loyaltyRewardPointCollection)
            {
                if (loyaltyRewardPoint != null)
                {
                    collection.Add(ConvertToViewModel(loyaltyRewardPoint));
                }
            }

            return collection;
        }

        /// <summary>
        /// Converts a <see cref="DataModel.LoyaltyCardTransaction"/> read model to loyalty card transaction view model.
        /// </summary>
        /// <param name="loyaltyCardTransaction">The source loyalty card transaction instance.</param>
        /// <returns>The destination loyalty card transaction view models instance.</returns>
        internal static Models.LoyaltyCardTransaction ConvertToViewModel(DataModel.LoyaltyCardTransaction loyaltyCardTransaction)
        {
            if (loyaltyCardTransaction == null)
            {
                throw new ArgumentNullException("loyaltyCardTransaction");
            }

            // A channel manager and channel configuration are fetched for every transaction, so
            // converting a list repeats this lookup per item.
            var channelManager = ChannelManager.Create(CrtUtilities.GetCommerceRuntime());
            string timeZoneInfoId = channelManager.GetChannelConfiguration().TimeZoneInfoId;
            DateTime entryDate;
            DateTime expirationDate;
            // Without a configured time zone the stored UTC values are shown unchanged.
            if (!string.IsNullOrWhiteSpace(timeZoneInfoId))
            {
                // FindSystemTimeZoneById throws when the id is not a time zone known to the
                // server.
                TimeZoneInfo storeTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneInfoId);
                // ConvertTimeFromUtc throws ArgumentException if the value's Kind is Local.
                entryDate = TimeZoneInfo.ConvertTimeFromUtc(loyaltyCardTransaction.EntryDateTime, storeTimeZone);
                expirationDate = TimeZoneInfo.ConvertTimeFromUtc(loyaltyCardTransaction.ExpirationDate, storeTimeZone);
            }
            else
            {
                entryDate = loyaltyCardTransaction.EntryDateTime;
                expirationDate = loyaltyCardTransaction.ExpirationDate;
            }

            // EntryDate, EntryTime and ExpirationDateFriendly use the store time zone and the
            // current thread culture.
            Models.LoyaltyCardTransaction loyaltyCardTransactionView = new Models.LoyaltyCardTransaction
            {
                ChannelName = loyaltyCardTransaction.ChannelName,
                EntryDate = entryDate.ToString(),
                EntryTime = entryDate.ToShortTimeString(),
                EntryTypeFriendly = loyaltyCardTransaction.EntryType.ToString(),
                ExpirationDateFriendly = expirationDate.ToString(),
                RewardPointAmountQuantity = loyaltyCardTransaction.RewardPointAmountQuantity,
                TransactionId = loyaltyCardTransaction.TransactionId,
            };

            return loyaltyCardTransactionView;
        }

        /// <summary>
        /// Converts a <see cref="DataModel.LoyaltyCardTransaction"/> read model collection to loyalty card transaction view model collection.
        /// </summary>
        /// <param name="loyaltyCardTransactions">The source loyalty card transaction instance.</param>
        /// <returns>The destination loyalty card transaction view model collection.</returns>
        internal static ReadOnlyCollection<Models.LoyaltyCardTransaction> ConvertToViewModel(ReadOnlyCollection<DataModel.LoyaltyCardTransaction> loyaltyCardTransactions)
        {
            var collection = new List<Models.LoyaltyCardTransaction>();
            foreach (DataModel.LoyaltyCardTransaction loyaltyCardTransaction in loyaltyCardTransactions)
            {
                collection.Add(ConvertToViewModel(loyaltyCardTransaction));
            }

            return collection.AsReadOnly();
        }

        /// <summary>
        /// Converts a paged result read model to loyalty card transaction read only view model collection.
        /// </summary>
        /// <param name="pagedResult">The source loyalty card transaction instance.</param>
        /// <returns>The destination loyalty card transaction view model collection.</returns>
        internal static ReadOnlyCollection<Models.LoyaltyCardTransaction> ConvertToViewModel(PagedResult<DataModel.LoyaltyCardTransaction> pagedResult)
        {
            // Only the current page of results is converted; paging details of the result are
            // dropped.
            return ConvertToViewModel(pagedResult.Results);
        }
    }
}
