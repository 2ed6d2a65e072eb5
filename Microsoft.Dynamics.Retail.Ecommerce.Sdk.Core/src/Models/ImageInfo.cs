namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Image of a product.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ImageInfo
    {
        /// <summary>
        /// Gets or sets the image URL.
        /// </summary>
        [DataMember]
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the alternative text.
        /// </summary>
        [DataMember]
        public string AltText { get; set; }
    }
}
