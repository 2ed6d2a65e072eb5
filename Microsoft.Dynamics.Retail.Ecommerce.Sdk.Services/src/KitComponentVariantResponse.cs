namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Represents a response containing a set of StoreFrontListItems for kit component products.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class KitComponentVariantResponse : ServiceResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KitComponentVariantResponse" /> class.
        /// </summary>
        public KitComponentVariantResponse()
        {
        }

        /// <summary>
        /// Gets or sets a list of StoreFrontListItems for kit component products.
        /// </summary>
        [DataMember]
        public IEnumerable<StorefrontListItem> KitComponentVariants { get; set; }
    }
}
