namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// An error recorded on a service response.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ResponseError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResponseError"/> class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="errorMessage">The error message.</param>
        public ResponseError(string errorCode, string errorMessage)
        {
            this.ErrorCode = errorCode;
            this.ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        [DataMember]
        public string ErrorCode { get; private set; }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        [DataMember]
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Gets or sets the URL to redirect to; ServiceResponse.RedirectUrl returns the first non-blank one.
        /// </summary>
        [DataMember]
        public string RedirectUrl { get; set; }
    }
}
