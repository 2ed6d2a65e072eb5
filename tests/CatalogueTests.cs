/*
 * Checks the demo catalogue read through DemoController: its category tree, its products for a
 * language and product lookup by ids, comparing sorted strings so the order returned does not
 * matter.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Tests
{
    using System.Linq;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Xunit;

    public class CatalogueTests
    {
        [Fact]
        public void Catalogue_CategoriesProductsAndProductsByIds()
        {
            // Category 10 is the root, with parent 0, and the other three hang directly under it.
            Assert.Equal(
                new[] { "10 All products 0", "11 Kitchen 10", "12 Coffee 10", "13 Apparel and gifts 10" },
                DemoController.GetChannelNavigationalHierarchy().Select(c => c.RecordId + " " + c.Name + " " + c.ParentCategory).OrderBy(s => s));
            Assert.Equal(new long[] { 1001, 1002, 1003, 1004, 1005, 1006, 1007 }, DemoController.GetProducts("en-us").Select(p => p.RecordId).OrderBy(id => id));

            // A variant id finds its master.
            var products = DemoController.GetProductsByIds(new long[] { 1003, 2002 });
            Assert.Equal(new[] { "1003 COF-001 Espresso Beans 1 kg", "1006 TSH-001 Logo T-Shirt" }, products.Select(p => p.RecordId + " " + p.ProductNumber + " " + p.ProductName).OrderBy(s => s));
        }
    }
}
