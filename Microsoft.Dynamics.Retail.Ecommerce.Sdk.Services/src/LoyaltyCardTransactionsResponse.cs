namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Type that holds a collection of loyalty card transactions.
    /// </summary>
    [DataContract]
    public class LoyaltyCardTransactionsResponse : ServiceResponse
    {
        /// <summary>
        /// The collection is read-only, so clients cannot add or remove transactions; replacing it
        /// is limited to this assembly.
        /// </summary>
        private ReadOnlyCollection<LoyaltyCardTransaction> loyaltyCardTransactions;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoyaltyCardTransactionsResponse"/> class.
        /// </summary>
        public LoyaltyCardTransactionsResponse()
        {
            // Starts as an empty read-only wrapper, so a response with no transactions serializes
            // an empty list rather than null.
            this.LoyaltyCardTransactions = new ReadOnlyCollection<LoyaltyCardTransaction>(new List<LoyaltyCardTransaction>());
        }

        /// <summary>
        /// Gets or sets the loyalty cards transactions.
        /// </summary>
        [DataMember]
        public ReadOnlyCollection<LoyaltyCardTransaction> LoyaltyCardTransactions
        {
            get { return this.loyaltyCardTransactions; }
            internal set { this.loyaltyCardTransactions = value; }
        }
    }
}
