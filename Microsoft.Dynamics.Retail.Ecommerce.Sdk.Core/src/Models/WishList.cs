namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// Wish list.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WishList
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WishList"/> class, with no lines.
        /// </summary>
        public WishList()
        {
            this.WishListLines = new Collection<WishListLine>();
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the customer id.
        /// </summary>
        [DataMember]
        public string CustomerId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the list is the favorite.
        /// </summary>
        [DataMember]
        public bool? IsFavorite { get; set; }

        /// <summary>
        /// Gets or sets the lines.
        /// </summary>
        [DataMember]
        public Collection<WishListLine> WishListLines { get; set; }
    }
}
