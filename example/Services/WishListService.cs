/*
 * Attaches a StorefrontSession to the SDK's wish list service base, which takes its search engine,
 * product validator and configuration from the session and uses the session as the service
 * utility. Any exception an action throws is caught by ServiceExecution.Execute and added to the
 * response. The authorized hook passes the current customer's id into the action, requiring one:
 * with no active mapped customer, the session's exception is recorded and the action does not run.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Example
{
    using System;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;

    /// <summary>The storefront's wish list service.</summary>
    public class WishListService : WishListServiceBase
    {
        /// <summary>
        /// Shared per-shopper session; every dependency override reads through it.
        /// </summary>
        private readonly StorefrontSession session;

        /// <summary>Initializes a new instance of the <see cref="WishListService"/> class.</summary>
        /// <param name="session">The shopper's session.</param>
        public WishListService(StorefrontSession session)
        {
            this.session = session;
        }

        /// <inheritdoc/>
        protected override ISearchEngine SearchEngine => this.session.SearchEngine;

        /// <inheritdoc/>
        protected override IProductValidator ProductValidator => this.session.ProductValidator;

        /// <inheritdoc/>
        protected override ServiceUtilityBase ServiceUtility => this.session;

        /// <inheritdoc/>
        protected override IConfiguration Configuration => this.session.Configuration;

        /// <inheritdoc/>
        protected override void Execute(ServiceResponse response, Action action) => ServiceExecution.Execute(response, action);

        /// <inheritdoc/>
        protected override void ExecuteAfterRequestValidation(ServiceResponse response, Action action) => ServiceExecution.Execute(response, action);

        /// <inheritdoc/>
        protected override void ExecuteForAuthorizedUser(ServiceResponse response, Action<string> action) => ServiceExecution.ExecuteForAuthorizedUser(response, this.session, action);
    }
}
