/*
 * Fixed user-facing validation messages for the sale order edit screen, mostly one "field is
 * required" text per mandatory header or line field. The curly quotation marks are part of the
 * text. Because these are const, their values are copied into every caller at compile time, so a
 * changed message reaches other assemblies only after they are rebuilt.
 * ItemTaxCodeRequiredErrorMessage and TaxRequiredErrorMessage hold the same text, so a message
 * alone does not tell a line tax error from an order tax error.
 */
namespace OMS.ViewModels.SaleOrder.Edit.Constants
{
    public class ValidationSaleOrderConstant
    {
        public const string CustomerRequiredErrorMessage = "“Customer” field is required";
        public const string PaymentTermsRequiedErrorMessage = "“Payment Terms” field is required";
        public const string SalesRepRequiredErrorMessage = "“Sales Rep” field is required";
        public const string TruckTypeRequiredErrorMessage = "“Truck Type” field is required";
        public const string SalesOrderDateRequiredErrorMessage = "“SO Date” field is required";
        public const string ShipmentDateRequiredErrorMessage = "“Shipment Date” field is required";
        public const string InvoiceDateRequiredErrorMessage = "“Invoice Date” field is required";
        public const string ShipDateRequiredErrorMessage = "“Ship Date” field is required";
        public const string StoreRequiredErrorMessage = "“Store” field is required";
        public const string ItemRequiredErrorMessage = "“Item” field is required";
        public const string ItemQtyRequiredErrorMessage = "“Qty” field is required";
        public const string ItemTaxCodeRequiredErrorMessage = "“Tax” field is required";
        public const string ItemRateRequiredErrorMessage = "“Rate” field is required";
        public const string ItemTotalAmountRequiredErrorMessage = "“Amount” field is required";
        public const string ItemUomAmountRequiredErrorMessage = "“Unit of Measure” field is required";
        public const string TaxRequiredErrorMessage = "“Tax” field is required";
        public const string ShippingZoneRequiredErrorMessage = "“Shipping Zone” field is required";
        public const string CustomerPoRequiredErrorMessage = "“Customer PO” field is required";
        /// <summary>
        /// Unlike the others, this is a full sentence, worded for a customer that requires a PO
        /// rather than for an empty field.
        /// </summary>
        public const string CustomerPoRequiredForCustomerErrorMessage = "Customer PO is required for this customer. Please enter a PO number before saving.";
        public const string CarrierRequiredErrorMessage = "“Carrier” field is required";
    }
}
