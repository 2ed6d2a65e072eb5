namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Response object holding a collection of Payment card types.
    /// </summary>
    [DataContract]
    public sealed class PaymentCardTypesResponse : ServiceResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentCardTypesResponse" /> class.
        /// </summary>
        public PaymentCardTypesResponse()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentCardTypesResponse" /> class.
        /// </summary>
        public PaymentCardTypesResponse(Collection<PaymentCardType> cardTypes)
        {
            // Passed through without substitution, so the default constructor leaves CardTypes
            // null.
            this.CardTypes = cardTypes;
        }

        /// <summary>
        /// A null argument becomes an empty collection, so CardTypes is never null after this call.
        /// </summary>
        public void SetCardTypes(Collection<PaymentCardType> cardTypes)
        {
            this.CardTypes = cardTypes ?? new Collection<PaymentCardType>();
        }

        /// <summary>
        /// The private setter limits assignment to the constructors and SetCardTypes.
        /// </summary>
        [DataMember]
        public Collection<PaymentCardType> CardTypes { get; private set; }
    }
}
