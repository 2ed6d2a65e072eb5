namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;

    /// <summary>
    /// Abstract class which serves as the base for all services.
    /// </summary>
    /// <typeparam name="T">The controller.</typeparam>
    public abstract class ServiceBase<T> where T : ControllerBase, new()
    {
        /// <summary>
        /// One lock object is shared by every instance of this closed generic type, so controller
        /// creation is serialised across all services of the same controller type.
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// This controller is thread safe.
        /// </summary>
        private T controllerValue;

        /// <summary>
        /// Gets the search engine to use in this instance.
        /// </summary>
        protected abstract ISearchEngine SearchEngine { get; }

        /// <summary>
        /// Gets the product validator to use in this instance.
        /// </summary>
        protected abstract IProductValidator ProductValidator { get; }

        /// <summary>
        /// Gets Service Utility.
        /// </summary>
        protected abstract ServiceUtilityBase ServiceUtility { get; }

        /// <summary>
        /// Gets Configuration.
        /// </summary>
        protected abstract IConfiguration Configuration { get; }

        /// <summary>
        /// Gets the controller.
        /// </summary>
        protected T Controller
        {
            get
            {
                // The first null check skips the lock once the controller exists; the second check
                // inside the lock stops two threads that both saw null from each creating a
                // controller.
                if (this.controllerValue == null)
                {
                    lock (syncRoot)
                    {
                        if (this.controllerValue == null)
                        {
                            // Configuration is applied before the instance is published to the
                            // field.
                            T controller = this.CreateController();
                            controller.SetConfiguration(this.Configuration);
                            this.controllerValue = controller;
                        }
                    }
                }

                return this.controllerValue;
            }
        }

        /// <summary>
        /// Allows implementer to provide its own controller instance.
        /// </summary>
        /// <returns>A controller.</returns>
        protected virtual T CreateController()
        {
            return new T();
        }

        /// <summary>
        /// Executes the action which receives the session if available.
        /// </summary>
        /// <param name="response">The response to contain service errors, if any exceptions are thrown from the action.</param>
        /// <param name="action">The action.</param>
        protected abstract void Execute(ServiceResponse response, Action action);

        /// <summary>
        /// Execute an action and populate the response appropriately if additional request validation has already been performed.
        /// </summary>
        /// <param name="response">The response to be populated.</param>
        /// <param name="action">The action to be executed.</param>
        protected abstract void ExecuteAfterRequestValidation(ServiceResponse response, Action action);

        /// <summary>
        /// Execute an action and populate the response appropriately while ensuring that the current session is an authorized one.
        /// </summary>
        /// <param name="response">The response to be populated.</param>
        /// <param name="action">The action to be executed.</param>
        protected abstract void ExecuteForAuthorizedUser(ServiceResponse response, Action<string> action);
    }
}
