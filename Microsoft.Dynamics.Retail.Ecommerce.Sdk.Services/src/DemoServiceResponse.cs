namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Runtime.Serialization;

    /// <summary>
    ///     ServiceResponse containing the result of the DemoService WhoAmI method.
    /// </summary>
    [DataContract]
    public sealed class DemoServiceResponse : ServiceResponse
    {
        /// <summary>
        ///     Gets or sets  the result for the DemoService WhoAmI method.
        /// </summary>
        [DataMember]
        public string SomeData { get; set; }
    }
}
