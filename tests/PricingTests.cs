/*
 * Checks listing prices from the pricing service with and without affiliation tiers, including
 * that an unknown listing id yields no entry.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests
{
    using System.Linq;
    using Xunit;

    public class PricingTests
    {
        [Fact]
        public void ListingPrices_BaseAdjustedDiscounted_WithAffiliationsApplied()
        {
            var shop = new Shop();
            var prices = shop.Pricing.GetActiveListingPrice(new long[] { 1001, 2002, 999999 }).ListingPrices.ToList();
            // Listing 999999 is absent from the result. Without an affiliation, the base, adjusted
            // and discounted prices are all equal.
            Assert.Equal(new[] { "1001 $12.00 $12.00 $12.00", "2002 $22.00 $22.00 $22.00" }, prices.Select(p => string.Join(" ", p.ListingId, p.BasePriceWithCurrency, p.AdjustedPriceWithCurrency, p.DiscountedPriceWithCurrency)));

            var employee = shop.Pricing.GetActiveListingPriceWithAffiliationsApplied(new long[] { 1001 }, new long[] { 501 }).ListingPrices.Single();
            // Tier 501 takes 15% off 12.00: 12.00 - 1.80 = 10.20.
            Assert.Equal((12.00m, 10.20m, "$10.20"), (employee.BasePrice, employee.DiscountedPrice, employee.DiscountedPriceWithCurrency));

            // Employees 15% and Students 5% add up; the per-catalogue and independent entries price alike.
            var both = shop.Pricing.GetIndependentProductPriceDiscountPerCatalogWithAffiliationsApplied(new long[] { 1003 }, 0, 0, new long[] { 501, 502 }).ListingPrices.Single();
            // 15% + 5% = 20% of 24.50, which is 4.90, so 24.50 becomes 19.60. Without tiers the
            // price stays 24.50.
            Assert.Equal((24.50m, 19.60m), (both.AdjustedPrice, both.DiscountedPrice));
            Assert.Equal(24.50m, shop.Pricing.GetIndependentProductPriceDiscount(new long[] { 1003 }).ListingPrices.Single().DiscountedPrice);
        }
    }
}
