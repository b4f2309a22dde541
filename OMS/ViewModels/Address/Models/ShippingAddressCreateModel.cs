namespace OMS.ViewModels.Address.Models
{
    /// <summary>
    /// Input for the dialog that adds a ship-to address to a customer.
    /// </summary>
    public class ShippingAddressCreateModel
    {
        /// <summary>
        /// Name of the customer the address is added to, shown as the dialog's parent.
        /// </summary>
        public string ParentName { get; set; }

        /// <summary>
        /// When set, the dialog offers no copying from another address.
        /// </summary>
        public bool DisableCopy { get; set; }

        public string Name { get; set; }

        public long? CustomerId { get; set; }

        public bool UseCustomerAddresses { get; set; }
    }
}
