// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    using System.Collections.Generic;

    /// <summary>A postal address (members named as in the SDK's address).</summary>
    public class Address
    {
        /// <summary>The country code (e.g. US).</summary>
        public string Country { get; set; }

        public string State { get; set; }
        public string County { get; set; }
        public string City { get; set; }
        public string DistrictName { get; set; }
        public string AttentionTo { get; set; }
        public string Name { get; set; }
        public string Street { get; set; }
        public string StreetNumber { get; set; }
        public string ZipCode { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string EmailContent { get; set; }
        public long RecordId { get; set; }
        public bool Deactivate { get; set; }
        public bool IsPrimary { get; set; }
        public int AddressTypeValue { get; set; }
        public string AddressFriendlyName { get; set; }

        /// <summary>Copies the address.</summary>
        internal Address Copy()
        {
            return (Address)this.MemberwiseClone();
        }
    }

    /// <summary>A customer.</summary>
    public class Customer
    {
        public string AccountNumber { get; set; }

        /// <summary>The party number of the contact to make a customer of.</summary>
        public string NewCustomerPartyNumber { get; set; }

        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Language { get; set; }
        public string Phone { get; set; }
        public IList<Address> Addresses { get; set; } = new List<Address>();

        /// <summary>The party number.</summary>
        internal string PartyNumber { get; set; }

        /// <summary>Copies the customer and its addresses.</summary>
        internal Customer Copy()
        {
            var copy = (Customer)this.MemberwiseClone();
            copy.Addresses = new List<Address>();
            foreach (Address address in this.Addresses ?? new Address[0])
            {
                copy.Addresses.Add(address?.Copy());
            }

            return copy;
        }
    }

    /// <summary>A customer or contact found by a search.</summary>
    public class GlobalCustomer
    {
        /// <summary>The account number (null for a contact that is not a customer).</summary>
        public string AccountNumber { get; set; }

        public string PartyNumber { get; set; }
    }

    /// <summary>Customer search criteria.</summary>
    public class CustomerSearchCriteria
    {
        /// <summary>The keyword, matched against e-mail and names.</summary>
        public string Keyword { get; set; }
    }

    /// <summary>A name and a value.</summary>
    public class NameValuePair
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>A mail recorded in the stand-in's outbox.</summary>
    public class SentEmail
    {
        public string EmailAddress { get; set; }
        public string TemplateId { get; set; }
        public IList<NameValuePair> Content { get; set; }

        /// <summary>Whether it is an account activation mail.</summary>
        public bool IsActivation { get; set; }
    }
}
