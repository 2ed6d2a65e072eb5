namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Type to hold a collection of providence and states.
    /// </summary>
    [DataContract]
    public class StateProvinceInfoResponse : ServiceResponse
    {
        /// <summary>
        /// Null until assigned; the constructor does not create an empty sequence.
        /// </summary>
        private IEnumerable<StateProvinceInfo> stateProvinces;

        /// <summary>
        /// Initializes a new instance of the <see cref="StateProvinceInfoResponse"/> class.
        /// </summary>
        public StateProvinceInfoResponse()
        {
        }

        /// <summary>
        /// Gets the collection of States/Provinces.
        /// </summary>
        [DataMember]
        public IEnumerable<StateProvinceInfo> StateProvinces
        {
            get { return this.stateProvinces; }
            // Only this assembly can assign the states and provinces.
            internal set { this.stateProvinces = value; }
        }
    }
}
