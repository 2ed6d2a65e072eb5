namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;

    /// <summary>
    /// Base of the controllers.
    /// </summary>
    public abstract class ControllerBase
    {
        /// <summary>
        /// Gets the storefront configuration.
        /// </summary>
        protected IConfiguration Configuration { get; private set; }

        /// <summary>
        /// Sets the storefront configuration.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public void SetConfiguration(IConfiguration configuration)
        {
            this.Configuration = configuration;
        }
    }
}
