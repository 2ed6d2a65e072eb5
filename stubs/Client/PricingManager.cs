// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.Client
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>Product prices.</summary>
    public class PricingManager
    {
        private readonly CommerceRuntime runtime;

        private PricingManager(CommerceRuntime runtime)
        {
            this.runtime = runtime;
        }

        /// <summary>Creates a manager.</summary>
        public static PricingManager Create(CommerceRuntime runtime)
        {
            return new PricingManager(runtime);
        }

        /// <summary>The price of each known product, less the discount percentages of the given affiliations.</summary>
        public ReadOnlyCollection<ProductPrice> GetProductPrices(long channelId, long? catalogId, IEnumerable<long> productIds, DateTimeOffset activeDate, string customerAccountNumber, IEnumerable<AffiliationLoyaltyTier> affiliationLoyaltyTiers)
        {
            decimal percentage = this.runtime.AffiliationPercentage(affiliationLoyaltyTiers);
            var result = new List<ProductPrice>();
            foreach (long id in productIds)
            {
                Product product = this.runtime.FindProduct(id, out ProductVariant variant);
                if (product != null)
                {
                    decimal price = variant?.Price ?? product.Price;
                    result.Add(new ProductPrice { ProductId = id, BasePrice = price, AdjustedPrice = price, DiscountedPrice = Math.Round(price * (100m - percentage) / 100m, 2) });
                }
            }

            return result.AsReadOnly();
        }
    }
}
