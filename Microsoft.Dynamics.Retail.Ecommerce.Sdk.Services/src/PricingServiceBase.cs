using System;
using System.Runtime.InteropServices;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;

namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    /// <summary>
    /// Service operations from the pricing service that can be handled by a WCF class.
    /// </summary>
    [ComVisible(false)]
    public abstract class PricingServiceBase : ServiceBase<PricingController>, IPricingService
    {
        /// <summary>
        /// Gets the active listing prices.
        /// </summary>
        /// <param name="listingIds">The listing IDs.</param>
        /// <returns>A response that contains active listing prices.</returns>
        public virtual ListingPriceResponse GetActiveListingPrice(System.Collections.Generic.IEnumerable<long> listingIds)
        {
            // Passing null for the tier IDs makes both overloads share one code path and one set
            // of checks.
            return this.GetActiveListingPriceWithAffiliationsApplied(listingIds, null);
        }

        /// <summary>
        /// Gets the active listing prices per catalog.
        /// </summary>
        /// <param name="listingIds">The listing IDs.</param>
        /// <param name="channelId">The channel ID.</param>
        /// <param name="catalogId">The catalog ID.</param>
        /// <returns>A response that contains active listing prices.</returns>
        public virtual ListingPriceResponse GetActiveListingPricePerCatalog(System.Collections.Generic.IEnumerable<long> listingIds, long channelId, long catalogId)
        {
            // Delegates with null tier IDs, so the per-catalog overloads also share one code path.
            return this.GetActiveListingPricePerCatalogWithAffiliationsApplied(listingIds, channelId, catalogId, null);
        }

        /// <summary>
        /// Gets the active listing prices.
        /// </summary>
        /// <param name="listingIds">The listing IDs.</param>
        /// <param name="affiliationLoyaltyTierIds">The affiliation loyalty tier IDs.</param>
        /// <returns>A response that contains active listing prices.</returns>
        public virtual ListingPriceResponse GetActiveListingPriceWithAffiliationsApplied(System.Collections.Generic.IEnumerable<long> listingIds, System.Collections.Generic.IEnumerable<long> affiliationLoyaltyTierIds)
        {
            var response = new ListingPriceResponse();

            this.ExecuteAfterRequestValidation(
                response,
                () =>
                {
                    // isMandatory: false means the lookup does not demand a current customer;
                    // customerAccount may be empty or null and is forwarded as is.
                    string customerAccount = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);
                    // channelId 0 and catalogId null are what set this apart from the per-catalog
                    // version, which forwards the caller's values. The price date is taken in UTC
                    // at the moment of each call.
                    response.ListingPrices = this.Controller.GetActiveListingPrice(listingIds: listingIds, channelId: 0, catalogId: null, transactionDate: System.DateTime.UtcNow, customerAccount: customerAccount, affiliationLoyaltyTierIds: affiliationLoyaltyTierIds);                    
                });
            
            return response;
        }
        
        /// <summary>
        /// Gets the active listing prices per catalog.
        /// </summary>
        /// <param name="listingIds">The listing IDs.</param>
        /// <param name="channelId">The channel ID.</param>
        /// <param name="catalogId">The catalog ID.</param>
        /// <param name="affiliationLoyaltyTierIds">The affiliation loyalty tier IDs.</param>
        /// <returns>A response that contains active listing prices.</returns>
        public virtual ListingPriceResponse GetActiveListingPricePerCatalogWithAffiliationsApplied(System.Collections.Generic.IEnumerable<long> listingIds, long channelId, long catalogId, System.Collections.Generic.IEnumerable<long> affiliationLoyaltyTierIds)
        {
            var response = new ListingPriceResponse();

            this.ExecuteAfterRequestValidation(
                response,
                () =>
                {
                    // Same optional customer lookup as the non-catalog version, so signed-in and
                    // other callers take the same path.
                    string customerAccount = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);                    
                    // catalogId is a long here and is passed where the non-catalog call passes
                    // null. Both calls take the date from UtcNow, so two calls moments apart may
                    // be evaluated at different times.
                    response.ListingPrices = this.Controller.GetActiveListingPrice(listingIds: listingIds, channelId: channelId, catalogId: catalogId, transactionDate: System.DateTime.UtcNow, customerAccount: customerAccount, affiliationLoyaltyTierIds: affiliationLoyaltyTierIds);                    
                });
            
            return response;
        }

        /// <summary>
        /// Gets the independent product listing prices.
        /// </summary>
        /// <param name="listingIds">The listing IDs.</param>
        /// <returns>A response that contains independent product listing prices.</returns>
        public virtual ListingPriceResponse GetIndependentProductPriceDiscount(System.Collections.Generic.IEnumerable<long> listingIds)
        {
            // Delegates with null tier IDs, matching the pattern of GetActiveListingPrice.
            return this.GetIndependentProductPriceDiscountWithAffiliationsApplied(listingIds, null);
        }

        /// <summary>
        /// Gets the independent product listing, current product and trade agreements prices per catalog.
        /// </summary>
        /// <param name="listingIds">The listing IDs.</param>
        /// <param name="channelId">The channel ID.</param>
        /// <param name="catalogId">The catalog ID.</param>
        /// <returns>A response that contains independent product listing prices.</returns>
        public virtual ListingPriceResponse GetIndependentProductPriceDiscountPerCatalog(System.Collections.Generic.IEnumerable<long> listingIds, long channelId, long catalogId)
        {
            // Delegates with null tier IDs to the per-catalog version that takes affiliations.
            return this.GetIndependentProductPriceDiscountPerCatalogWithAffiliationsApplied(listingIds, channelId, catalogId, null);
        }

        /// <summary>
        /// Gets the independent product listing prices.
        /// </summary>
        /// <param name="listingIds">The listing IDs.</param>
        /// <param name="affiliationLoyaltyTierIds">The affiliation loyalty tier IDs.</param>
        /// <returns>A response that contains independent product listing prices.</returns>
        public virtual ListingPriceResponse GetIndependentProductPriceDiscountWithAffiliationsApplied(System.Collections.Generic.IEnumerable<long> listingIds, System.Collections.Generic.IEnumerable<long> affiliationLoyaltyTierIds)
        {
            var response = new ListingPriceResponse();

            this.ExecuteAfterRequestValidation(
                response,
                () =>
                {
                    string customerAccount = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);
                    // Unlike GetActiveListingPrice, this controller call takes no transactionDate.
                    // channelId 0 and catalogId null again mark the non-catalog form.
                    response.ListingPrices = this.Controller.GetIndependentProductPriceDiscount(listingIds: listingIds, channelId: 0, catalogId: null, customerAccount: customerAccount, affiliationLoyaltyTierIds: affiliationLoyaltyTierIds); 
                });
            
            return response;
        }

        /// <summary>
        /// Gets the independent product listing, current product and trade agreements prices, per catalog.
        /// </summary>
        /// <param name="listingIds">The listing IDs.</param>
        /// <param name="channelId">The channel ID.</param>
        /// <param name="catalogId">The catalog ID.</param>
        /// <param name="affiliationLoyaltyTierIds">The affiliation loyalty tier IDs.</param>
        /// <returns>A response that contains independent product listing prices.</returns>
        public virtual ListingPriceResponse GetIndependentProductPriceDiscountPerCatalogWithAffiliationsApplied(System.Collections.Generic.IEnumerable<long> listingIds, long channelId, long catalogId, System.Collections.Generic.IEnumerable<long> affiliationLoyaltyTierIds)
        {
            var response = new ListingPriceResponse();

            this.ExecuteAfterRequestValidation(
                response,
                () =>
                {
                    string customerAccount = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);                    
                    // The caller's channel and catalog IDs are forwarded unchanged; the customer
                    // account is still optional, as in the non-catalog version.
                    response.ListingPrices = this.Controller.GetIndependentProductPriceDiscount(listingIds: listingIds, channelId: channelId, catalogId: catalogId, customerAccount: customerAccount, affiliationLoyaltyTierIds: affiliationLoyaltyTierIds);                    
                });
            
            return response;
        }
    }
}
