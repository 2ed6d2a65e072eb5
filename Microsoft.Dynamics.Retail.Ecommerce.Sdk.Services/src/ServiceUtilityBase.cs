namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Utility class.
    /// </summary>
    public abstract class ServiceUtilityBase
    {
        /// <summary>
        /// Gets current request locale.
        /// </summary>
        /// <returns>Locale.</returns>
        public abstract string GetCulture();

        /// <summary>
        /// Gets current customer.
        /// </summary>
        /// <param name="isMandatory">If customer must have an id. [True/False].</param>
        /// <returns>Id of the customer.</returns>
        public abstract string GetCurrentCustomerId(bool isMandatory);

        /// <summary>
        /// Gets current claims user.
        /// </summary>
        /// <returns>String containing the user name.</returns>
        public abstract string GetUserName();

        /// <summary>
        /// Gets current claims user identifier.
        /// </summary>
        /// <returns>String containing the user identifier.</returns>
        public abstract string GetUserIdentifier();

        /// <summary>
        /// Gets current claims user email.
        /// </summary>
        /// <returns>String containing the user email.</returns>
        public abstract string GetUserEmail();

        /// <summary>
        /// Create and add custom claims for the user.
        /// </summary>
        /// <param name="customerId">The id of the customer.</param>
        public abstract void AddCustomClaims(string customerId);

        /// <summary>
        /// Clears the checkout cart identifier from Persistence Storage.
        /// </summary>
        public abstract void ClearCheckoutCartIdInPersistenceStorage();

        /// <summary>
        /// Sets the cart identifier in Persistence Storage.
        /// </summary>
        /// <param name="sessionType">The session type.</param>
        /// <param name="cartType">The cart type. For backwards compatibility 1 = Shopping Cart, 2 = Checkout Cart.</param>
        /// <param name="cartId">The cart identifier.</param>
        public abstract void SetCartIdInPersistenceStorage(SessionType sessionType, CartType cartType, string cartId);

        /// <summary>
        /// Gets the shopping cart identifier from persistence storage.
        /// </summary>
        /// <param name="sessionType">The session type.</param>
        /// <returns>The shopping cart id.</returns>
        public abstract string GetShoppingCartIdFromPersistenceStorage(SessionType sessionType);

        /// <summary>
        /// Gets the checkout cart identifier from persistence storage.
        /// </summary>
        /// <param name="sessionType">The session type.</param>
        /// <returns>The checkout cart id.</returns>
        public abstract string GetCheckoutCartIdFromPersistenceStorage(SessionType sessionType);

        /// <summary>
        /// Clears the shopping cart identifier from Persistence Storage.
        /// </summary>
        public abstract void ClearShoppingCartIdInPersistenceStorage();

        /// <summary>
        /// Gets the type of the session.
        /// </summary>
        /// <returns>Returns the session type based upon if we are using a signed in session or anonymous session.</returns>
        public abstract SessionType GetSessionType();

        /// <summary>
        /// Gets the checkout cart id.
        /// </summary>
        /// <returns>Id of the cart.</returns>
        public virtual string GetCheckoutCartId()
        {
            // The session type is resolved first because signed-in and anonymous sessions keep
            // their cart ids apart.
            SessionType sessionType = this.GetSessionType();
            return this.GetCheckoutCartIdFromPersistenceStorage(sessionType);
        }

        /// <summary>
        /// Gets the shopping cart id.
        /// </summary>
        /// <returns>Id of the cart.</returns>
        public virtual string GetShoppingCartId()
        {
            // Same two-step lookup as the checkout cart, reading the shopping cart slot for the
            // current session type.
            SessionType sessionType = this.GetSessionType();
            return this.GetShoppingCartIdFromPersistenceStorage(sessionType);
        }

        /// <summary>
        /// Gets the cart identifier from Persistence Storage.
        /// </summary>
        /// <param name="sessionType">The session type.</param>
        /// <param name="cartType">Type of the cart.</param>
        /// <returns>The cart id.</returns>
        public virtual string GetCartIdFromPersistenceStorage(SessionType sessionType, CartType cartType)
        {
            // Only Checkout and Shopping are handled; any other CartType value, such as one cast
            // from an undefined number, reaches the throw below.
            if (cartType == CartType.Checkout)
            {
                return this.GetCheckoutCartIdFromPersistenceStorage(sessionType);
            }
            else if (cartType == CartType.Shopping)
            {
                return this.GetShoppingCartIdFromPersistenceStorage(sessionType);
            }
            else
            {
                // Failing loudly here keeps an unknown cart type from quietly returning some other
                // cart's id.
                throw new InvalidOperationException(
                    string.Format("CartType '{0}' not recognized.", cartType));
            }
        }

        /// <summary>
        /// Gets the type of the current cart.
        /// </summary>
        /// <param name="isCheckoutSession">If session is in checkout.</param>
        /// <returns>Cart type - should be Shopping for normal session and Checkout during checkout.</returns>
        public virtual CartType GetCurrentCartType(bool isCheckoutSession)
        {
            // Chooses the cart type from the caller's flag alone; the stored cart ids play no
            // part.
            if (isCheckoutSession)
            {
                return CartType.Checkout;
            }

            return CartType.Shopping;
        }

        /// <summary>
        /// Checks if the user is associated.
        /// </summary>
        /// <returns>True if the user is associated, false otherwise.</returns>
        public abstract bool IsAssociated();
    }
}
