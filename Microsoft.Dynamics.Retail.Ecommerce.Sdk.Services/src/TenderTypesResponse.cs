namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// Response object holding the tender types of the channel.
    /// </summary>
    [DataContract]
    public sealed class TenderTypesResponse : ServiceResponse
    {
        /// <summary>
        /// A null argument becomes an empty collection, so TenderTypes is never null after this call.
        /// </summary>
        public void SetTenderTypes(Collection<string> tenderTypes)
        {
            this.TenderTypes = tenderTypes ?? new Collection<string>();
        }

        /// <summary>
        /// Gets the tender types; the private setter limits assignment to SetTenderTypes.
        /// </summary>
        [DataMember]
        public Collection<string> TenderTypes { get; private set; }
    }
}
