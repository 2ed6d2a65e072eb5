namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core
{
    using System.Configuration;
    using System.Globalization;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;

    /// <summary>
    /// Access to the commerce runtime.
    /// </summary>
    public static class CrtUtilities
    {
        /// <summary>
        /// The app settings key naming the channel data file.
        /// </summary>
        private const string ChannelDataFilePropertyName = "CommerceRuntime_ChannelDataFile";

        /// <summary>
        /// Guards the creation of the runtime.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// The runtime of the process.
        /// </summary>
        private static CommerceRuntime runtime;

        /// <summary>
        /// Gets the commerce runtime, created on first use (one per process).
        /// </summary>
        /// <returns>The commerce runtime.</returns>
        public static CommerceRuntime GetCommerceRuntime()
        {
            lock (SyncRoot)
            {
                if (runtime == null)
                {
                    runtime = CommerceRuntime.Create(ConfigurationManager.AppSettings[ChannelDataFilePropertyName]);
                }

                return runtime;
            }
        }

        /// <summary>
        /// Gets the culture of the channel's default language.
        /// </summary>
        /// <returns>The culture.</returns>
        public static CultureInfo GetChannelDefaultCulture()
        {
            return new CultureInfo(ChannelManager.Create(GetCommerceRuntime()).GetChannelConfiguration().DefaultLanguageId);
        }
    }
}
