namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers;

    /// <summary>
    /// Provides the sales order history.
    /// </summary>
    public class OrderController : ControllerBase
    {
        /// <summary>
        /// Gets the customer's sales orders, newest first.
        /// </summary>
        /// <param name="customerAccountNumber">Customer account number.</param>
        /// <param name="includeSalesLines">Whether the orders' lines are included.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>The sales orders.</returns>
        public virtual Collection<Models.SalesOrder> GetSalesOrdersByCustomer(string customerAccountNumber, bool includeSalesLines, ISearchEngine searchEngine)
        {
            var criteria = new SalesOrderSearchCriteria { CustomerAccountNumber = customerAccountNumber, IncludeDetails = includeSalesLines };

            return this.SearchOrders(criteria, searchEngine);
        }

        /// <summary>
        /// Gets a committed sales order by its sales identifier.
        /// </summary>
        /// <param name="salesId">Sales identifier.</param>
        /// <param name="includeSalesLines">Whether the order's lines are included.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>The sales order, or null.</returns>
        public virtual Models.SalesOrder GetCommittedSalesOrder(string salesId, bool includeSalesLines, ISearchEngine searchEngine)
        {
            if (string.IsNullOrWhiteSpace(salesId))
            {
                throw new ArgumentNullException("salesId");
            }

            var criteria = new SalesOrderSearchCriteria { SalesId = salesId, IncludeDetails = includeSalesLines };

            return this.SearchOrders(criteria, searchEngine).FirstOrDefault();
        }

        /// <summary>
        /// Gets a committed sales order by its confirmation (channel reference) identifier.
        /// </summary>
        /// <param name="confirmationId">Confirmation identifier.</param>
        /// <param name="includeSalesLines">Whether the order's lines are included.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>The sales order, or null.</returns>
        public virtual Models.SalesOrder GetCommittedSalesOrderByConfirmationId(string confirmationId, bool includeSalesLines, ISearchEngine searchEngine)
        {
            if (string.IsNullOrWhiteSpace(confirmationId))
            {
                throw new ArgumentNullException("confirmationId");
            }

            var criteria = new SalesOrderSearchCriteria { ChannelReferenceId = confirmationId, IncludeDetails = includeSalesLines };

            return this.SearchOrders(criteria, searchEngine).FirstOrDefault();
        }

        /// <summary>
        /// Gets a pending sales order by its transaction identifier.
        /// </summary>
        /// <param name="transactionId">Transaction identifier.</param>
        /// <param name="includeSalesLines">Whether the order's lines are included.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>The sales order, or null.</returns>
        public virtual Models.SalesOrder GetPendingSalesOrder(string transactionId, bool includeSalesLines, ISearchEngine searchEngine)
        {
            if (string.IsNullOrWhiteSpace(transactionId))
            {
                throw new ArgumentNullException("transactionId");
            }

            var criteria = new SalesOrderSearchCriteria { TransactionId = transactionId, IncludeDetails = includeSalesLines };

            return this.SearchOrders(criteria, searchEngine).FirstOrDefault();
        }

        private Collection<Models.SalesOrder> SearchOrders(SalesOrderSearchCriteria criteria, ISearchEngine searchEngine)
        {
            OrderManager manager = OrderManager.Create(CrtUtilities.GetCommerceRuntime());
            var orders = manager.SearchOrders(criteria, new QueryResultSettings()).Results;

            return new OrderMapper(this.Configuration).ConvertToViewModel(orders, criteria.IncludeDetails, searchEngine);
        }
    }
}
