// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>A customer's wish list.</summary>
    public class CommerceList
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string CustomerId { get; set; }
        public bool IsFavorite { get; set; }
        public IEnumerable<CommerceListLine> CommerceListLines { get; set; } = new List<CommerceListLine>();

        /// <summary>Copies the list and its lines.</summary>
        internal CommerceList Copy()
        {
            var copy = (CommerceList)this.MemberwiseClone();
            copy.CommerceListLines = this.CommerceListLines.Select(l => l.Copy()).ToList();
            return copy;
        }
    }

    /// <summary>A line of a wish list.</summary>
    public class CommerceListLine
    {
        public string CommerceListId { get; set; }
        public string LineId { get; set; }
        public string CustomerId { get; set; }
        public long ProductId { get; set; }
        public decimal Quantity { get; set; }

        /// <summary>Copies the line.</summary>
        internal CommerceListLine Copy()
        {
            return (CommerceListLine)this.MemberwiseClone();
        }
    }
}
