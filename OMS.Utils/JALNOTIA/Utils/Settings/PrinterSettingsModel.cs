/*
 * Holds one station's printing configuration as flat properties: for each document or label kind,
 * a printer name and, where it applies, a size, orientation, collation or vertical alignment. It
 * also holds payment terminals, cash-drawer settings and report-printing options. The object
 * travels as JSON: Copy makes a deep copy by serializing and reading back, and CopyFromOldModel
 * builds one from the domain settings model by matching property names. Properties missing from
 * the JSON keep their initial values, and IsValidPrinterPort, which is never serialized, is false
 * after either copy.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Enums.LabelType;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using OMS.Domain.Models.Settings.CompanySettings;
using OMS.Utils.Settings.Terminal;

namespace OMS.Utils.Settings
{
    public class PrinterSettingsModel
    {
        public Guid? PrintStationId { get; set; }
        public string PrintStationLabel { get; set; }
        public string SaleOrderPdfPrinter { get; set; }
        public string PackingSlipPdfPrinter { get; set; }
        /// <summary>
        /// Collate flags pair with the printer just above them and control whether multi-copy jobs
        /// print in complete sets.
        /// </summary>
        public bool PackingSlipPdfPrinterCollate { get; set; }
        public string PackingSlipWithLabelPdfPrinter { get; set; }
        public string BillOfLadingPrinter { get; set; }
        public string PickOrderPdfPrinter { get; set; }
        public bool PickOrderPdfPrinterCollate { get; set; }
        /// <summary>
        /// Each landscape flag pairs with its report's printer; the awaiting-POs schedule starts
        /// true and the others start false.
        /// </summary>
        public bool PickOrderPdfLandscape { get; set; }
        public string InvoicePdfPrinter { get; set; }
        public string CustomerCreditPdfPrinter { get; set; }
        public string TransferOrderPdfPrinter { get; set; }
        public string PurchaseOrderPdfPrinter { get; set; }
        public string ItemReceiptPdfPrinter { get; set; }
        public string ShipmentLoadTrackingPdfPrinter { get; set; }
        public string BillPdfPrinter { get; set; }
        public string PhysicalInventoryCountPdfPrinter { get; set; }
        public string VendorCreditPdfPrinter { get; set; }
        public string ItemShippingPdfPrinter { get; set; }
        public string MovementReplenishmentPdfPrinter { get; set; }
        
        public string ShippingScheduleGroupedByZonePdfPrinter { get; set; }
        public bool ShippingScheduleGroupedByZoneLandscape { get; set; }
        
        public string ShippingScheduleAwaitingPOsPdfPrinter { get; set; }
        public bool ShippingScheduleAwaitingPOsLandscape { get; set; } = true;
        
        public string RoutePaperworkPdfPrinter { get; set; }
        public bool RoutePaperworkPdfPrinterCollate { get; set; }
        public string ItemBarCodeLabelPrinter { get; set; }
        public string ItemDiscountLabelPrinter { get; set; }
        public string ItemTinyLabelPrinter { get; set; }
        public string CaseBarcodePrinter { get; set; }
        public string CaseLabelPrinter { get; set; }
        public string GroupedCaseLabelPrinter { get; set; }
        public string ItemReceiptCaseLabelPrinter { get; set; }
        public string ItemReceiptLabelPrinter { get; set; }
        public string ItemReceiptCartonLabelPrinter { get; set; }
        public string GenericLabelPrinter { get; set; }
        public string ReserveLabelPrinter { get; set; }
        public string LtlLabelPrinter { get; set; }
        public string CartonLabelPrinter { get; set; }
        /// <summary>
        /// Unlike the label sizes, this one is not nullable, so it always has a value: the enum's
        /// default when never set.
        /// </summary>
        public CartonLabelType CartonLabelType { get; set; }
        public string PalletLabelPrinter { get; set; }
        public string PalletBarcodeLabelPrinter { get; set; }
        /// <summary>
        /// Nullable sizes stay null until a size is chosen.
        /// </summary>
        public PalletBarcodeLabelSize? PalletBarcodeLabelSize { get; set; }
        public string BinsAndAisleLabelPrinter { get; set; }
        public string PaymentReceiptPrinter { get; set; }
        public PaymentReceiptSize? PaymentReceiptSize { get; set; }

        public string SoPoAddressLabelPrinter { get; set; }
        public SoPoAddressLabelSize? SoPoAddressLabelSize { get; set; }

        /// <summary>
        /// When set, printing the SO/PO address label asks how many labels to print, offering
        /// SoPoAddressLabelCount.
        /// </summary>
        public bool AskForSoPoAddressLabelCountOnPrint { get; set; }

        /// <summary>
        /// The number of SO/PO address labels offered when the count is asked for.
        /// </summary>
        public int SoPoAddressLabelCount { get; set; } = 1;
        public string CashDrawerPrinter { get; set; }
        public string CheckStockLabelPrinter { get; set; }
        public bool CashDrawerConnectedToPrinter { get; set; }
        public ItemLabelSize? ItemBarCodeLabelSize { get; set; }
        public bool PrintItemBarcodeLabelVerticalAlignment { get; set; }
        
        public ItemDiscountLabelSize? ItemDiscountLabelSize { get; set; }
        public bool PrintItemDiscountLabelVerticalAlignment { get; set; }
        
        public TinyLabelSize? ItemTinyLabelSize { get; set; }
        public ItemLabelSize? CaseBarcodeLabelSize { get; set; }
        public CaseLabelSize? CaseLabelSize { get; set; }
        public CaseLabelSize? GroupedCaseLabelSize { get; set; }
        public ItemReceiptCaseLabelSize? ItemReceiptCaseLabelSize { get; set; }
        public ItemReceiptCartonLabelSize? ItemReceiptCartonLabelSize { get; set; }
        public GenericLabelSize? GenericLabelSize { get; set; }
        public ReserveLabelSize? ReserveLabelSize { get; set; }
        public LtlLabelSize? LtlLabelSize { get; set; }
        public CheckStockLabelSize? CheckStockLabelSize { get; set; }
        public bool ProcessAutomatically { get; set; }
        /// <summary>
        /// The payment terminals of this station; Copy duplicates the list and each TerminalSetting
        /// in it.
        /// </summary>
        public IList<TerminalSetting> Terminals { get; set; }
        public string PayOutPrinter { get; set; }
        /// <summary>
        /// Pay-out receipt copies printed without asking; null or zero asks each time.
        /// </summary>
        public int? PayOutReceiptCount { get; set; }
        public string WorkOrderTicketLabelPrinter { get; set; }
        public bool WorkOrderTicketLabelVerticalAlignment { get; set; }
        public string PalletAddressLabelPrinter { get; set; }
        public PalletAddressLabelSize? PalletAddressLabelSize { get; set; }
        public bool PalletAddressLabelVerticalAlignment { get; set; }
        // Master cases per pallet when outbound address labels are split into pallets (empty: no
        // split).
        public int? MasterCasePrintPauseSize { get; set; }
        public string LocationLabelPrinter { get; set; }
        public LocationLabelSize? LocationLabelSize { get; set; }
        public string BoxLabelPrinter { get; set; }
        public BoxLabelSize? BoxLabelSize { get; set; }
        // The serial port of the cash drawer chosen on this station, whether it matches the
        // company's cash-drawer port, and whether this machine is a print station.
        public string SelectedCashDrawerPortName { get; set; }
        /// <summary>
        /// Set at run time and never saved or copied: JsonIgnore leaves it false after Copy and
        /// CopyFromOldModel.
        /// </summary>
        [JsonIgnore]
        public bool IsValidPrinterPort { get; set; }
        public bool IsPrintStation { get; set; }

        /// <summary>
        /// The round trip creates new instances of the Terminals list and its entries, so edits to
        /// the copy leave the original untouched.
        /// </summary>
        public PrinterSettingsModel Copy()
        {
            return JsonConvert.DeserializeObject<PrinterSettingsModel>(JsonConvert.SerializeObject(this));
        }

        /// <summary>
        /// Whether sale order reports are printed when orders ship, on which printer, and whether
        /// on both sides and in colour.
        /// </summary>
        public bool PrintSaleOrderReports { get; set; }
        public string ReportPrinter { get; set; }
        public bool DuplexReportPrinting { get; set; }
        public bool ColorReportPrinting { get; set; }

        /// <summary>
        /// Properties are matched by name: those the old model lacks keep this class's defaults,
        /// and those only the old model has are dropped. A null model gives null.
        /// </summary>
        public static PrinterSettingsModel CopyFromOldModel(OMS.Domain.Models.Settings.CompanySettings.PrinterSettingsModel model)
        {
            return JsonConvert.DeserializeObject<PrinterSettingsModel>(JsonConvert.SerializeObject(model));
        }
    }
}
