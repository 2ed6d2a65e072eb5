// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Retail.Diagnostics
{
    using System;
    using System.Diagnostics;
    using System.Globalization;

    /// <summary>Writes messages and exceptions to the trace.</summary>
    public static class NetTracer
    {
        /// <summary>Traces an error.</summary>
        public static void Error(Exception exception, string message, params object[] args)
        {
            Trace.TraceError(Format(exception, message, args));
        }

        /// <summary>Traces a warning.</summary>
        public static void Warning(Exception exception, string message, params object[] args)
        {
            Trace.TraceWarning(Format(exception, message, args));
        }

        /// <summary>Formats a message and appends the exception.</summary>
        private static string Format(Exception exception, string message, object[] args)
        {
            string text = args == null || args.Length == 0 ? message : string.Format(CultureInfo.InvariantCulture, message, args);
            return exception == null ? text : text + " " + exception;
        }
    }
}
