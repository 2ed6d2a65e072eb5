namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Example
{
    using System.Collections.Generic;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;

    /// <summary>
    /// One shopper's session in memory (what a web storefront keeps in claims and cookies): the signed-in user,
    /// the customer mapped to the user and the cart ids; with the parts the services hand to the SDK.
    /// </summary>
    public class StorefrontSession : ServiceUtilityBase
    {
        private readonly Dictionary<(SessionType, CartType), string> cartIds = new Dictionary<(SessionType, CartType), string>();

        private string userId;

        private string userName;

        private string email;

        private string customerIdClaim;

        /// <summary>Initializes a new instance of the <see cref="StorefrontSession"/> class.</summary>
        /// <param name="authorizationManager">The user-customer maps, shared by a storefront's sessions (null: new ones).</param>
        public StorefrontSession(IAuthorizationManager authorizationManager = null)
        {
            this.AuthorizationManager = authorizationManager ?? new AuthorizationManager();
            this.Configuration = new StorefrontConfiguration();
            this.SearchEngine = new SearchEngine(this.Configuration);
            this.ProductValidator = new ProductValidator();
        }

        /// <summary>Gets the user-customer maps.</summary>
        public IAuthorizationManager AuthorizationManager { get; }

        /// <summary>Gets the configuration.</summary>
        public IConfiguration Configuration { get; }

        /// <summary>Gets the search engine.</summary>
        public ISearchEngine SearchEngine { get; }

        /// <summary>Gets the product validator.</summary>
        public IProductValidator ProductValidator { get; }

        /// <summary>Signs a user in; the user's customer is read through the authorization manager.</summary>
        /// <param name="userId">The user id, the key of the user-customer map.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="email">The e-mail.</param>
        public void SignIn(string userId, string userName, string email)
        {
            this.userId = userId;
            this.userName = userName;
            this.email = email;
            this.customerIdClaim = null;
        }

        /// <summary>Signs the user out and forgets the signed-in cart ids.</summary>
        public void SignOut()
        {
            this.SignIn(null, null, null);
            this.cartIds.Remove((SessionType.Authenticated, CartType.Shopping));
            this.cartIds.Remove((SessionType.Authenticated, CartType.Checkout));
        }

        /// <inheritdoc/>
        public override string GetCulture() => this.Configuration.GetCurrentCulture();

        /// <inheritdoc/>
        public override string GetCurrentCustomerId(bool isMandatory)
        {
            string customerId = this.customerIdClaim;
            UserCustomerMap map;
            if (customerId == null && this.userId != null && this.AuthorizationManager.TryReadCustomerMap(this.userId, out map) && map.Status == UserCustomerMapStatus.Active)
            {
                customerId = map.CustomerId;
            }

            if (isMandatory && string.IsNullOrEmpty(customerId))
            {
                throw new DataValidationException(ServiceExecution.NotAuthorizedErrorCode, "No customer is signed in.");
            }

            return customerId;
        }

        /// <inheritdoc/>
        public override string GetUserName() => this.userName;

        /// <inheritdoc/>
        public override string GetUserIdentifier() => this.userId;

        /// <inheritdoc/>
        public override string GetUserEmail() => this.email;

        /// <inheritdoc/>
        public override void AddCustomClaims(string customerId) => this.customerIdClaim = customerId;

        /// <inheritdoc/>
        public override void ClearCheckoutCartIdInPersistenceStorage() => this.ClearCartIds(CartType.Checkout);

        /// <inheritdoc/>
        public override void ClearShoppingCartIdInPersistenceStorage() => this.ClearCartIds(CartType.Shopping);

        /// <inheritdoc/>
        public override void SetCartIdInPersistenceStorage(SessionType sessionType, CartType cartType, string cartId) => this.cartIds[(sessionType, cartType)] = cartId;

        /// <inheritdoc/>
        public override string GetShoppingCartIdFromPersistenceStorage(SessionType sessionType) => this.cartIds.GetValueOrDefault((sessionType, CartType.Shopping));

        /// <inheritdoc/>
        public override string GetCheckoutCartIdFromPersistenceStorage(SessionType sessionType) => this.cartIds.GetValueOrDefault((sessionType, CartType.Checkout));

        /// <inheritdoc/>
        public override SessionType GetSessionType() => this.userId == null ? SessionType.Anonymous : SessionType.Authenticated;

        /// <inheritdoc/>
        public override bool IsAssociated() => !string.IsNullOrEmpty(this.GetCurrentCustomerId(isMandatory: false));

        private void ClearCartIds(CartType cartType)
        {
            // Like deleting the cart cookie: forgotten for both session types.
            this.cartIds.Remove((SessionType.Anonymous, cartType));
            this.cartIds.Remove((SessionType.Authenticated, cartType));
        }
    }
}
