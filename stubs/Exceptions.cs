// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime
{
    using System;
    using System.Globalization;

    /// <summary>An error of the commerce runtime.</summary>
    public class CommerceRuntimeException : Exception
    {
        /// <summary>Initializes a new instance of the <see cref="CommerceRuntimeException"/> class.</summary>
        public CommerceRuntimeException(string errorResourceId, string message, params object[] args)
            : base(args == null || args.Length == 0 ? message : string.Format(CultureInfo.InvariantCulture, message, args))
        {
            this.ErrorResourceId = errorResourceId;
        }

        /// <summary>The error id.</summary>
        public string ErrorResourceId { get; }
    }

    /// <summary>Input refused by the runtime.</summary>
    public class DataValidationException : CommerceRuntimeException
    {
        /// <summary>Initializes a new instance of the <see cref="DataValidationException"/> class.</summary>
        public DataValidationException(string errorResourceId, string message, params object[] args)
            : base(errorResourceId, message, args)
        {
        }
    }

    /// <summary>A configuration error.</summary>
    public class ConfigurationException : CommerceRuntimeException
    {
        /// <summary>Initializes a new instance of the <see cref="ConfigurationException"/> class.</summary>
        public ConfigurationException(string errorResourceId, string message)
            : base(errorResourceId, message)
        {
        }
    }

    /// <summary>A failed call to headquarters (e.g. an unknown gift card).</summary>
    public class HeadquarterTransactionServiceException : CommerceRuntimeException
    {
        /// <summary>Initializes a new instance of the <see cref="HeadquarterTransactionServiceException"/> class.</summary>
        public HeadquarterTransactionServiceException(string message)
            : base("HeadquarterTransactionServiceError", message)
        {
        }
    }

    /// <summary>Validation error ids.</summary>
    public static class DataValidationErrors
    {
        /// <summary>Cart not found.</summary>
        public const string CartNotFound = "CartNotFound";

        /// <summary>Quantity not allowed.</summary>
        public const string InvalidQuantity = "InvalidQuantity";

        /// <summary>Payment amount of the wrong sign.</summary>
        public const string IncorrectPaymentAmountSign = "IncorrectPaymentAmountSign";

        /// <summary>Amount due not paid.</summary>
        public const string AmountDueMustBePaidBeforeCheckout = "AmountDueMustBePaidBeforeCheckout";

        /// <summary>More than one credit card.</summary>
        public const string MultipleCreditCardPaymentNotSupported = "MultipleCreditCardPaymentNotSupported";

        /// <summary>Several validation errors.</summary>
        public const string AggregateValidationError = "AggregateValidationError";

        /// <summary>Listing not found.</summary>
        public const string ListingIdNotFound = "ListingIdNotFound";

        /// <summary>Object not found.</summary>
        public const string ObjectNotFound = "ObjectNotFound";
    }

    /// <summary>Configuration error ids.</summary>
    public static class ConfigurationErrors
    {
        /// <summary>Tender type not configured.</summary>
        public const string UnableToFindTenderTypeConfig = "UnableToFindTenderTypeConfig";
    }
}
