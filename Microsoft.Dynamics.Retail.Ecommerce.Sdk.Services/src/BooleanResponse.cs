namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Represents a response containing a boolean value.
    /// </summary>
    [DataContract]
    public class BooleanResponse : ServiceResponse
    {
        /// <summary>
        /// Defaults to false, so a failed call that never sets it reads the same as a genuine
        /// false; check HasErrors to tell them apart.
        /// </summary>
        private bool isTrue;

        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanResponse"/> class.
        /// </summary>
        public BooleanResponse()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether the request was true or false.
        /// </summary>
        [DataMember]
        public bool IsTrue
        {
            get { return this.isTrue; }
            set { this.isTrue = value; }
        }
    }
}
