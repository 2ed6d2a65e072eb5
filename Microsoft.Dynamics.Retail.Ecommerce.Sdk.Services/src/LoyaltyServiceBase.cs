namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Implements common loyalty services.
    /// </summary>
    [ComVisible(false)]
    public abstract class LoyaltyServiceBase : ServiceBase<LoyaltyController>, ILoyaltyService
    {
        /// <summary>
        /// Generates a new loyalty card ID and adds it to the shopping cart.
        /// </summary>
        /// <param name="isCheckoutSession">Specifies a value indicating whether the current session is a checkout cart session.</param>
        /// <param name="dataLevel">Represents a model specifying the amount of data to bring back.</param>
        /// <returns>Generate loyalty card ID response that contains the modified shopping cart object.</returns>
        public virtual ShoppingCartResponse GenerateLoyaltyCardId(bool isCheckoutSession, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();

            // The cart type and session type are read before the action runs, so any exception
            // they throw escapes this method rather than being recorded on the response.
            var cartType = this.ServiceUtility.GetCurrentCartType(isCheckoutSession);
            var sessionType = this.ServiceUtility.GetSessionType();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                var cartId = this.ServiceUtility.GetCartIdFromPersistenceStorage(sessionType, cartType);
                // A missing customer does not throw here, so anonymous shoppers reach the
                // controller with whatever value this returns.
                var customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);

                // Every loyalty method builds a fresh controller and configures it instead of
                // using the shared Controller property.
                var controller = new LoyaltyController();
                controller.SetConfiguration(this.Configuration);
                response.ShoppingCart = controller.GenerateLoyaltyCardId(cartId, customerId, dataLevel, this.ProductValidator, this.SearchEngine);
            });

            return response;
        }

        /// <summary>
        /// Gets the loyalty cards.
        /// </summary>
        /// <returns>Loyalty cards response that contains a collection of loyalty cards linked to the current customer account.</returns>
        public virtual LoyaltyCardsResponse GetLoyaltyCards()
        {
            var response = new LoyaltyCardsResponse();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                // With no signed-in customer this does not throw; the controller decides what
                // cards to return for that value.
                var customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);
                var controller = new LoyaltyController();
                controller.SetConfiguration(this.Configuration);
                response.LoyaltyCards = controller.GetLoyaltyCards(customerId);
            });

            return response;
        }

        /// <summary>
        /// Gets status of the loyalty card.
        /// </summary>
        /// <param name="loyaltyCardNumber">The loyalty card number.</param>
        /// <returns>Loyalty card response that contains a loyalty card with current reward point balance, loyalty tier, currency.</returns>
        public virtual LoyaltyCardResponse GetLoyaltyCardStatus(string loyaltyCardNumber)
        {
            var response = new LoyaltyCardResponse();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                var controller = new LoyaltyController();
                controller.SetConfiguration(this.Configuration);
                // Only the card number identifies the card here; the current customer is not
                // passed.
                response.LoyaltyCard = controller.GetLoyaltyCardStatus(loyaltyCardNumber);
            });

            return response;
        }

        /// <summary>
        /// Get loyalty related information.
        /// </summary>
        /// <returns>Loyalty card response that contains the loyalty information.</returns>
        public virtual LoyaltyCardsResponse GetAllLoyaltyCardsStatus()
        {
            var response = new LoyaltyCardsResponse();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                var customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);
                var controller = new LoyaltyController();
                controller.SetConfiguration(this.Configuration);
                response.LoyaltyCards = controller.GetAllLoyaltyCardsStatus(customerId);
            });

            return response;
        }

        /// <summary>
        /// Gets the loyalty transaction of a reward reward points of the loyalty card.
        /// </summary>
        /// <param name="loyaltyCardNumber">The loyalty card number.</param>
        /// <param name="rewardPointId">The reward point ID.</param>
        /// <param name="topRows">The number of transactions to retrieve, -1 returns all transactions.</param>
        /// <returns>A collection of loyalty card transactions.</returns>
        public virtual LoyaltyCardTransactionsResponse GetLoyaltyCardTransactions(string loyaltyCardNumber, string rewardPointId, int topRows)
        {
            var response = new LoyaltyCardTransactionsResponse();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                var controller = new LoyaltyController();
                controller.SetConfiguration(this.Configuration);
                // A topRows of -1 asks for all transactions, and any other value is passed through
                // unchanged.
                response.LoyaltyCardTransactions = controller.GetLoyaltyCardTransactions(loyaltyCardNumber, rewardPointId, topRows);
            });

            return response;
        }

        /// <summary>
        /// Update the loyalty card ID and add it to the shopping cart.
        /// </summary>
        /// <param name="isCheckoutSession">Specifies a value indicating whether the current session is a checkout cart session.</param>
        /// <param name="loyaltyCardId">The loyalty card ID.</param>
        /// <param name="dataLevel">Represents a model specifying the amount of data to bring back.</param>
        /// <returns>Update loyalty card ID response that contains the modified shopping cart object.</returns>
        public virtual ShoppingCartResponse UpdateLoyaltyCardId(bool isCheckoutSession, string loyaltyCardId, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();

            // As in GenerateLoyaltyCardId, these are resolved outside the action, so their
            // failures are not captured in the response.
            var cartType = this.ServiceUtility.GetCurrentCartType(isCheckoutSession);
            var sessionType = this.ServiceUtility.GetSessionType();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                var cartId = this.ServiceUtility.GetCartIdFromPersistenceStorage(sessionType, cartType);
                var customerId = this.ServiceUtility.GetCurrentCustomerId(isMandatory: false);

                var controller = new LoyaltyController();
                controller.SetConfiguration(this.Configuration);
                // The cart returned here reflects the requested data level, and it becomes the
                // response's shopping cart.
                response.ShoppingCart = controller.UpdateLoyaltyCardId(cartId, loyaltyCardId, customerId, dataLevel, this.ProductValidator, this.SearchEngine);
            });

            return response;
        }
    }
}
