/*
 * Serializable company settings that name the printer for each kind of printed document (sale
 * orders, packing slips, invoices, purchase orders and others) and for each label type. They also
 * hold the chosen sizes for item barcode, tiny and case labels.
 */
using OMS.Models.Shared.Enums.LabelSize;
using System;

namespace OMS.Domain.Models.Settings.CompanySettings
{
    [Serializable]
    public class PrinterSettingsModel
    {
        public string SaleOrderPdfPrinter { get; set; }
        public string PackingSlipPdfPrinter { get; set; }
        public string PickOrderPdfPrinter { get; set; }
        public string InvoicePdfPrinter { get; set; }
        public string CustomerCreditPdfPrinter { get; set; }
        public string PurchaseOrderPdfPrinter { get; set; }
        public string ItemReceiptPdfPrinter { get; set; }
        public string ShipmentLoadTrackingPdfPrinter { get; set; }
        public string BillPdfPrinter { get; set; }
        public string PhysicalInventoryCountPdfPrinter { get; set; }
        public string VendorCreditPdfPrinter { get; set; }
        public string ItemBarCodeLabelPrinter { get; set; }
        public string TinyLabelPrinter { get; set; }
        public string CaseLabelPrinter { get; set; }
        public string PalletLabelPrinter { get; set; }
        public string BinsAndAisleLabelPrinter { get; set; }
        public string PaymentReceiptPrinter { get; set; }

        /// <summary>
        /// The label sizes are nullable enums, so each can be left unset. Pallet and bins-and-aisle
        /// labels have a printer setting here but no size setting.
        /// </summary>
        public ItemLabelSize? ItemBarCodeLabelSize { get; set; }

        public TinyLabelSize? TinyLabelSize { get; set; }

        public CaseLabelSize? CaseLabelSize { get; set; }
    }
}
