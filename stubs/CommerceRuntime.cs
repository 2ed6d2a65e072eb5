// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>Holds one channel's data, loaded from a JSON file, and what callers create or change, in memory.</summary>
    public sealed class CommerceRuntime
    {
        private int sequence;

        private CommerceRuntime(ChannelData data)
        {
            this.Data = data;
            foreach (ProductData p in data.Products)
            {
                this.AddProduct(p);
            }

            data.Countries.ForEach(c => c.States.ForEach(s => s.CountryRegionId = c.CountryRegionId));
            this.Customers = data.Customers.ToDictionary(c => c.AccountNumber, StringComparer.OrdinalIgnoreCase);
            foreach (OrderData o in data.Orders)
            {
                var cart = new Cart { Id = o.Id, CustomerId = o.CustomerId, DeliveryMode = o.DeliveryMode, ShippingAddress = o.ShippingAddress, DiscountCodes = o.DiscountCodes };
                cart.CartLines = new Collection<CartLine>(o.Lines.Select(l => new CartLine { LineData = l }).ToList());
                this.Calculate(cart);
                SalesOrder order = this.ToOrder(cart);
                order.SalesId = o.SalesId;
                order.ChannelReferenceId = o.ChannelReferenceId;
                order.OrderPlacedDate = o.OrderPlacedDate;
                order.Status = o.Status;
                this.Orders.Add(order);
            }
        }

        internal object SyncRoot { get; } = new object();

        internal ChannelData Data { get; }

        internal List<Product> Products { get; } = new List<Product>();

        internal Dictionary<string, Customer> Customers { get; }

        internal Dictionary<string, Cart> Carts { get; } = new Dictionary<string, Cart>();

        internal List<SalesOrder> Orders { get; } = new List<SalesOrder>();

        internal Dictionary<string, CommerceList> Lists { get; } = new Dictionary<string, CommerceList>();

        internal List<SentEmail> Outbox { get; } = new List<SentEmail>();

        internal HashSet<string> UsedActivations { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private Dictionary<long, Product> ProductIndex { get; } = new Dictionary<long, Product>();

        /// <summary>Loads the channel data file.</summary>
        public static CommerceRuntime Create(string channelDataFilePath)
        {
            // Reads the channel's data from a JSON file resolved against the application base
            // directory and keeps it all in memory, unlike the real runtime, which is created from
            // a runtime configuration and a principal and works against the channel database.
            string path = Path.Combine(AppContext.BaseDirectory, channelDataFilePath);
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            options.Converters.Add(new JsonStringEnumConverter());
            return new CommerceRuntime(JsonSerializer.Deserialize<ChannelData>(File.ReadAllText(path), options));
        }

        /// <summary>Runs a function under the runtime's lock.</summary>
        internal T Sync<T>(Func<T> function)
        {
            lock (this.SyncRoot)
            {
                return function();
            }
        }

        /// <summary>Makes a new unique id.</summary>
        internal string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>Gives the next number of a process-wide sequence.</summary>
        internal int Next()
        {
            return ++this.sequence;
        }

        /// <summary>Finds the product of a product or variant id.</summary>
        internal Product FindProduct(long productId, out ProductVariant variant)
        {
            variant = null;
            if (!this.ProductIndex.TryGetValue(productId, out Product product))
            {
                return null;
            }

            product.CompositionInformation.VariantInformation.IndexedVariants.TryGetValue(productId, out variant);
            return product;
        }

        /// <summary>Finds the product of an id or throws.</summary>
        internal Product GetProduct(long productId, out ProductVariant variant)
        {
            return this.FindProduct(productId, out variant) ?? throw NotFound("Product", productId);
        }

        /// <summary>Finds a delivery mode or throws.</summary>
        internal DeliveryModeData GetDeliveryMode(string code)
        {
            return this.Data.DeliveryModes.FirstOrDefault(m => string.Equals(m.Code, code, StringComparison.OrdinalIgnoreCase)) ?? throw NotFound("Delivery mode", code);
        }

        /// <summary>Makes an object-not-found error.</summary>
        internal static DataValidationException NotFound(string what, object id)
        {
            return new DataValidationException(DataValidationErrors.ObjectNotFound, "{0} {1} was not found.", what, id);
        }

        /// <summary>Computes prices, line amounts, discounts, charges and totals of a cart.</summary>
        internal void Calculate(Cart cart)
        {
            decimal affiliationPercentage = this.AffiliationPercentage(cart.AffiliationLines);
            var affiliationDiscounts = affiliationPercentage == 0m ? new DiscountData[0]
                : new[] { new DiscountData { OfferName = "Affiliation " + string.Join(", ", cart.AffiliationLines.Select(a => a.AffiliationId)), Percentage = affiliationPercentage } };
            foreach (CartLineData line in cart.CartLines.Select(l => l.LineData))
            {
                Product product = this.GetProduct(line.ProductId, out ProductVariant variant);
                if (!line.IsGiftCardLine)
                {
                    line.Price = variant?.Price ?? product.Price;
                }

                line.ItemId = line.ItemId ?? variant?.ItemId ?? product.ItemId;
                line.InventoryDimensionId = line.InventoryDimensionId ?? variant?.InventoryDimensionId ?? string.Empty;
                decimal amount = line.Price * line.Quantity;
                line.DiscountLines = line.IsGiftCardLine ? new List<DiscountLine>() : this.Discounts(cart.DiscountCodes, product).Concat(affiliationDiscounts)
                    .Select(d => new DiscountLine { OfferName = d.OfferName, Amount = Math.Round(amount * d.Percentage / 100m, 2) }).ToList();
                line.DiscountAmount = line.DiscountLines.Sum(d => d.Amount);
                // Tax is always zero in this stub, so every line and cart total leaves tax out,
                // unlike the real runtime, which calculates sales tax on the cart through its tax
                // services.
                line.TaxAmount = 0m;
                line.TaxAmountExclusive = 0m;
                line.TotalAmount = amount - line.DiscountAmount + line.TaxAmount;
            }

            cart.SubtotalAmount = cart.CartLines.Sum(l => l.Price * l.Quantity);
            cart.DiscountAmount = cart.CartLines.Sum(l => l.LineData.DiscountAmount);
            cart.TaxAmount = cart.CartLines.Sum(l => l.LineData.TaxAmount);
            cart.ChargeAmount = cart.CartLines.Select(l => string.IsNullOrEmpty(l.DeliveryMode) ? cart.DeliveryMode : l.DeliveryMode)
                .Where(m => !string.IsNullOrEmpty(m)).Distinct(StringComparer.OrdinalIgnoreCase).Sum(m => this.GetDeliveryMode(m).Charge);
            cart.TotalAmount = cart.SubtotalAmount - cart.DiscountAmount + cart.ChargeAmount + cart.TaxAmount;
        }

        /// <summary>Gives the summed discount percentage of the given affiliations (none for null).</summary>
        internal decimal AffiliationPercentage(IEnumerable<AffiliationLoyaltyTier> affiliationLoyaltyTiers)
        {
            var affiliationIds = (affiliationLoyaltyTiers ?? new AffiliationLoyaltyTier[0]).Select(a => a.AffiliationId).ToList();
            return this.Data.Affiliations.Where(a => affiliationIds.Contains(a.AffiliationId)).Sum(a => a.DiscountPercentage);
        }

        /// <summary>Gives the discounts of the given codes that apply to a product.</summary>
        internal IEnumerable<DiscountData> Discounts(IEnumerable<string> codes, Product product)
        {
            return this.Data.Discounts.Where(d => (codes == null || codes.Contains(d.Code, StringComparer.OrdinalIgnoreCase)) && (d.CategoryId == 0 || d.CategoryId == product.CategoryId));
        }

        /// <summary>Makes a pending order of a calculated cart.</summary>
        internal SalesOrder ToOrder(Cart cart)
        {
            return new SalesOrder
            {
                Id = cart.Id,
                ChannelId = this.Data.ChannelId,
                CustomerId = cart.CustomerId,
                OrderPlacedDate = DateTimeOffset.UtcNow,
                Status = SalesStatus.None,
                LoyaltyCardId = cart.LoyaltyCardId,
                DeliveryMode = cart.DeliveryMode,
                ShippingAddress = cart.ShippingAddress,
                DiscountCodes = cart.DiscountCodes.ToList(),
                SubtotalAmount = cart.SubtotalAmount,
                LineDiscount = cart.DiscountAmount,
                ChargeAmount = cart.ChargeAmount,
                TaxAmount = cart.TaxAmount,
                TotalAmount = cart.TotalAmount,
                SalesLines = cart.CartLines.Select(l => l.LineData).Select(l => new SalesLine
                {
                    ListingId = l.ProductId,
                    ProductId = l.ProductId,
                    ItemId = l.ItemId,
                    Description = this.FindProduct(l.ProductId, out ProductVariant v).ProductName,
                    Variant = v,
                    Quantity = l.Quantity,
                    Price = l.Price,
                    DiscountAmount = l.DiscountAmount,
                    NetAmount = l.TotalAmount - l.TaxAmount,
                    DeliveryMode = string.IsNullOrEmpty(l.DeliveryMode) ? cart.DeliveryMode : l.DeliveryMode,
                    ElectronicDeliveryEmailAddress = l.ElectronicDeliveryEmail,
                    ShippingAddress = l.ShippingAddress ?? cart.ShippingAddress,
                }).ToList(),
            };
        }

        /// <summary>Builds a product, its variants and kit definition from the data file and indexes it by its ids.</summary>
        private void AddProduct(ProductData d)
        {
            foreach (Dictionary<string, string> values in d.Properties.Values)
            {
                values.TryAdd("ProductName", d.ProductName);
                values.TryAdd("Description", d.Description);
            }

            var variants = d.Variants.Select(v => new ProductVariant
            {
                DistinctProductVariantId = v.Id,
                ItemId = d.ItemId,
                InventoryDimensionId = v.InventoryDimensionId,
                Color = v.Color,
                Size = v.Size,
                Configuration = v.Configuration,
                Price = v.Price,
            }).ToList();
            var product = new Product
            {
                RecordId = d.RecordId,
                ItemId = d.ItemId,
                ProductName = d.ProductName,
                ProductNumber = d.ProductNumber,
                Description = d.Description,
                IsMasterProduct = variants.Count > 0,
                IsKit = d.KitLines != null,
                Price = d.Price,
                CategoryId = d.CategoryId,
                UnitOfMeasure = d.UnitOfMeasure,
                DefaultLanguage = this.Data.Configuration.DefaultLanguageId,
                Properties = new Dictionary<string, Dictionary<string, string>>(d.Properties, StringComparer.OrdinalIgnoreCase),
                CompositionInformation = new ProductCompositionInformation
                {
                    VariantInformation = new ProductVariantInformation { Variants = variants, IndexedVariants = variants.ToDictionary(v => v.DistinctProductVariantId) },
                },
            };
            if (product.IsKit)
            {
                product.CompositionInformation.KitDefinition = new ProductKitDefinition
                {
                    KitLineDefinitions = d.KitLines.Select(l => new KitLineDefinition
                    {
                        KitLineIdentifier = l.KitLineIdentifier,
                        IndexedComponentProperties = l.Components.ToDictionary(c => c.ProductId),
                    }).ToList(),
                    IndexedKitVariantToComponentMap = d.Variants.Where(v => v.Components != null).ToDictionary(
                        v => v.Id,
                        v => new KitVariantContent { KitComponentKeyList = v.Components.Select(c => new KitComponentKey { KitLineIdentifier = c.Key, DistinctProductId = c.Value }).ToList() }),
                };
            }

            this.Products.Add(product);
            this.ProductIndex[product.RecordId] = product;
            foreach (ProductVariant v in variants)
            {
                this.ProductIndex[v.DistinctProductVariantId] = product;
            }
        }
    }
}
