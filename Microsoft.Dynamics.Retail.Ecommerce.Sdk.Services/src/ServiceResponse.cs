namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Contains basic information from the service method call.
    /// </summary>
    [DataContract]
    public class ServiceResponse
    {
        private List<ResponseError> errors;
        private bool canRetry;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceResponse"/> class.
        /// </summary>
        protected ServiceResponse()
        {
            // Errors starts as an empty list, so HasErrors and RedirectUrl can enumerate it
            // without a null check.
            this.Errors = new List<ResponseError>();
        }

        /// <summary>
        /// Gets a value indicating whether the request has errors.
        /// </summary>
        public bool HasErrors
        {
            // True as soon as one error exists; an empty list means success.
            get { return this.Errors.Any(); }
        }

        /// <summary>
        /// Gets or sets the URL to redirect to from a service response (used after an external payment authorization).
        /// </summary>
        [DataMember]
        public string RedirectUrl
        {
            get
            {
                if (this.HasErrors)
                {
                    // Takes the first error that carries a non-blank redirect link, so when
                    // several errors have links, the earliest added wins.
                    ResponseError responseError = this.Errors.FirstOrDefault(item => !string.IsNullOrWhiteSpace(item.RedirectUrl));
                    if (responseError != null)
                    {
                        return responseError.RedirectUrl;
                    }
                }

                // With no errors or no linked error, an empty string is returned rather than null.
                return string.Empty;
            }

            // The setter ignores its value; it exists only so the member can be serialized, and
            // the link always comes from the errors.
            set
            {
            }
        }

        /// <summary>
        /// Gets a list of errors matching the upcoming request.
        /// </summary>
        [DataMember]
        public List<ResponseError> Errors
        {
            get { return this.errors; }
            private set { this.errors = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the request can retry to execute.
        /// </summary>
        [DataMember]
        public bool CanRetry
        {
            get { return this.canRetry; }
            set { this.canRetry = value; }
        }

        /// <summary>
        /// Adds a new error.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="args">Optional extra arguments to format the error message with.</param>
        public void AddError(string errorCode, string errorMessage, params object[] args)
        {
            // The message is a composite format string, so literal braces in it must be doubled or
            // Format throws; with no args the text passes through unchanged.
            this.Errors.Add(new ResponseError(errorCode, string.Format(CultureInfo.CurrentCulture, errorMessage, args)));
        }
    }
}
