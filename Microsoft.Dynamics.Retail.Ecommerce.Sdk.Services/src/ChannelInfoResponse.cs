namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Type used for logging into the service.
    /// </summary>
    [DataContract]
    public class ChannelInfoResponse : ServiceResponse
    {
        /// <summary>
        /// Stays null unless the service assigns a configuration, such as when the call reports
        /// errors.
        /// </summary>
        private ChannelConfiguration channelConfiguration;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelInfoResponse"/> class.
        /// </summary>
        public ChannelInfoResponse()
        {
        }

        /// <summary>
        /// Gets or sets the channel configuration.
        /// </summary>
        [DataMember]
        public ChannelConfiguration ChannelConfiguration
        {
            get { return this.channelConfiguration; }
            set { this.channelConfiguration = value; }
        }
    }
}
