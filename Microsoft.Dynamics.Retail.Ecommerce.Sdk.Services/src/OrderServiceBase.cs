using System.Runtime.InteropServices;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;

namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    /// <summary>
    /// Service operations from the order service that can be handled by a WCF class.
    /// </summary>
    [ComVisible(false)]
    public abstract class OrderServiceBase : ServiceBase<OrderController>, IOrderService
    {
        /// <summary>
        /// Gets the sales orders of the signed-in customer.
        /// </summary>
        /// <param name="includeSalesLines">Flag to include sales lines in sales orders retrieved</param>
        /// <returns>The sales order collection response.</returns>
        public virtual SalesOrderCollectionResponse GetSalesOrdersByCustomer(bool includeSalesLines)
        {
            SalesOrderCollectionResponse response = new SalesOrderCollectionResponse();

            // The account number comes from the signed-in user, so a caller can only list that
            // user's orders.
            this.ExecuteForAuthorizedUser(
                response,
                accountNumber =>
                {
                    // SearchEngine from the base class is passed to every order lookup in this
                    // class.
                    response.SalesOrders = this.Controller.GetSalesOrdersByCustomer(accountNumber, includeSalesLines, this.SearchEngine);
                });

            return response;
        }

        /// <summary>
        /// Gets the committed sales order by sales ID for a given user.
        /// </summary>
        /// <param name="salesId">Sales ID</param>
        /// <param name="includeSalesLines">Flag to include sales lines</param>
        /// <returns>The sales order response</returns>
        public virtual SalesOrderResponse GetCommittedSalesOrder(string salesId, bool includeSalesLines)
        {
            // SalesOrder is set only inside the lambda; if the lambda does not run, the response
            // keeps its default SalesOrder.
            SalesOrderResponse response = new SalesOrderResponse();

            this.ExecuteForAuthorizedUser(
                response,
                accountNumber =>
                {
                    // The lookup is keyed by salesId and the flag, with the same SearchEngine as
                    // the other order calls.
                    response.SalesOrder = this.Controller.GetCommittedSalesOrder(salesId, includeSalesLines, this.SearchEngine);
                });

            return response;
        }

        /// <summary>
        /// Gets the committed sales order by confirmation ID for a given user.
        /// </summary>
        /// <param name="confirmationId">Confirmation ID</param>
        /// <param name="includeSalesLines">Flag to include sales lines</param>
        /// <returns>The sales order response</returns>
        public virtual SalesOrderResponse GetCommittedSalesOrderByConfirmationId(string confirmationId, bool includeSalesLines)
        {
            SalesOrderResponse response = new SalesOrderResponse();

            // Same shape as GetCommittedSalesOrder, keyed by the confirmation ID instead of the
            // sales ID.
            this.ExecuteForAuthorizedUser(
                response,
                accountNumber =>
                {
                    response.SalesOrder = this.Controller.GetCommittedSalesOrderByConfirmationId(confirmationId, includeSalesLines, this.SearchEngine);
                });

            return response;
        }

        /// <summary>
        /// Gets the pending sales order by pending transaction ID for a given user.
        /// </summary>
        /// <param name="transactionId">Transaction ID</param>
        /// <param name="includeSalesLines">Flag to include sales lines</param>
        /// <returns>The sales order response</returns>
        public virtual SalesOrderResponse GetPendingSalesOrder(string transactionId, bool includeSalesLines)
        {
            SalesOrderResponse response = new SalesOrderResponse();

            // Same shape again, keyed by the pending transaction ID.
            this.ExecuteForAuthorizedUser(
                response,
                accountNumber =>
                {
                    response.SalesOrder = this.Controller.GetPendingSalesOrder(transactionId, includeSalesLines, this.SearchEngine);
                });

            return response;
        }
    }    
}
