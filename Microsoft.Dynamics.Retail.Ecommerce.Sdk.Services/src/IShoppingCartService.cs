namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// The shopping cart service operations; implemented by ShoppingCartServiceBase.
    /// </summary>
    public interface IShoppingCartService
    {
        /// <summary>
        /// Gets the shopping cart.
        /// </summary>
        ShoppingCartResponse GetShoppingCart(bool isCheckoutSession, ShoppingCartDataLevel dataLevel);

        /// <summary>
        /// Add items to shopping cart.
        /// </summary>
        ShoppingCartResponse AddItems(bool isCheckoutSession, IEnumerable<Listing> listings, ShoppingCartDataLevel dataLevel);

        /// <summary>
        /// Remove items in shopping cart.
        /// </summary>
        ShoppingCartResponse RemoveItems(bool isCheckoutSession, IEnumerable<string> lineIds, ShoppingCartDataLevel dataLevel);

        /// <summary>
        /// Update items in shopping cart.
        /// </summary>
        ShoppingCartResponse UpdateItems(bool isCheckoutSession, IEnumerable<TransactionItem> items, ShoppingCartDataLevel dataLevel);

        /// <summary>
        /// Gets the participating promotions for the cart.
        /// </summary>
        ShoppingCartResponse GetPromotions(bool isCheckoutSession, ShoppingCartDataLevel dataLevel);

        /// <summary>
        /// Add or remove promotion code to the shopping cart. If the promotion code is valid, it will be in the cart result.
        /// </summary>
        ShoppingCartResponse AddOrRemovePromotionCode(bool isCheckoutSession, string promotionCode, bool isAdd, ShoppingCartDataLevel dataLevel);

        /// <summary>
        /// Gets the kit configuration information for the specified kit product identifier.
        /// </summary>
        KitConfigurationResponse GetKitConfigurationInformation(long kitProductMasterIdentifier, long catalogId, IEnumerable<KitLine> kitLines);

        /// <summary>
        /// Gets the shoppable kit component variants.
        /// </summary>
        KitComponentVariantResponse GetKitComponentVariants(long kitComponentProductId, long kitComponentParentId, long parentKitId, long kitComponentLineId, long catalogId);

        /// <summary>
        /// Begin checkout.
        /// </summary>
        ShoppingCartResponse CommenceCheckout(ShoppingCartDataLevel dataLevel);

        /// <summary>
        /// Sets the cart affiliation loyalty tiers to the cart.
        /// </summary>
        NullResponse SetCartAffiliationLoyaltyTiers(IEnumerable<long> tiers);

        /// <summary>
        /// Gets the cart affiliation loyalty tiers of the cart.
        /// </summary>
        AffiliationLoyaltyTiersResponse GetCartAffiliationLoyaltyTiers();
    }
}
