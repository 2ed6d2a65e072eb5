// Part of the plain in-memory stand-in for the commerce runtime, not the real one.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    /// <summary>A payment line of a cart.</summary>
    public class CartTenderLine
    {
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string TenderTypeId { get; set; }
        public string CardTypeId { get; set; }
        public string GiftCardId { get; set; }
        public string LoyaltyCardId { get; set; }
        public PaymentCard PaymentCard { get; set; }
        public TokenizedPaymentCard TokenizedPaymentCard { get; set; }
    }

    /// <summary>A payment card.</summary>
    public class PaymentCard
    {
        public string Address1 { get; set; }
        public string City { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string CardNumber { get; set; }
        public string CardTypes { get; set; }
        public string CCID { get; set; }
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
        public string NameOnCard { get; set; }
    }

    /// <summary>A tokenized payment card.</summary>
    public class TokenizedPaymentCard
    {
        public string Address1 { get; set; }
        public string City { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string CardTypes { get; set; }
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
        public string NameOnCard { get; set; }
        public CardTokenInfo CardTokenInfo { get; set; }
    }

    /// <summary>A card token.</summary>
    public class CardTokenInfo
    {
        public string MaskedCardNumber { get; set; }
        public string UniqueCardId { get; set; }
        public string CardToken { get; set; }
        public string ServiceAccountId { get; set; }
    }

    /// <summary>A gift card.</summary>
    public class GiftCard
    {
        public string Id { get; set; }
        public decimal Balance { get; set; }
        public string CurrencyCode { get; set; }
    }

    /// <summary>A tender type of the channel.</summary>
    public class TenderType
    {
        public string TenderTypeId { get; set; }
        public string Name { get; set; }

        /// <summary>The operation id (201 card, 214 gift card, 207 loyalty).</summary>
        public int OperationId { get; set; }
    }
}
