// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.Client
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>Products and their availability.</summary>
    public class ProductManager
    {
        private readonly CommerceRuntime runtime;

        private ProductManager(CommerceRuntime runtime)
        {
            this.runtime = runtime;
        }

        /// <summary>Creates a manager.</summary>
        public static ProductManager Create(CommerceRuntime runtime)
        {
            return new ProductManager(runtime);
        }

        /// <summary>Finds the products of the given ids (the master for a variant id) and of the given categories.</summary>
        public ProductSearchResult SearchProducts(ProductSearchCriteria criteria, QueryResultSettings settings)
        {
            var map = new Dictionary<long, long>();
            var products = new List<Product>();
            foreach (long id in criteria.Ids ?? new long[0])
            {
                Product product = this.runtime.FindProduct(id, out _);
                if (product != null)
                {
                    map[id] = product.RecordId;
                    products.Add(product);
                }
            }

            foreach (Product product in this.runtime.Products.Where(p => criteria.CategoryIds != null && criteria.CategoryIds.Contains(p.CategoryId)))
            {
                map[product.RecordId] = product.RecordId;
                products.Add(product);
            }

            return new ProductSearchResult { Results = new PagedResult<Product>(products.Distinct(), settings).Results, ProductIdLookupMap = map };
        }

        /// <summary>The quantity on hand over all stores of each known product (a master counts its variants).</summary>
        public ReadOnlyCollection<ProductAvailableQuantity> GetProductAvailableQuantities(IEnumerable<long> productIds)
        {
            var result = new List<ProductAvailableQuantity>();
            foreach (long id in productIds)
            {
                Product product = this.runtime.FindProduct(id, out _);
                if (product != null)
                {
                    var ids = new HashSet<long> { id };
                    ids.UnionWith(id == product.RecordId ? product.CompositionInformation.VariantInformation.IndexedVariants.Keys : new long[0]);
                    decimal quantity = this.runtime.Data.Stores.Sum(s => s.Inventory.Where(i => ids.Contains(i.Key)).Sum(i => i.Value));
                    result.Add(new ProductAvailableQuantity { ProductId = id, UnitOfMeasure = product.UnitOfMeasure, AvailableQuantity = quantity });
                }
            }

            return result.AsReadOnly();
        }
    }
}
