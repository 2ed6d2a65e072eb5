namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// How an order or a line is delivered.
    /// </summary>
    public enum DeliveryPreferenceType
    {
        /// <summary>
        /// No preference.
        /// </summary>
        None = 0,

        /// <summary>
        /// Shipped to an address.
        /// </summary>
        ShipToAddress = 1,

        /// <summary>
        /// Picked up in a store.
        /// </summary>
        PickupFromStore = 2,

        /// <summary>
        /// Delivered by e-mail.
        /// </summary>
        ElectronicDelivery = 3
    }
}
