namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    /// <summary>
    /// The order service operations; implemented by OrderServiceBase.
    /// </summary>
    public interface IOrderService
    {
        /// <summary>
        /// Gets the sales orders of the signed-in customer.
        /// </summary>
        SalesOrderCollectionResponse GetSalesOrdersByCustomer(bool includeSalesLines);

        /// <summary>
        /// Gets the committed sales order by sales ID for a given user.
        /// </summary>
        SalesOrderResponse GetCommittedSalesOrder(string salesId, bool includeSalesLines);

        /// <summary>
        /// Gets the committed sales order by confirmation ID for a given user.
        /// </summary>
        SalesOrderResponse GetCommittedSalesOrderByConfirmationId(string confirmationId, bool includeSalesLines);

        /// <summary>
        /// Gets the pending sales order by pending transaction ID for a given user.
        /// </summary>
        SalesOrderResponse GetPendingSalesOrder(string transactionId, bool includeSalesLines);
    }
}
