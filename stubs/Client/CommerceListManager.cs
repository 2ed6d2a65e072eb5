// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.Client
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>Wish lists, each reachable only by its customer.</summary>
    public class CommerceListManager
    {
        private readonly CommerceRuntime runtime;

        private CommerceListManager(CommerceRuntime runtime)
        {
            this.runtime = runtime;
        }

        /// <summary>Creates a manager.</summary>
        public static CommerceListManager Create(CommerceRuntime runtime)
        {
            return new CommerceListManager(runtime);
        }

        /// <summary>Gets a list.</summary>
        public CommerceList GetCommerceList(string commerceListId, string customerId)
        {
            return this.Change(commerceListId, customerId, list => { });
        }

        /// <summary>Gets a customer's lists.</summary>
        public ReadOnlyCollection<CommerceList> GetCommerceListsByCustomer(string customerId)
        {
            return this.runtime.Sync(() => this.runtime.Lists.Values.Where(l => string.Equals(l.CustomerId, customerId, StringComparison.OrdinalIgnoreCase)).Select(l => l.Copy()).ToList().AsReadOnly());
        }

        /// <summary>Creates a list with a new id; its lines get new line ids.</summary>
        public CommerceList CreateCommerceList(CommerceList commerceList)
        {
            lock (this.runtime.SyncRoot)
            {
                var list = new CommerceList { Id = this.runtime.NewId(), Name = commerceList.Name, CustomerId = commerceList.CustomerId, IsFavorite = commerceList.IsFavorite };
                this.runtime.Lists.Add(list.Id, list);
                this.Add(list, commerceList.CommerceListLines);
                return list.Copy();
            }
        }

        /// <summary>Sets a list's name and favorite flag.</summary>
        public CommerceList UpdateCommerceListProperties(CommerceList commerceList)
        {
            return this.Change(commerceList.Id, commerceList.CustomerId, list =>
            {
                list.Name = commerceList.Name;
                list.IsFavorite = commerceList.IsFavorite;
            });
        }

        /// <summary>Adds lines; a product already on the list adds to its quantity.</summary>
        public CommerceList AddCommerceListLines(string commerceListId, string customerId, IEnumerable<CommerceListLine> lines)
        {
            return this.Change(commerceListId, customerId, list => this.Add(list, lines));
        }

        /// <summary>Sets the quantity of the lines with the same line id, or else product id.</summary>
        public CommerceList UpdateCommerceListLines(string commerceListId, string customerId, IEnumerable<CommerceListLine> lines)
        {
            return this.Change(commerceListId, customerId, list =>
            {
                foreach (CommerceListLine line in lines)
                {
                    CommerceListLine stored = list.CommerceListLines.FirstOrDefault(l => string.IsNullOrEmpty(line.LineId) ? l.ProductId == line.ProductId : l.LineId == line.LineId)
                        ?? throw CommerceRuntime.NotFound("Wish list line", line.LineId ?? line.ProductId.ToString());
                    stored.Quantity = line.Quantity;
                }
            });
        }

        /// <summary>Removes the lines of the given products.</summary>
        public CommerceList RemoveCommerceListLines(string commerceListId, string customerId, IEnumerable<long> productIds)
        {
            return this.Change(commerceListId, customerId, list => list.CommerceListLines = list.CommerceListLines.Where(l => !productIds.Contains(l.ProductId)).ToList());
        }

        /// <summary>Deletes a list.</summary>
        public void DeleteCommerceList(string commerceListId, string customerId)
        {
            this.Change(commerceListId, customerId, list => this.runtime.Lists.Remove(list.Id));
        }

        /// <summary>Changes the list of an id if it is the customer's, and returns a copy; otherwise throws.</summary>
        private CommerceList Change(string commerceListId, string customerId, Action<CommerceList> change)
        {
            lock (this.runtime.SyncRoot)
            {
                CommerceList list;
                if (commerceListId == null || !this.runtime.Lists.TryGetValue(commerceListId, out list) || !string.Equals(list.CustomerId, customerId, StringComparison.OrdinalIgnoreCase))
                {
                    throw CommerceRuntime.NotFound("Wish list", commerceListId);
                }

                change(list);
                return list.Copy();
            }
        }

        /// <summary>Adds lines to a list; a product already on it adds to its quantity.</summary>
        private void Add(CommerceList list, IEnumerable<CommerceListLine> lines)
        {
            var stored = list.CommerceListLines.ToList();
            foreach (CommerceListLine line in lines ?? new CommerceListLine[0])
            {
                CommerceListLine same = stored.FirstOrDefault(l => l.ProductId == line.ProductId);
                if (same != null)
                {
                    same.Quantity += line.Quantity;
                }
                else
                {
                    stored.Add(new CommerceListLine { CommerceListId = list.Id, LineId = this.runtime.NewId(), CustomerId = list.CustomerId, ProductId = line.ProductId, Quantity = line.Quantity });
                }
            }

            list.CommerceListLines = stored;
        }
    }
}
