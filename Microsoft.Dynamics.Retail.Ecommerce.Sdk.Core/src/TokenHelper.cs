namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Generates transaction ids and order numbers.
    /// </summary>
    public static class TokenHelper
    {
        /// <summary>
        /// Generates a new unique transaction id.
        /// </summary>
        /// <returns>The transaction id.</returns>
        public static string GenerateTransactionId()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Generates an order number from a mask: '#' becomes a random digit, '@' a random upper-case letter, other characters are kept.
        /// </summary>
        /// <param name="orderNumberMask">The mask, e.g. "#####@@@@@".</param>
        /// <param name="userName">The user placing the order (not part of the number).</param>
        /// <returns>The order number.</returns>
        public static string GenerateOrderNumber(string orderNumberMask, string userName)
        {
            StringBuilder orderNumber = new StringBuilder(orderNumberMask.Length);
            foreach (char c in orderNumberMask)
            {
                if (c == '#')
                {
                    orderNumber.Append((char)('0' + RandomNumberGenerator.GetInt32(10)));
                }
                else if (c == '@')
                {
                    orderNumber.Append((char)('A' + RandomNumberGenerator.GetInt32(26)));
                }
                else
                {
                    orderNumber.Append(c);
                }
            }

            return orderNumber.ToString();
        }
    }
}
