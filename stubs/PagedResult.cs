// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>A page of results.</summary>
    public class PagedResult<T>
    {
        /// <summary>Initializes a new instance of the <see cref="PagedResult{T}"/> class.</summary>
        internal PagedResult(IEnumerable<T> rows, QueryResultSettings settings)
        {
            this.Results = (settings != null && settings.Top > 0 ? rows.Take(settings.Top) : rows).ToList().AsReadOnly();
        }

        /// <summary>The rows.</summary>
        public ReadOnlyCollection<T> Results { get; set; }
    }
}
