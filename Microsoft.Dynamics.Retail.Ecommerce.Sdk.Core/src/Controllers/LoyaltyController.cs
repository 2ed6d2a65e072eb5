namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers;

    /// <summary>
    /// Provides loyalty card operations.
    /// </summary>
    public class LoyaltyController : ControllerBase
    {
        /// <summary>
        /// Issues a new loyalty card (to the customer, when given) and sets it on the shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">Shopping cart identifier.</param>
        /// <param name="customerId">Customer identifier, or null for an anonymous card.</param>
        /// <param name="dataLevel">Data level of the returned cart.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>The shopping cart carrying the new card.</returns>
        public virtual Models.ShoppingCart GenerateLoyaltyCardId(string shoppingCartId, string customerId, Models.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            LoyaltyManager manager = LoyaltyManager.Create(CrtUtilities.GetCommerceRuntime());
            LoyaltyCard loyaltyCard = manager.IssueLoyaltyCard(new LoyaltyCard { CustomerAccount = customerId });

            return this.UpdateLoyaltyCardId(shoppingCartId, loyaltyCard.CardNumber, customerId, dataLevel, productValidator, searchEngine);
        }

        /// <summary>
        /// Sets an existing loyalty card on the shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">Shopping cart identifier.</param>
        /// <param name="loyaltyCardId">Loyalty card number.</param>
        /// <param name="customerId">Customer identifier.</param>
        /// <param name="dataLevel">Data level of the returned cart.</param>
        /// <param name="productValidator">Product validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>The shopping cart carrying the card.</returns>
        public virtual Models.ShoppingCart UpdateLoyaltyCardId(string shoppingCartId, string loyaltyCardId, string customerId, Models.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();

            // Throws for an unknown card, so only an existing card is set on the cart.
            LoyaltyManager.Create(runtime).GetLoyaltyCardStatus(loyaltyCardId);

            OrderManager manager = OrderManager.Create(runtime);
            Cart cart = manager.GetCart(shoppingCartId, customerId, CalculationModes.None);
            if (cart == null)
            {
                throw new DataValidationException(DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            cart.LoyaltyCardId = loyaltyCardId;
            cart = manager.CreateOrUpdateCart(cart, CalculationModes.All);

            return new ShoppingCartMapper(this.Configuration).ConvertToViewModel(cart, dataLevel, productValidator, searchEngine);
        }

        /// <summary>
        /// Gets the customer's loyalty cards.
        /// </summary>
        /// <param name="customerId">Customer identifier.</param>
        /// <returns>The loyalty cards.</returns>
        public virtual IEnumerable<Models.LoyaltyCard> GetLoyaltyCards(string customerId)
        {
            LoyaltyManager manager = LoyaltyManager.Create(CrtUtilities.GetCommerceRuntime());

            return LoyaltyMapper.ConvertToViewModel(manager.GetCustomerLoyaltyCards(customerId, new QueryResultSettings()).Results);
        }

        /// <summary>
        /// Gets the status (groups, tiers and reward point balances) of every card of the customer.
        /// </summary>
        /// <param name="customerId">Customer identifier.</param>
        /// <returns>The loyalty cards with their status.</returns>
        public virtual IEnumerable<Models.LoyaltyCard> GetAllLoyaltyCardsStatus(string customerId)
        {
            // The customer's cards come with their status, so no lookup per card is needed.
            return this.GetLoyaltyCards(customerId);
        }

        /// <summary>
        /// Gets the status (groups, tiers and reward point balances) of a loyalty card.
        /// </summary>
        /// <param name="loyaltyCardNumber">Loyalty card number.</param>
        /// <returns>The loyalty card with its status.</returns>
        public virtual Models.LoyaltyCard GetLoyaltyCardStatus(string loyaltyCardNumber)
        {
            LoyaltyManager manager = LoyaltyManager.Create(CrtUtilities.GetCommerceRuntime());

            return LoyaltyMapper.ConvertToViewModel(manager.GetLoyaltyCardStatus(loyaltyCardNumber));
        }

        /// <summary>
        /// Gets a loyalty card's transactions for a reward point, newest first.
        /// </summary>
        /// <param name="loyaltyCardNumber">Loyalty card number.</param>
        /// <param name="rewardPointId">Reward point identifier.</param>
        /// <param name="topRows">Number of transactions to return; -1 for all.</param>
        /// <returns>The transactions.</returns>
        public virtual ReadOnlyCollection<Models.LoyaltyCardTransaction> GetLoyaltyCardTransactions(string loyaltyCardNumber, string rewardPointId, int topRows)
        {
            LoyaltyManager manager = LoyaltyManager.Create(CrtUtilities.GetCommerceRuntime());
            var settings = new QueryResultSettings { Top = topRows };

            return LoyaltyMapper.ConvertToViewModel(manager.GetLoyaltyCardTransactions(loyaltyCardNumber, rewardPointId, settings));
        }
    }
}
