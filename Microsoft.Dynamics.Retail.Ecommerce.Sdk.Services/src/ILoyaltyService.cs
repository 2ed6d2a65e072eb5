namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// The loyalty service operations; implemented by LoyaltyServiceBase.
    /// </summary>
    public interface ILoyaltyService
    {
        /// <summary>
        /// Generates a new loyalty card ID and adds it to the shopping cart.
        /// </summary>
        ShoppingCartResponse GenerateLoyaltyCardId(bool isCheckoutSession, ShoppingCartDataLevel dataLevel);

        /// <summary>
        /// Gets the loyalty cards.
        /// </summary>
        LoyaltyCardsResponse GetLoyaltyCards();

        /// <summary>
        /// Gets status of the loyalty card.
        /// </summary>
        LoyaltyCardResponse GetLoyaltyCardStatus(string loyaltyCardNumber);

        /// <summary>
        /// Gets the status of all the customer's loyalty cards.
        /// </summary>
        LoyaltyCardsResponse GetAllLoyaltyCardsStatus();

        /// <summary>
        /// Gets the loyalty transaction of a reward point of the loyalty card.
        /// </summary>
        LoyaltyCardTransactionsResponse GetLoyaltyCardTransactions(string loyaltyCardNumber, string rewardPointId, int topRows);

        /// <summary>
        /// Update the loyalty card ID and add it to the shopping cart.
        /// </summary>
        ShoppingCartResponse UpdateLoyaltyCardId(bool isCheckoutSession, string loyaltyCardId, ShoppingCartDataLevel dataLevel);
    }
}
