// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.Client
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>Customers, customer search and the mail outbox.</summary>
    public class CustomerManager
    {
        private const string ActivationTokenName = "ActivationToken";

        private readonly CommerceRuntime runtime;

        private CustomerManager(CommerceRuntime runtime)
        {
            this.runtime = runtime;
        }

        /// <summary>Creates a manager.</summary>
        public static CustomerManager Create(CommerceRuntime runtime)
        {
            return new CustomerManager(runtime);
        }

        /// <summary>Gets a customer.</summary>
        public Customer GetCustomer(string accountNumber)
        {
            return this.runtime.Sync(() => accountNumber != null && this.runtime.Customers.TryGetValue(accountNumber, out Customer customer) ? customer.Copy() : null);
        }

        /// <summary>Creates a customer with a new account number; with NewCustomerPartyNumber set, from that contact.</summary>
        public Customer CreateCustomer(Customer customer)
        {
            lock (this.runtime.SyncRoot)
            {
                Customer created = customer.Copy();
                if (!string.IsNullOrEmpty(customer.NewCustomerPartyNumber))
                {
                    ContactData contact = this.runtime.Data.Contacts.FirstOrDefault(c => c.PartyNumber == customer.NewCustomerPartyNumber) ?? throw CommerceRuntime.NotFound("Contact", customer.NewCustomerPartyNumber);
                    created.FirstName = created.FirstName ?? contact.FirstName;
                    created.LastName = created.LastName ?? contact.LastName;
                    created.Email = created.Email ?? contact.Email;
                    created.PartyNumber = contact.PartyNumber;
                    this.runtime.Data.Contacts.Remove(contact);
                }

                created.NewCustomerPartyNumber = null;
                created.AccountNumber = string.Format(CultureInfo.InvariantCulture, "C-{0}", 5000 + this.runtime.Next());
                this.KeepAddresses(created);
                this.runtime.Customers.Add(created.AccountNumber, created);
                return created.Copy();
            }
        }

        /// <summary>Replaces a customer's data.</summary>
        public Customer UpdateCustomer(Customer customer)
        {
            lock (this.runtime.SyncRoot)
            {
                Customer stored = this.Get(customer.AccountNumber);
                Customer updated = customer.Copy();
                updated.PartyNumber = stored.PartyNumber;
                this.KeepAddresses(updated);
                this.runtime.Customers[stored.AccountNumber] = updated;
                return updated.Copy();
            }
        }

        /// <summary>Finds customers and contacts whose e-mail or name contains the keyword.</summary>
        public PagedResult<GlobalCustomer> SearchCustomers(CustomerSearchCriteria criteria, QueryResultSettings settings)
        {
            Func<string, string, string, bool> match = (email, first, last) => new[] { email, first, last, first + " " + last }.Any(s => s != null && s.IndexOf(criteria.Keyword ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0);
            lock (this.runtime.SyncRoot)
            {
                var found = this.runtime.Customers.Values.Where(c => match(c.Email, c.FirstName, c.LastName))
                    .Select(c => new GlobalCustomer { AccountNumber = c.AccountNumber, PartyNumber = c.PartyNumber })
                    .Concat(this.runtime.Data.Contacts.Where(c => match(c.Email, c.FirstName, c.LastName))
                    .Select(c => new GlobalCustomer { PartyNumber = c.PartyNumber }));
                return new PagedResult<GlobalCustomer>(found, settings);
            }
        }

        /// <summary>Records a mail to a customer in the outbox.</summary>
        public void SendEmailToCustomer(string customerId, string templateId, ICollection<NameValuePair> emailContent)
        {
            lock (this.runtime.SyncRoot)
            {
                this.Send(this.Get(customerId).Email, templateId, emailContent, false);
            }
        }

        /// <summary>Records an account activation mail (its content holds the ActivationToken) in the outbox.</summary>
        public void SendAccountActivationEmailToCustomer(string emailAddress, string templateId, ICollection<NameValuePair> emailContent)
        {
            lock (this.runtime.SyncRoot)
            {
                this.Send(emailAddress, templateId, emailContent, true);
            }
        }

        /// <summary>Refuses an e-mail and token pair that no activation mail carried or that was used.</summary>
        public void ValidateAccountActivationRequest(string emailAddress, string activationToken)
        {
            lock (this.runtime.SyncRoot)
            {
                bool sent = this.runtime.Outbox.Any(m => m.IsActivation && string.Equals(m.EmailAddress, emailAddress, StringComparison.OrdinalIgnoreCase)
                    && m.Content.Any(p => p.Name == ActivationTokenName && p.Value == activationToken));
                if (!sent || string.IsNullOrEmpty(activationToken) || this.runtime.UsedActivations.Contains(emailAddress + "|" + activationToken))
                {
                    throw new DataValidationException(DataValidationErrors.ObjectNotFound, "No pending account activation for {0} with this token.", emailAddress);
                }
            }
        }

        /// <summary>Uses up an activation e-mail and token pair.</summary>
        public void FinalizeAccountActivation(string emailAddress, string activationToken)
        {
            lock (this.runtime.SyncRoot)
            {
                this.ValidateAccountActivationRequest(emailAddress, activationToken);
                this.runtime.UsedActivations.Add(emailAddress + "|" + activationToken);
            }
        }

        /// <summary>The mails recorded in the outbox (stand-in only, for inspection).</summary>
        public ReadOnlyCollection<SentEmail> GetSentEmails()
        {
            return this.runtime.Sync(() => this.runtime.Outbox.ToList().AsReadOnly());
        }

        /// <summary>Finds a customer or throws.</summary>
        private Customer Get(string accountNumber)
        {
            return (accountNumber == null ? null : this.runtime.Customers.GetValueOrDefault(accountNumber)) ?? throw CommerceRuntime.NotFound("Customer", accountNumber);
        }

        /// <summary>Drops the deactivated addresses of a customer to store and gives each new one a record id.</summary>
        private void KeepAddresses(Customer customer)
        {
            customer.Addresses = customer.Addresses.Where(a => a?.Deactivate == false).ToList();
            foreach (Address address in customer.Addresses.Where(a => a.RecordId == 0))
            {
                address.RecordId = 68719485000 + this.runtime.Next();
            }
        }

        /// <summary>Records a copy of a mail in the outbox.</summary>
        private void Send(string emailAddress, string templateId, IEnumerable<NameValuePair> content, bool isActivation)
        {
            var copy = content.Select(p => new NameValuePair { Name = p.Name, Value = p.Value }).ToList();
            this.runtime.Outbox.Add(new SentEmail { EmailAddress = emailAddress, TemplateId = templateId, Content = copy, IsActivation = isActivation });
        }
    }
}
