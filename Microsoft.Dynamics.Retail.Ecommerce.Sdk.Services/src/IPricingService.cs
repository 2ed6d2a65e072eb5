namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;

    /// <summary>
    /// The pricing service operations; implemented by PricingServiceBase.
    /// </summary>
    public interface IPricingService
    {
        /// <summary>
        /// Gets the active listing prices.
        /// </summary>
        ListingPriceResponse GetActiveListingPrice(IEnumerable<long> listingIds);

        /// <summary>
        /// Gets the active listing prices per catalog.
        /// </summary>
        ListingPriceResponse GetActiveListingPricePerCatalog(IEnumerable<long> listingIds, long channelId, long catalogId);

        /// <summary>
        /// Gets the active listing prices with affiliations applied.
        /// </summary>
        ListingPriceResponse GetActiveListingPriceWithAffiliationsApplied(IEnumerable<long> listingIds, IEnumerable<long> affiliationLoyaltyTierIds);

        /// <summary>
        /// Gets the active listing prices per catalog with affiliations applied.
        /// </summary>
        ListingPriceResponse GetActiveListingPricePerCatalogWithAffiliationsApplied(IEnumerable<long> listingIds, long channelId, long catalogId, IEnumerable<long> affiliationLoyaltyTierIds);

        /// <summary>
        /// Gets the independent product listing prices.
        /// </summary>
        ListingPriceResponse GetIndependentProductPriceDiscount(IEnumerable<long> listingIds);

        /// <summary>
        /// Gets the independent product listing, current product and trade agreements prices per catalog.
        /// </summary>
        ListingPriceResponse GetIndependentProductPriceDiscountPerCatalog(IEnumerable<long> listingIds, long channelId, long catalogId);

        /// <summary>
        /// Gets the independent product listing prices with affiliations applied.
        /// </summary>
        ListingPriceResponse GetIndependentProductPriceDiscountWithAffiliationsApplied(IEnumerable<long> listingIds, IEnumerable<long> affiliationLoyaltyTierIds);

        /// <summary>
        /// Gets the independent product listing prices per catalog with affiliations applied.
        /// </summary>
        ListingPriceResponse GetIndependentProductPriceDiscountPerCatalogWithAffiliationsApplied(IEnumerable<long> listingIds, long channelId, long catalogId, IEnumerable<long> affiliationLoyaltyTierIds);
    }
}
