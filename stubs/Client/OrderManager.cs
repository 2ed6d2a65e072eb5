// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.Client
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>Carts, delivery, gift cards and orders. Totals are recalculated on every change, whatever the calculation modes.</summary>
    public class OrderManager
    {
        private readonly CommerceRuntime runtime;

        private OrderManager(CommerceRuntime runtime)
        {
            this.runtime = runtime;
        }

        /// <summary>Creates a manager.</summary>
        public static OrderManager Create(CommerceRuntime runtime)
        {
            return new OrderManager(runtime);
        }

        /// <summary>Gets a cart that has no customer or the given one.</summary>
        public Cart GetCart(string cartId, string customerId, CalculationModes calculationModes)
        {
            return this.runtime.Sync(() => this.Find(cartId, customerId, true)?.Copy());
        }

        /// <summary>Gets a cart by id alone.</summary>
        public Cart GetCart(string cartId, CalculationModes calculationModes)
        {
            return this.runtime.Sync(() => this.Find(cartId, null, false)?.Copy());
        }

        /// <summary>The customer's latest shopping cart.</summary>
        public Cart GetActiveCart(string customerId, CalculationModes calculationModes)
        {
            return this.runtime.Sync(() => this.runtime.Carts.Values.Where(c => c.CartType == CartType.Shopping && string.Equals(c.CustomerId, customerId, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(c => c.ModifiedDateTime).FirstOrDefault()?.Copy());
        }

        /// <summary>Gets a cart with the promotions of the data that apply to its lines.</summary>
        public Cart GetPromotionsForCart(string cartId)
        {
            lock (this.runtime.SyncRoot)
            {
                Cart cart = this.Find(cartId, null, false)?.Copy();
                if (cart != null)
                {
                    foreach (CartLine line in cart.CartLines.Where(l => !l.IsGiftCardLine))
                    {
                        line.PromotionLines = this.runtime.Discounts(null, this.runtime.GetProduct(line.ProductId, out _)).Select(d => d.OfferName + " (" + d.Code + ")").ToList();
                    }

                    cart.PromotionLines = cart.CartLines.SelectMany(l => l.PromotionLines).Distinct().ToList();
                }

                return cart;
            }
        }

        /// <summary>Creates a cart (with its lines) or updates the header fields the caller set, keeping the lines.</summary>
        public Cart CreateOrUpdateCart(Cart cart)
        {
            return this.CreateOrUpdateCart(cart, CalculationModes.All);
        }

        /// <summary>Creates a cart (with its lines) or updates the header fields the caller set, keeping the lines.</summary>
        public Cart CreateOrUpdateCart(Cart cart, CalculationModes calculationModes)
        {
            lock (this.runtime.SyncRoot)
            {
                Cart stored = this.Find(cart.Id, null, false);
                if (stored != null && !string.IsNullOrEmpty(stored.CustomerId) && !string.IsNullOrEmpty(cart.CustomerId) && !string.Equals(stored.CustomerId, cart.CustomerId, StringComparison.OrdinalIgnoreCase))
                {
                    throw CommerceRuntime.NotFound("Cart", cart.Id);
                }

                IList<string> codes = cart.DiscountCodes == null ? null : this.CheckCodes(cart.DiscountCodes, new List<string>());
                this.CheckMode(cart.DeliveryMode);

                if (stored == null)
                {
                    stored = new Cart { Id = string.IsNullOrEmpty(cart.Id) ? this.runtime.NewId() : cart.Id, CartType = CartType.Shopping, CartLines = new Collection<CartLine>(), AffiliationLines = new List<AffiliationLoyaltyTier>(), DiscountCodes = new List<string>(), PromotionLines = new List<string>() };
                    this.AddLines(stored, cart.CartLines ?? new Collection<CartLine>());
                    this.runtime.Carts[stored.Id] = stored;
                }

                stored.CustomerId = string.IsNullOrEmpty(cart.CustomerId) ? stored.CustomerId : cart.CustomerId;
                stored.CartType = cart.CartType == CartType.None ? stored.CartType : cart.CartType;
                stored.Name = cart.Name ?? stored.Name;
                stored.LoyaltyCardId = cart.LoyaltyCardId ?? stored.LoyaltyCardId;
                stored.OrderNumber = cart.OrderNumber ?? stored.OrderNumber;
                stored.DeliveryMode = cart.DeliveryMode ?? stored.DeliveryMode;
                stored.ShippingAddress = cart.ShippingAddress?.Copy() ?? stored.ShippingAddress;
                stored.AffiliationLines = cart.AffiliationLines?.Select(a => a.Copy()).ToList() ?? stored.AffiliationLines;
                stored.DiscountCodes = codes ?? stored.DiscountCodes;
                return this.Save(stored);
            }
        }

        /// <summary>Adds lines; a line keeps its line id if it has one.</summary>
        public Cart AddCartLines(string cartId, string customerId, IEnumerable<CartLine> cartLines)
        {
            return this.AddCartLines(cartId, customerId, cartLines, CalculationModes.All);
        }

        /// <summary>Adds lines; a line keeps its line id if it has one.</summary>
        public Cart AddCartLines(string cartId, string customerId, IEnumerable<CartLine> cartLines, CalculationModes calculationModes)
        {
            return this.Change(cartId, customerId, true, cart => this.AddLines(cart, cartLines));
        }

        /// <summary>Replaces lines by line id.</summary>
        public Cart UpdateCartLines(string cartId, IEnumerable<CartLine> cartLines)
        {
            return this.Change(cartId, null, false, cart => this.UpdateLines(cart, cartLines));
        }

        /// <summary>Replaces lines by line id.</summary>
        public Cart UpdateCartLines(string cartId, string customerId, IEnumerable<CartLine> cartLines, CalculationModes calculationModes)
        {
            return this.Change(cartId, customerId, true, cart => this.UpdateLines(cart, cartLines));
        }

        /// <summary>Deletes lines; an unknown line id is refused.</summary>
        public Cart DeleteCartLines(string cartId, string customerId, IEnumerable<string> lineIds, CalculationModes calculationModes)
        {
            return this.Change(cartId, customerId, true, cart => lineIds.Select(id => this.Line(cart, id)).ToList().ForEach(l => cart.CartLines.Remove(l)));
        }

        /// <summary>Deletes carts of the customer (or anonymous ones).</summary>
        public void DeleteCarts(string customerId, IEnumerable<string> cartIds)
        {
            lock (this.runtime.SyncRoot)
            {
                foreach (string id in cartIds)
                {
                    this.runtime.Carts.Remove((this.Find(id, customerId, true) ?? throw CommerceRuntime.NotFound("Cart", id)).Id);
                }
            }
        }

        /// <summary>Adds discount codes; an unknown code is refused.</summary>
        public Cart AddDiscountCodesToCart(string cartId, ICollection<string> discountCodes)
        {
            return this.Change(cartId, null, false, cart => cart.DiscountCodes = this.CheckCodes(discountCodes, cart.DiscountCodes));
        }

        /// <summary>Adds discount codes; an unknown code is refused.</summary>
        public Cart AddDiscountCodesToCart(string cartId, string customerId, ICollection<string> discountCodes)
        {
            return this.Change(cartId, customerId, true, cart => cart.DiscountCodes = this.CheckCodes(discountCodes, cart.DiscountCodes));
        }

        /// <summary>Removes discount codes.</summary>
        public Cart RemoveDiscountCodesFromCart(string cartId, string customerId, ICollection<string> discountCodes)
        {
            return this.Change(cartId, customerId, true, cart => cart.DiscountCodes = cart.DiscountCodes.Where(c => !discountCodes.Contains(c, StringComparer.OrdinalIgnoreCase)).ToList());
        }

        /// <summary>Sets the cart's shipping address and delivery mode (and the e-mail for electronic delivery on its lines).</summary>
        public Cart UpdateCartShippingAddress(string cartId, string customerId, Address shippingAddress, string deliveryMode, CalculationModes calculationModes, string channelReferenceId = null, string electronicDeliveryEmailAddress = null, string electronicDeliveryEmailContent = null)
        {
            return this.Change(cartId, customerId, true, cart =>
            {
                this.CheckMode(deliveryMode);
                cart.ShippingAddress = shippingAddress?.Copy();
                cart.DeliveryMode = deliveryMode;
                foreach (CartLine line in cart.CartLines.Where(l => electronicDeliveryEmailAddress != null))
                {
                    line.LineData.ElectronicDeliveryEmail = electronicDeliveryEmailAddress;
                    line.LineData.ElectronicDeliveryEmailContent = electronicDeliveryEmailContent;
                }
            });
        }

        /// <summary>The delivery modes that ship to the country of the cart's shipping address.</summary>
        public IEnumerable<DeliveryOption> GetOrderDeliveryOptions(string cartId, string customerId)
        {
            return this.runtime.Sync(() => this.Options(this.Get(cartId, customerId).ShippingAddress));
        }

        /// <summary>Gets all delivery modes of the channel.</summary>
        public IEnumerable<DeliveryOption> GetAllDeliveryOptions()
        {
            return this.runtime.Data.DeliveryModes.ToList<DeliveryOption>();
        }

        /// <summary>Gets, per line, the delivery modes that ship to the address's country.</summary>
        public IEnumerable<SalesLineDeliveryOption> GetLineDeliveryOptions(string cartId, string customerId, IEnumerable<string> lineIds, Address shippingAddress)
        {
            lock (this.runtime.SyncRoot)
            {
                Cart cart = this.Get(cartId, customerId);
                return lineIds.Select(id => new SalesLineDeliveryOption { SalesLineId = this.Line(cart, id).LineId, DeliveryOptions = this.Options(shippingAddress) }).ToList();
            }
        }

        /// <summary>Gets how each line and the whole cart can be delivered: gift card lines electronically, others shipped or picked up.</summary>
        public CartDeliveryPreferences GetDeliveryPreferences(string cartId)
        {
            lock (this.runtime.SyncRoot)
            {
                ChannelConfiguration configuration = this.runtime.Data.Configuration;
                var lines = this.Get(cartId, null, false).CartLines.Select(l => new CartLineDeliveryPreference
                {
                    LineId = l.LineId,
                    DeliveryPreferenceTypes = l.IsGiftCardLine ? new[] { "ElectronicDelivery" } : string.IsNullOrEmpty(configuration.PickupDeliveryModeCode) ? new[] { "ShipToAddress" } : new[] { "ShipToAddress", "PickupFromStore" },
                }).ToList();
                IEnumerable<string> header = lines.Count == 0 ? new string[0] : lines.Select(l => l.DeliveryPreferenceTypes).Aggregate((a, b) => a.Intersect(b)).ToList();
                return new CartDeliveryPreferences { HeaderDeliveryPreferenceTypes = header, CartLineDeliveryPreferences = lines };
            }
        }

        /// <summary>Gets a gift card's balance.</summary>
        public GiftCard GetGiftCard(string giftCardId)
        {
            lock (this.runtime.SyncRoot)
            {
                GiftCard card = this.FindGiftCard(giftCardId);
                return new GiftCard { Id = card.Id, Balance = card.Balance, CurrencyCode = card.CurrencyCode };
            }
        }

        /// <summary>Keeps a pending order made from a cart and takes the gift card tender amounts off the gift cards.</summary>
        public SalesOrder CreateOrderFromCart(string cartId, string customerId, IEnumerable<CartTenderLine> tenderLines, string emailAddress)
        {
            lock (this.runtime.SyncRoot)
            {
                Cart cart = this.Get(cartId, customerId);
                List<CartTenderLine> giftCardLines = tenderLines.Where(t => !string.IsNullOrEmpty(t.GiftCardId)).ToList();
                giftCardLines.ForEach(t => this.FindGiftCard(t.GiftCardId));
                giftCardLines.ForEach(t => this.FindGiftCard(t.GiftCardId).Balance -= t.Amount);
                SalesOrder order = this.runtime.ToOrder(cart.Copy());
                order.ChannelReferenceId = cart.OrderNumber ?? this.runtime.NewId();
                this.runtime.Orders.Add(order);
                return order.Copy();
            }
        }

        /// <summary>The card types the channel accepts.</summary>
        public ReadOnlyCollection<string> GetSupportedCardTypes()
        {
            return this.runtime.Data.CardTypes.AsReadOnly();
        }

        /// <summary>The products of a cart's lines (masters for variants) and of their kit components.</summary>
        public ReadOnlyCollection<Product> GetProductsInCart(string cartId)
        {
            lock (this.runtime.SyncRoot)
            {
                var ids = new List<long>();
                foreach (CartLine line in this.Get(cartId, null, false).CartLines)
                {
                    ids.Add(line.ProductId);
                    KitVariantContent kit = null;
                    this.runtime.GetProduct(line.ProductId, out _).CompositionInformation.KitDefinition?.IndexedKitVariantToComponentMap.TryGetValue(line.ProductId, out kit);
                    ids.AddRange(kit?.KitComponentKeyList.Select(k => k.DistinctProductId) ?? new long[0]);
                }

                return ids.Select(id => this.runtime.GetProduct(id, out _)).Distinct().ToList().AsReadOnly();
            }
        }

        /// <summary>Finds orders; pending ones come from carts, committed ones from the data.</summary>
        public PagedResult<SalesOrder> SearchOrders(SalesOrderSearchCriteria criteria, QueryResultSettings settings)
        {
            Func<string, string, bool> match = (wanted, value) => string.IsNullOrEmpty(wanted) || string.Equals(wanted, value, StringComparison.OrdinalIgnoreCase);
            lock (this.runtime.SyncRoot)
            {
                var orders = this.runtime.Orders
                    .Where(o => match(criteria.CustomerAccountNumber, o.CustomerId) && match(criteria.SalesId, o.SalesId) && match(criteria.ChannelReferenceId, o.ChannelReferenceId) && match(criteria.TransactionId, o.Id))
                    .OrderByDescending(o => o.OrderPlacedDate).Select(o => o.Copy()).ToList();
                orders.Where(o => !criteria.IncludeDetails).ToList().ForEach(o => o.SalesLines = new List<SalesLine>());
                return new PagedResult<SalesOrder>(orders, settings);
            }
        }

        /// <summary>Finds a cart; with checkCustomer, only one with no customer or the given one.</summary>
        private Cart Find(string cartId, string customerId, bool checkCustomer)
        {
            Cart cart;
            if (cartId == null || !this.runtime.Carts.TryGetValue(cartId, out cart))
            {
                return null;
            }

            return checkCustomer && !string.IsNullOrEmpty(cart.CustomerId) && !string.Equals(cart.CustomerId, customerId, StringComparison.OrdinalIgnoreCase) ? null : cart;
        }

        /// <summary>Finds a cart or throws CartNotFound.</summary>
        private Cart Get(string cartId, string customerId, bool checkCustomer = true)
        {
            return this.Find(cartId, customerId, checkCustomer) ?? throw new DataValidationException(DataValidationErrors.CartNotFound, "Cart {0} was not found.", cartId);
        }

        /// <summary>Finds a cart line or throws.</summary>
        private CartLine Line(Cart cart, string lineId)
        {
            return cart.CartLines.FirstOrDefault(l => l.LineId == lineId) ?? throw CommerceRuntime.NotFound("Cart line", lineId);
        }

        /// <summary>Recalculates a stored cart, stamps it and returns a copy.</summary>
        private Cart Save(Cart cart)
        {
            this.runtime.Calculate(cart);
            cart.ModifiedDateTime = DateTimeOffset.UtcNow;
            return cart.Copy();
        }

        /// <summary>Changes a stored cart (each change checks its input before it alters the cart) and recalculates it.</summary>
        private Cart Change(string cartId, string customerId, bool checkCustomer, Action<Cart> change)
        {
            return this.runtime.Sync(() =>
            {
                Cart cart = this.Find(cartId, customerId, checkCustomer);
                if (cart == null)
                {
                    return null;
                }

                change(cart);
                return this.Save(cart);
            });
        }

        /// <summary>Refuses an unknown delivery mode.</summary>
        private void CheckMode(string deliveryMode)
        {
            if (!string.IsNullOrEmpty(deliveryMode))
            {
                this.runtime.GetDeliveryMode(deliveryMode);
            }
        }

        /// <summary>Adds copies of lines of known products; a line without id gets a new one.</summary>
        private void AddLines(Cart cart, IEnumerable<CartLine> lines)
        {
            List<CartLineData> added = lines.Select(l => l.LineData.Copy()).ToList();
            added.ForEach(l => this.runtime.GetProduct(l.ProductId, out _));
            added.ForEach(l => l.LineId = string.IsNullOrEmpty(l.LineId) ? this.runtime.NewId() : l.LineId);
            added.ForEach(l => cart.CartLines.Add(new CartLine { LineData = l }));
        }

        /// <summary>Replaces lines by line id once all of them are checked.</summary>
        private void UpdateLines(Cart cart, IEnumerable<CartLine> lines)
        {
            foreach (CartLine line in lines)
            {
                this.Line(cart, line.LineId);
                this.runtime.GetProduct(line.ProductId, out _);
                this.CheckMode(line.DeliveryMode);
            }

            lines.Select(l => l.LineData.Copy()).ToList().ForEach(l => this.Line(cart, l.LineId).LineData = l);
        }

        /// <summary>Adds known discount codes to a copy of the existing ones; an unknown code is refused.</summary>
        private IList<string> CheckCodes(IEnumerable<string> codes, IList<string> existing)
        {
            var result = new List<string>(existing);
            foreach (string code in codes)
            {
                DiscountData discount = this.runtime.Data.Discounts.FirstOrDefault(d => string.Equals(d.Code, code, StringComparison.OrdinalIgnoreCase));
                if (discount == null)
                {
                    throw new DataValidationException(DataValidationErrors.ObjectNotFound, "Discount code {0} is not valid.", code);
                }

                if (!result.Contains(discount.Code))
                {
                    result.Add(discount.Code);
                }
            }

            return result;
        }

        /// <summary>The delivery modes that ship to an address's country.</summary>
        private IEnumerable<DeliveryOption> Options(Address address)
        {
            return this.runtime.Data.DeliveryModes.Where(m => address != null && m.Countries.Contains(address.Country, StringComparer.OrdinalIgnoreCase)).ToList<DeliveryOption>();
        }

        /// <summary>Finds a gift card or throws.</summary>
        private GiftCard FindGiftCard(string giftCardId)
        {
            return this.runtime.Data.GiftCards.FirstOrDefault(g => string.Equals(g.Id, giftCardId, StringComparison.OrdinalIgnoreCase))
                ?? throw new HeadquarterTransactionServiceException("Gift card " + giftCardId + " was not found.");
        }
    }
}
