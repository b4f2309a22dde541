/*
 * Flags that mark which ship-to address parts are required, plus two flags for whether a contact
 * card is required in the invoice and sale order address popups; no logic.
 */
namespace OMS.Models.Shared.Settings
{
    public class AddressValidationSettingsRuleDto
    {
        public bool RequiredShipToAddressName { get; set; }

        public bool RequiredShipToLine1 { get; set; }

        public bool RequiredShipToCity { get; set; }

        public bool RequiredShipToState { get; set; }

        public bool RequiredShipToZip { get; set; }

        public bool RequiredShipToCountry { get; set; }

        public bool RequiredShipToPhone { get; set; }

        public bool RequiredShipToZone { get; set; }

        public bool ContactCardRequiredOnInvoiceAddressPopup { get; set; }

        public bool ContactCardRequiredOnSaleOrderAddressPopup { get; set; }
    }
}
