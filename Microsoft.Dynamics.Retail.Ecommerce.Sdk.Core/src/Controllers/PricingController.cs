namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Provides listing prices.
    /// </summary>
    public class PricingController : ControllerBase
    {
        /// <summary>
        /// Gets the prices of the listings active at the given date.
        /// </summary>
        /// <param name="listingIds">Listing identifiers.</param>
        /// <param name="channelId">Channel identifier; 0 for the current channel.</param>
        /// <param name="catalogId">Catalog identifier.</param>
        /// <param name="transactionDate">Date the prices are active at.</param>
        /// <param name="customerAccount">Customer account number.</param>
        /// <param name="affiliationLoyaltyTierIds">Affiliation loyalty tier identifiers to apply.</param>
        /// <returns>One price per known listing.</returns>
        public virtual IEnumerable<ListingPrice> GetActiveListingPrice(IEnumerable<long> listingIds, long channelId, long? catalogId, DateTime transactionDate, string customerAccount, IEnumerable<long> affiliationLoyaltyTierIds)
        {
            PricingManager manager = PricingManager.Create(CrtUtilities.GetCommerceRuntime());
            IEnumerable<AffiliationLoyaltyTier> tiers = (affiliationLoyaltyTierIds ?? Enumerable.Empty<long>())
                .Select(id => new AffiliationLoyaltyTier { AffiliationId = id, AffiliationType = RetailAffiliationType.General })
                .ToList();
            string culture = this.Configuration.GetCurrentCulture();

            return manager.GetProductPrices(channelId, catalogId, listingIds, transactionDate, customerAccount, tiers)
                .Select(p => new ListingPrice
                {
                    ListingId = p.ProductId,
                    BasePrice = p.BasePrice,
                    BasePriceWithCurrency = Utilities.ToCurrencyString(p.BasePrice, culture),
                    AdjustedPrice = p.AdjustedPrice,
                    AdjustedPriceWithCurrency = Utilities.ToCurrencyString(p.AdjustedPrice, culture),
                    DiscountedPrice = p.DiscountedPrice,
                    DiscountedPriceWithCurrency = Utilities.ToCurrencyString(p.DiscountedPrice, culture),
                })
                .ToList();
        }

        /// <summary>
        /// Gets the current price and discount of each listing on its own, independent of any cart.
        /// </summary>
        /// <param name="listingIds">Listing identifiers.</param>
        /// <param name="channelId">Channel identifier; 0 for the current channel.</param>
        /// <param name="catalogId">Catalog identifier.</param>
        /// <param name="customerAccount">Customer account number.</param>
        /// <param name="affiliationLoyaltyTierIds">Affiliation loyalty tier identifiers to apply.</param>
        /// <returns>One price per known listing.</returns>
        public virtual IEnumerable<ListingPrice> GetIndependentProductPriceDiscount(IEnumerable<long> listingIds, long channelId, long? catalogId, string customerAccount, IEnumerable<long> affiliationLoyaltyTierIds)
        {
            return this.GetActiveListingPrice(listingIds, channelId, catalogId, DateTime.UtcNow, customerAccount, affiliationLoyaltyTierIds);
        }
    }
}
