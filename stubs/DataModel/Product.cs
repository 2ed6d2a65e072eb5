// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>A product: standalone, a master with variants, or a kit.</summary>
    public class Product
    {
        public long RecordId { get; set; }
        public string ItemId { get; set; }
        public string ProductName { get; set; }
        public string ProductNumber { get; set; }
        public string Description { get; set; }
        public bool IsKit { get; set; }
        public bool IsMasterProduct { get; set; }
        public ProductCompositionInformation CompositionInformation { get; set; }

        /// <summary>The price.</summary>
        internal decimal Price { get; set; }

        /// <summary>The category id.</summary>
        internal long CategoryId { get; set; }

        /// <summary>The unit of measure.</summary>
        internal string UnitOfMeasure { get; set; }

        /// <summary>The properties per culture.</summary>
        internal Dictionary<string, Dictionary<string, string>> Properties { get; set; }

        /// <summary>The culture used when a locale has no properties.</summary>
        internal string DefaultLanguage { get; set; }

        /// <summary>The product's properties in a culture.</summary>
        public ProductPropertyDictionary GetIndexedProperties(string locale)
        {
            return this.GetIndexedProperties(this.RecordId, locale);
        }

        /// <summary>The properties of the product or of one of its variants in a culture.</summary>
        public ProductPropertyDictionary GetIndexedProperties(long productId, string locale)
        {
            var result = new ProductPropertyDictionary();
            Dictionary<string, string> values;
            if ((locale == null || !this.Properties.TryGetValue(locale, out values)) && !this.Properties.TryGetValue(this.DefaultLanguage, out values))
            {
                return result;
            }

            foreach (var pair in values)
            {
                result[pair.Key] = new ProductProperty { Value = pair.Key == "Image" ? new RichMediaLocations { Url = pair.Value, AltText = values.GetValueOrDefault("ProductName") } : pair.Value };
            }

            ProductVariant variant;
            if (productId != this.RecordId && this.CompositionInformation.VariantInformation.IndexedVariants.TryGetValue(productId, out variant))
            {
                foreach (var pair in new[] { ("Color", variant.Color), ("Size", variant.Size) })
                {
                    if (pair.Item2 != null)
                    {
                        result[pair.Item1] = new ProductProperty { Value = pair.Item2 };
                    }
                }
            }

            return result;
        }
    }

    /// <summary>A variant of a master product (or a configuration of a kit).</summary>
    public class ProductVariant
    {
        public long DistinctProductVariantId { get; set; }
        public string ItemId { get; set; }
        public string InventoryDimensionId { get; set; }
        public string Size { get; set; }
        public string Style { get; set; }
        public string Color { get; set; }
        public string Configuration { get; set; }

        /// <summary>The price (null: the master's).</summary>
        internal decimal? Price { get; set; }
    }

    /// <summary>The variants and kit definition of a product.</summary>
    public class ProductCompositionInformation
    {
        public ProductVariantInformation VariantInformation { get; set; }

        /// <summary>The kit definition (null unless a kit).</summary>
        public ProductKitDefinition KitDefinition { get; set; }
    }

    /// <summary>The variants of a product.</summary>
    public class ProductVariantInformation
    {
        public ICollection<ProductVariant> Variants { get; set; }
        public IDictionary<long, ProductVariant> IndexedVariants { get; set; }
    }

    /// <summary>A kit's lines and configurations.</summary>
    public class ProductKitDefinition
    {
        /// <summary>The components of each kit variant, by kit variant id.</summary>
        public IDictionary<long, KitVariantContent> IndexedKitVariantToComponentMap { get; set; }

        public IEnumerable<KitLineDefinition> KitLineDefinitions { get; set; }
    }

    /// <summary>A kit line and the components it may hold.</summary>
    public class KitLineDefinition
    {
        public long KitLineIdentifier { get; set; }
        public IDictionary<long, KitLineProductProperty> IndexedComponentProperties { get; set; }
    }

    /// <summary>A component of a kit line.</summary>
    public class KitLineProductProperty
    {
        public long KitLineIdentifier { get; set; }
        public long ProductId { get; set; }
        public decimal Quantity { get; set; }
        public decimal Charge { get; set; }
    }

    /// <summary>The components of a kit variant.</summary>
    public class KitVariantContent
    {
        public ICollection<KitComponentKey> KitComponentKeyList { get; set; }
    }

    /// <summary>A component chosen for a kit line.</summary>
    public class KitComponentKey
    {
        public long DistinctProductId { get; set; }
        public long KitLineIdentifier { get; set; }
    }

    /// <summary>A product property.</summary>
    public class ProductProperty
    {
        /// <summary>The value (a string, or RichMediaLocations for Image).</summary>
        public object Value { get; set; }
    }

    /// <summary>Product properties by name.</summary>
    public class ProductPropertyDictionary : Dictionary<string, ProductProperty>
    {
        /// <summary>Initializes a new instance of the <see cref="ProductPropertyDictionary"/> class.</summary>
        public ProductPropertyDictionary()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }

    /// <summary>An image.</summary>
    public class RichMediaLocations
    {
        public string Url { get; set; }
        public string AltText { get; set; }
    }

    /// <summary>Product search criteria.</summary>
    public class ProductSearchCriteria
    {
        /// <summary>Initializes a new instance of the <see cref="ProductSearchCriteria"/> class (the stand-in has one channel).</summary>
        public ProductSearchCriteria(long channelId)
        {
        }

        public CommerceEntityDataLevel DataLevel { get; set; }
        public IList<long> CategoryIds { get; set; }
        public IList<long> Ids { get; set; }
    }

    /// <summary>Products found.</summary>
    public class ProductSearchResult
    {
        public ReadOnlyCollection<Product> Results { get; set; }

        /// <summary>The map from each id asked for to the record id of the product returned.</summary>
        public IDictionary<long, long> ProductIdLookupMap { get; set; }
    }

    /// <summary>The price of a product.</summary>
    public class ProductPrice
    {
        public long ProductId { get; set; }
        public decimal BasePrice { get; set; }
        public decimal AdjustedPrice { get; set; }
        public decimal DiscountedPrice { get; set; }
    }
}
