namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Example
{
    using System;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;

    /// <summary>The Execute methods of the nine services.</summary>
    public static class ServiceExecution
    {
        /// <summary>Error code of an exception that carries none.</summary>
        public const string GeneralErrorCode = "GeneralError";

        /// <summary>Error code of a call that needs a signed-in customer when there is none.</summary>
        public const string NotAuthorizedErrorCode = "NotAuthorized";

        /// <summary>Runs the action; records a thrown exception on the response with its runtime error code (e.g. a DataValidationException's) or the general one.</summary>
        /// <param name="response">The response.</param>
        /// <param name="action">The action.</param>
        public static void Execute(ServiceResponse response, Action action)
        {
            try
            {
                action();
            }
            catch (CommerceRuntimeException ex)
            {
                // The message goes in as an argument: AddError formats its text.
                response.AddError(ex.ErrorResourceId, "{0}", ex.Message);
            }
            catch (Exception ex)
            {
                response.AddError(GeneralErrorCode, "{0}", ex.Message);
            }
        }

        /// <summary>Runs the action with the signed-in customer's account number; records an error when there is none.</summary>
        /// <param name="response">The response.</param>
        /// <param name="session">The session.</param>
        /// <param name="action">The action.</param>
        public static void ExecuteForAuthorizedUser(ServiceResponse response, ServiceUtilityBase session, Action<string> action)
        {
            Execute(response, () => action(session.GetCurrentCustomerId(isMandatory: true)));
        }
    }
}
