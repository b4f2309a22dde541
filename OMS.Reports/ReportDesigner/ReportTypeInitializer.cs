/*
 * Builds a new DevExpress XtraReport for a report type and, for labels and receipts, an optional
 * integer sub type. It also lists the sub type choices each report type offers. GetReportByType is
 * the entry point. It sends most label types to one Get method per type, and each of those turns
 * the sub type into a concrete layout class, falling back to a default layout for null or
 * unmatched values. Fixed documents and reports are built directly. LoadReportSubTypes returns the
 * enum values behind those choices. Init registers data source row types with DevExpress
 * deserialization settings, and it has to run before layouts that use those types are
 * deserialized.
 */
using DevExpress.Utils;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Enums.LabelType;
using OMS.Reports.Bill;
using OMS.Reports.BillOfLading;
using OMS.Reports.CahRegister;
using OMS.Reports.ContainerLoadTracking;
using OMS.Reports.CustomerCredit;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.BillOfLadingReport;
using OMS.Reports.DataSources.BillReport;
using OMS.Reports.DataSources.CashRegister;
using OMS.Reports.DataSources.ContainerLoadTrackingReport;
using OMS.Reports.DataSources.CustomerCreditReport;
using OMS.Reports.DataSources.ItemReceiptReport;
using OMS.Reports.DataSources.Label;
using OMS.Reports.DataSources.Label.BoxLabel;
using OMS.Reports.DataSources.Label.Case;
using OMS.Reports.DataSources.Label.ItemLabel;
using OMS.Reports.DataSources.Label.ItemReceipt;
using OMS.Reports.DataSources.Label.ItemReceipt.Case;
using OMS.Reports.DataSources.Label.LocationLabel;
using OMS.Reports.DataSources.Label.PelvevexLabel;
using OMS.Reports.DataSources.Label.ProductionDoorStickerLabel;
using OMS.Reports.DataSources.Label.ShipOrder;
using OMS.Reports.DataSources.Label.ShipOrder.Carton;
using OMS.Reports.DataSources.Label.ShipOrder.Pallet;
using OMS.Reports.DataSources.Label.SoPoAddressLabel;
using OMS.Reports.DataSources.Label.SsccLabel;
using OMS.Reports.DataSources.Label.TinyLabel;
using OMS.Reports.DataSources.Payments;
using OMS.Reports.DataSources.PickOrder;
using OMS.Reports.DataSources.PurchaseOrderReport.Web;
using OMS.Reports.DataSources.SaleOrderReport;
using OMS.Reports.DataSources.VendorCredit;
using OMS.Reports.DataSources.Workorder;
using OMS.Reports.ItemReceipt;
using OMS.Reports.Invoice;
using OMS.Reports.Label;
using OMS.Reports.Label.Case;
using OMS.Reports.Label.ItemDiscountLabel;
using OMS.Reports.Label.ItemLabel;
using OMS.Reports.Label.ItemReceiptLabel;
using OMS.Reports.Label.LocationLabel;
using OMS.Reports.Label.PalletAddressLabel;
using OMS.Reports.Label.PalletBarcodeLabel;
using OMS.Reports.Label.ShipOrderLabel;
using OMS.Reports.Label.SoPoAddressLabel;
using OMS.Reports.Label.SsccLabel;
using OMS.Reports.Payments;
using OMS.Reports.PickOrder;
using OMS.Reports.PurchaseOrder;
using OMS.Reports.SaleOrder;
using OMS.Reports.ShipOrder;
using OMS.Reports.ShipOrder.LtlIntegration;
using OMS.Reports.VendorCredit;
using OMS.Reports.WorkOrder;
using System;
using System.Collections;
using System.Linq;

namespace OMS.Reports.ReportDesigner;

/// <summary>
/// Holds no fields, so every call is independent and each one hands back a newly constructed report
/// that the caller owns; the only lasting effect is the process-wide type registration done by
/// Init.
/// </summary>
public class ReportTypeInitializer
{
    /// <summary>
    /// The built-in layout of a custom label of the given size: TLarge for 100 x 149 mm, TSmall for
    /// the others. The built-in layouts are the same for every warehouse.
    /// </summary>
    public XtraReport Initialize<TSmall, TLarge>(PalletAddressLabelSize size, long warehouseId)
        where TSmall : XtraReport, new()
        where TLarge : XtraReport, new()
    {
        // The new() constraints on both type parameters are what let the layout be constructed
        // here without reflection. For example, MM_100x149 yields a TLarge instance, and any other
        // PalletAddressLabelSize member yields a TSmall.
        return size == PalletAddressLabelSize.MM_100x149 ? new TLarge() : new TSmall();
    }

    /// <summary>
    /// Passing null as the sub type makes every Get method below fall to its own default layout, so
    /// this overload always gives the default size of the requested report type.
    /// </summary>
    public XtraReport GetReportByType(ReportTypes type)
    {
        return GetReportByType(type, null);
    }

    /// <summary>
    /// Report types that come in several sizes are delegated, with the sub type, to their Get
    /// method. The rest are built directly, and the sub type is not read for them; for example,
    /// WorkOrderTicket gives WorkOrderTicketLabelReport whatever sub type is passed.
    /// </summary>
    public XtraReport GetReportByType(ReportTypes type, int? subType)
    {
        XtraReport currentReport;
        switch (type)
        {
            case ReportTypes.BoxLabel:
                currentReport = this.GetBoxLabel(subType);
                break;
            case ReportTypes.ShipOrderCaseLabel:
                currentReport = this.GetShipOrderCaseLabel(subType);
                break;
            case ReportTypes.ShipOrderGenericLabel:
                currentReport = this.GetShipOrderGenericLabel(subType);
                break;
            case ReportTypes.ItemBarCodeLabel:
                currentReport = this.GetItemBarCodeLabel(subType);
                break;
            case ReportTypes.ItemDiscountLabel:
                currentReport = this.GetItemDiscountLabel(subType);
                break;
            case ReportTypes.ItemPriceTinyLabel:
                currentReport = this.GetItemTinyLabel(subType);
                break;
            case ReportTypes.CaseBarcodeLabel:
                currentReport = this.GetCaseBarcodeLabel(subType);
                break;
            case ReportTypes.ItemReceiptCaseLabel:
                currentReport = this.GetItemReceiptCaseLabel(subType);
                break;
            case ReportTypes.ItemReceiptLabel:
                // The sub type is not consulted here, unlike ItemReceiptCaseLabel and
                // ItemReceiptCartonLabel, which go through their Get methods.
                currentReport = new ItemReceiptLabel();
                break;
            case ReportTypes.ItemReceiptCartonLabel:
                currentReport = this.GetItemReceiptCartonLabel(subType);
                break;
            case ReportTypes.ReserveLabel:
                currentReport = this.GetReserveLabel(subType);
                break;
            case ReportTypes.LtlLabel:
                currentReport = this.GetLtlLabel(subType);
                break;
            case ReportTypes.ShipOrderCartonLabel:
                currentReport = this.GetCartonLabel(subType);
                break;
            case ReportTypes.ShipOrderPalletLabel:
                // ShipOrderPalletLabel is built directly, so a sub type passed with this report
                // type has no effect.
                currentReport = new ShipOrderPalletLabel();
                break;
            case ReportTypes.PalletBarcodeLabel:
                currentReport = this.GetPalletBarcodeLabel(subType);
                break;
            case ReportTypes.PaymentReceipt:
                currentReport = this.GetPaymentReceipt(subType);
                break;
            case ReportTypes.SoPoAddressLabel:
                currentReport = this.GetSoPoAddressLabel(subType);
                break;
            case ReportTypes.CashRegisterPayOut:
                currentReport = new PayOutReport();
                break;
            case ReportTypes.PalletAddressLabel:
                currentReport = this.GetPalletAddressLabel(subType);
                break;
            case ReportTypes.WorkOrderTicket:
                currentReport = new WorkOrderTicketLabelReport();
                break;
            case ReportTypes.LocationLabel:
                currentReport = this.GetLocationLabel(subType);
                break;
            case ReportTypes.SaleOrderReport:
                currentReport = new SaleOrderReport();
                break;
            case ReportTypes.ShipOrderReport:
                currentReport = new ShipOrderReport();
                break;
            case ReportTypes.BillOfLadingReport:
                currentReport = new BillOfLadingReport();
                break;
            case ReportTypes.PickOrderReport:
                currentReport = this.GetPickOrderReport(subType);
                break;
            case ReportTypes.InvoiceReport:
                currentReport = new InvoiceReport();
                break;
            case ReportTypes.CustomerCredit:
                currentReport = new CustomerCreditReport();
                break;
            case ReportTypes.PurchaseOrderReport:
                currentReport = new PurchaseOrderReport();
                break;
            case ReportTypes.ShipmentLoadTrackingReport:
                currentReport = new ContainerLoadTrackingReport();
                break;
            case ReportTypes.ItemReceiptReport:
                currentReport = new ItemReceiptReport();
                break;
            case ReportTypes.BillReport:
                currentReport = new BillReport();
                break;
            case ReportTypes.VendorCreditReport:
                currentReport = new VendorCreditReport();
                break;
            case ReportTypes.CustomerPaymentReport:
                currentReport = new PaymentReceiptReport();
                break;
            default:
                // Reached only by a ReportTypes value with no case above. Every listed type
                // returns a report even when the sub type is null, so a null sub type alone never
                // causes this exception.
                throw new ArgumentException("not valid report type or report type requires sub type");
        }

        return currentReport;
    }

    /// <summary>
    /// Registers each listed type with DevExpress as trusted for deserialization, so saved report
    /// layouts whose data sources contain these types can be restored. An array type is a separate
    /// Type from its element type, which is why most row types appear twice. Some types appear only
    /// in their array form, for example SaleOrderDataSourceItemRow[].
    /// </summary>
    public void Init()
    {
        // Only the array form of the base row type is registered; the element type BaseReportRow
        // itself is not passed here.
        DeserializationSettings.RegisterTrustedClass(typeof(BaseReportRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(ShipOrderCaseDataSource));
        DeserializationSettings.RegisterTrustedClass(typeof(ShipOrderCaseDataSource[]));
        DeserializationSettings.RegisterTrustedClass(typeof(BoxLabelDataSource));
        DeserializationSettings.RegisterTrustedClass(typeof(BoxLabelDataSource[]));
        DeserializationSettings.RegisterTrustedClass(typeof(ItemLabelDataSource));
        DeserializationSettings.RegisterTrustedClass(typeof(ItemLabelDataSource[]));
        DeserializationSettings.RegisterTrustedClass(typeof(TinyLabelDataSource));
        DeserializationSettings.RegisterTrustedClass(typeof(TinyLabelDataSource[]));
        DeserializationSettings.RegisterTrustedClass(typeof(CaseBarcodeDataSource));
        DeserializationSettings.RegisterTrustedClass(typeof(CaseBarcodeDataSource[]));
        DeserializationSettings.RegisterTrustedClass(typeof(LocationLabelDataSource));
        DeserializationSettings.RegisterTrustedClass(typeof(LocationLabelDataSource[]));
        DeserializationSettings.RegisterTrustedClass(typeof(ShipOrderCartonDataSource));
        DeserializationSettings.RegisterTrustedClass(typeof(ShipOrderCartonDataSource[]));
        DeserializationSettings.RegisterTrustedClass(typeof(ProductionDoorStickerLabelDataSource));
        DeserializationSettings.RegisterTrustedClass(typeof(ProductionDoorStickerLabelDataSource[]));
        DeserializationSettings.RegisterTrustedClass(typeof(WorkOrderTicketDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(WorkOrderTicketDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(ItemReceiptCaseDataSource));
        DeserializationSettings.RegisterTrustedClass(typeof(ItemReceiptCaseDataSource[]));
        DeserializationSettings.RegisterTrustedClass(typeof(ItemReceiptLabelDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(ItemReceiptLabelDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(ItemReceiptCartonLabelDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(ItemReceiptCartonLabelDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(SsccLabelDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(SsccLabelDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(PelvevexLabelDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(PelvevexLabelDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(ShipOrderCartonDataSource));
        DeserializationSettings.RegisterTrustedClass(typeof(ShipOrderCartonDataSource[]));
        DeserializationSettings.RegisterTrustedClass(typeof(ShipOrderPalletDataSource));
        DeserializationSettings.RegisterTrustedClass(typeof(ShipOrderPalletDataSource[]));

        // The group from here on covers barcode, receipt, address and pay-out rows used by the
        // label and cash register reports.
        DeserializationSettings.RegisterTrustedClass(typeof(BarcodeReportRow));
        DeserializationSettings.RegisterTrustedClass(typeof(BarcodeReportRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(SaleOrderReceiptDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(SaleOrderReceiptDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(SaleOrderReceiptDataSourceItemRow));
        DeserializationSettings.RegisterTrustedClass(typeof(SaleOrderReceiptDataSourceItemRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(SoPoAddressLabelDataSource));
        DeserializationSettings.RegisterTrustedClass(typeof(SoPoAddressLabelDataSource[]));
        DeserializationSettings.RegisterTrustedClass(typeof(PayOutDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(PayOutDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(PalletAddressLabelDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(PalletAddressLabelDataSourceRow[]));

        // This group covers the document reports built directly in GetReportByType, each with a
        // header row type and an item row type.
        DeserializationSettings.RegisterTrustedClass(typeof(SaleOrderDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(SaleOrderDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(SaleOrderDataSourceItemRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(SaleOrderCustomerAnswerRow));
        DeserializationSettings.RegisterTrustedClass(typeof(ShipOrderDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(ShipOrderDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(ShipOrderDataSourceItemRow));
        DeserializationSettings.RegisterTrustedClass(typeof(ShipOrderDataSourceItemRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(BillOfLadingDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(BillOfLadingDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(BillOfLadingDataSourceItemRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(BillOfLadingDataSourcePalletRow));
        DeserializationSettings.RegisterTrustedClass(typeof(BillOfLadingDataSourcePalletRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(PickOrderDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(PickOrderDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(PickOrderDataSourceItemRow));
        DeserializationSettings.RegisterTrustedClass(typeof(PickOrderDataSourceItemRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(InvoiceDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(InvoiceDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(InvoiceDataSourceItemRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(CustomerCreditDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(CustomerCreditDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(CustomerCreditDataSourceItemRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(PurchaseOrderWebDataSourceItemRow));
        DeserializationSettings.RegisterTrustedClass(typeof(PurchaseOrderWebDataSourceItemRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(PurchaseOrderDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(PurchaseOrderDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(PurchaseOrderDataSourceItemRow));
        DeserializationSettings.RegisterTrustedClass(typeof(PurchaseOrderDataSourceItemRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(ContainerLoadTrackingDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(ContainerLoadTrackingDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(ContainerLoadTrackingDataSourceItemRow));
        DeserializationSettings.RegisterTrustedClass(typeof(ContainerLoadTrackingDataSourceItemRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(ItemReceiptDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(ItemReceiptDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(ItemReceiptDataSourceItemRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(BillDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(BillDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(BillDataSourceItemRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(VendorCreditDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(VendorCreditDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(VendorCreditDataSourceItemRow[]));

        // Payment receipt rows back the CustomerPaymentReport type, which GetReportByType builds
        // as PaymentReceiptReport.
        DeserializationSettings.RegisterTrustedClass(typeof(PaymentReceiptDataSourceRow));
        DeserializationSettings.RegisterTrustedClass(typeof(PaymentReceiptDataSourceRow[]));
        DeserializationSettings.RegisterTrustedClass(typeof(PaymentReceiptDataSourceItemRow));
        DeserializationSettings.RegisterTrustedClass(typeof(PaymentReceiptDataSourceItemRow[]));
    }

    /// <summary>
    /// Returns the values of the enum that describes the choices for a report type, as a
    /// non-generic IEnumerable of boxed enum members. Report types with no sizes, such as
    /// SaleOrderReport, get an empty sequence rather than null, so callers can enumerate without a
    /// check.
    /// </summary>
    public IEnumerable LoadReportSubTypes(ReportTypes type)
    {
        System.Array enumValues;
        switch (type)
        {
            case ReportTypes.BoxLabel:
                enumValues = Enum.GetValues(typeof(BoxLabelSize));
                break;
            case ReportTypes.ShipOrderCaseLabel:
                enumValues = Enum.GetValues(typeof(CaseLabelSize));
                break;
            case ReportTypes.ShipOrderGenericLabel:
                enumValues = Enum.GetValues(typeof(GenericLabelSize));
                break;
            case ReportTypes.ItemBarCodeLabel:
                enumValues = Enum.GetValues(typeof(ItemLabelSize));
                break;
            case ReportTypes.ItemDiscountLabel:
                enumValues = Enum.GetValues(typeof(ItemDiscountLabelSize));
                break;
            case ReportTypes.ItemPriceTinyLabel:
                enumValues = Enum.GetValues(typeof(TinyLabelSize));
                break;
            case ReportTypes.CaseBarcodeLabel:
                // Case barcode labels reuse ItemLabelSize, cut down to the values that
                // GetCaseBarcodeLabel maps.
                enumValues = this.GetCaseBarcodeLabelSizes();
                break;
            case ReportTypes.ItemReceiptCaseLabel:
                enumValues = Enum.GetValues(typeof(ItemReceiptCaseLabelSize));
                break;
            case ReportTypes.ItemReceiptCartonLabel:
                enumValues = Enum.GetValues(typeof(ItemReceiptCartonLabelSize));
                break;
            case ReportTypes.ReserveLabel:
                enumValues = Enum.GetValues(typeof(ReserveLabelSize));
                break;
            case ReportTypes.LtlLabel:
                enumValues = Enum.GetValues(typeof(LtlLabelSize));
                break;
            case ReportTypes.ShipOrderCartonLabel:
                // For carton labels the choice is a label type, not a size. It is consumed by
                // GetCartonLabel, where 0 and 1 select a layout and anything else falls back to
                // the SSCC label.
                enumValues = Enum.GetValues(typeof(CartonLabelType));
                break;
            case ReportTypes.PalletBarcodeLabel:
                enumValues = Enum.GetValues(typeof(PalletBarcodeLabelSize));
                break;
            case ReportTypes.PaymentReceipt:
                enumValues = Enum.GetValues(typeof(PaymentReceiptSize));
                break;
            case ReportTypes.SoPoAddressLabel:
                enumValues = Enum.GetValues(typeof(SoPoAddressLabelSize));
                break;
            case ReportTypes.PalletAddressLabel:
                enumValues = Enum.GetValues(typeof(PalletAddressLabelSize));
                break;
            case ReportTypes.LocationLabel:
                enumValues = Enum.GetValues(typeof(LocationLabelSize));
                break;
            case ReportTypes.PickOrderReport:
                enumValues = Enum.GetValues(typeof(PickOrderReportType));
                break;
            default:
                // Array.Empty gives a shared zero-length array, so no allocation happens for
                // report types without sub types.
                enumValues = Array.Empty<object>();
                break;
        }

        return enumValues;
    }

    /// <summary>
    /// With the constant pattern, null does not match 0, but both branches construct
    /// BoxLabelReport_6_0x4_0, so every sub type, including null, yields that layout.
    /// </summary>
    public XtraReport GetBoxLabel(int? subType)
    {
        return subType is 0 ? new BoxLabelReport_6_0x4_0() : new BoxLabelReport_6_0x4_0();
    }

    /// <summary>
    /// Null and any value other than 1 to 4 give the default ShipOrderCaseLabel. For example, 3
    /// gives ShipOrderCaseLabel_3_0x2_0, while 0 and 7 both give the default.
    /// </summary>
    public XtraReport GetShipOrderCaseLabel(int? subType) =>
        !subType.HasValue
            ? (XtraReport)new ShipOrderCaseLabel()
            : subType.GetValueOrDefault() switch
            {
                1 => (XtraReport)new ShipOrderCaseLabel_2_0x1_0(),
                2 => (XtraReport)new ShipOrderCaseLabel_3_0x1_0(),
                3 => (XtraReport)new ShipOrderCaseLabel_3_0x2_0(),
                4 => (XtraReport)new ShipOrderCaseLabel_4_0x_3_0(),
                _ => (XtraReport)new ShipOrderCaseLabel()
            };

    /// <summary>
    /// Null, 0 and any value above 3 give the default ShipOrderGenericLabel. For example, 2 selects
    /// the 1.75 by 1.50 layout named in ShipOrderGenericLabel_1_75x1_50.
    /// </summary>
    public XtraReport GetShipOrderGenericLabel(int? subType) =>
        !subType.HasValue
            ? (XtraReport)new ShipOrderGenericLabel()
            : subType.GetValueOrDefault() switch
            {
                1 => (XtraReport)new ShipOrderGenericLabel_1_75x1_0(),
                2 => (XtraReport)new ShipOrderGenericLabel_1_75x1_50(),
                3 => (XtraReport)new ShipOrderGenericLabel_4_0x3_0(),
                _ => (XtraReport)new ShipOrderGenericLabel()
            };

    /// <summary>
    /// Reading Value is safe because the null case is handled first. The arms are not in numeric
    /// order, which does not matter because each constant is distinct. Null, 0, 15 and anything
    /// above 20 give ItemLabelReport. The number to layout mapping differs from
    /// GetCaseBarcodeLabel: 9 gives ItemLabelReport_1_0x1_25 here but CaseBarcodeReport_1_25x_1_0
    /// there, so the two tables have to be edited separately.
    /// </summary>
    public XtraReport GetItemBarCodeLabel(int? subType) =>
        !subType.HasValue
            ? (XtraReport)new ItemLabelReport()
            : subType.Value switch
            {
                1 => (XtraReport)new ItemLabelReport_2_2x1_0(),
                2 => (XtraReport)new ItemLabelReport_1_0x2_2(),
                3 => (XtraReport)new ItemLabelReport_1_0x1_5(),
                4 => (XtraReport)new ItemLabelReport_1_5x1_0(),
                17 => (XtraReport)new ItemLabelReport_1_5x1_0_WithBrand(),
                5 => (XtraReport)new ItemLabelReport_1_45x0_95(),
                6 => (XtraReport)new ItemLabelReport_0_95x1_45(),
                7 => (XtraReport)new ItemLabelReport_0_96x_1_25(),
                8 => (XtraReport)new ItemLabelreport_1_25x0_96(),
                10 => (XtraReport)new ItemLabelReport_1_25x_1_0(),
                9 => (XtraReport)new ItemLabelReport_1_0x1_25(),
                12 => (XtraReport)new ItemLabelReport_1_25x1_14(),
                11 => (XtraReport)new ItemLabelReport_1_14x1_25(),
                13 => (XtraReport)new ItemLabelReport_1_75_x1_0(),
                14 => (XtraReport)new ItemLabelReport_2_25x_1_25(),
                16 => (XtraReport)new ItemLabelReport_2_25x_1_25_Company(),
                18 => (XtraReport)new ItemLabelReport_2_25x_1_25_Alternate_Company(),
                19 => (XtraReport)new ItemLabelReport_4_0x6_0(),
                20 => (XtraReport)new ItemLabelReport_4_0x2_0(),
                _ => (XtraReport)new ItemLabelReport()
            };

    /// <summary>
    /// Here the default is a sized layout, ItemDiscountLabelReport_0_75x2_5, used for null, 0 and
    /// any value above 4. For example, 1 gives the right-aligned variant of that same size.
    /// </summary>
    public XtraReport GetItemDiscountLabel(int? subType) =>
        !subType.HasValue
            ? (XtraReport)new ItemDiscountLabelReport_0_75x2_5()
            : subType.GetValueOrDefault() switch
            {
                1 => (XtraReport)new ItemDiscountLabelReport_0_75x2_5_Right(),
                2 => (XtraReport)new ItemDiscountLabelReport_0_75x2_25(),
                3 => (XtraReport)new ItemDiscountLabelReport_2_25x1_25(),
                4 => (XtraReport)new ItemDiscountLabelReport_3_0x1_5(),
                _ => (XtraReport)new ItemDiscountLabelReport_0_75x2_5()
            };

    /// <summary>
    /// The sub type is not read, so every TinyLabelSize value offered by LoadReportSubTypes
    /// produces the same TinyLabelReport.
    /// </summary>
    public XtraReport GetItemTinyLabel(int? subType) => new TinyLabelReport();

    /// <summary>
    /// Covers 1 to 14, which matches the 0 to 14 range kept by GetCaseBarcodeLabelSizes; 0, null
    /// and anything outside that range give CaseBarcodeReport.
    /// </summary>
    public XtraReport GetCaseBarcodeLabel(int? subType) =>
        !subType.HasValue
            ? (XtraReport)new CaseBarcodeReport()
            : subType.GetValueOrDefault() switch
            {
                1 => (XtraReport)new CaseBarcodeReport_2_2x1_0(),
                2 => (XtraReport)new CaseBarcodeReport_1_0x2_2(),
                3 => (XtraReport)new CaseBarcodeReport_1_0x1_5(),
                4 => (XtraReport)new CaseBarcodeReport_1_5x1_0(),
                5 => (XtraReport)new CaseBarcodeReport_1_45x0_95(),
                6 => (XtraReport)new CaseBarcodeReport_0_95x1_45(),
                7 => (XtraReport)new CaseBarcodeReport_0_96x_1_25(),
                8 => (XtraReport)new CaseBarcodeReport_1_25x0_96(),
                9 => (XtraReport)new CaseBarcodeReport_1_25x_1_0(),
                10 => (XtraReport)new CaseBarcodeReport_1_0x1_25(),
                11 => (XtraReport)new CaseBarcodeReport_1_14x1_25(),
                12 => (XtraReport)new CaseBarcodeReport_1_25x1_14(),
                13 => (XtraReport)new CaseBarcodeReport_1_75_x1_0(),
                14 => (XtraReport)new CaseBarcodeReport_2_25x_1_25(),
                _ => (XtraReport)new CaseBarcodeReport()
            };

    /// <summary>
    /// The constant pattern is false for null, so only an explicit 1 selects the 2.0 by 1.0 layout,
    /// and every other value, including null, gives ItemReceiptCaseLabel.
    /// </summary>
    public XtraReport GetItemReceiptCaseLabel(int? subType) => subType is 1
        ? (XtraReport)new ItemReceiptCaseLabel2_0x1_0()
        : (XtraReport)new ItemReceiptCaseLabel();

    /// <summary>
    /// The sub type parameter is optional and not read, so every call gives ItemReceiptCartonLabel.
    /// </summary>
    public XtraReport GetItemReceiptCartonLabel(int? subType = null) => new ItemReceiptCartonLabel();

    /// <summary>
    /// Only 1 and 2 select the 1.75 inch wide layouts; null, 0 and anything else give
    /// ShipOrderReserveLabel.
    /// </summary>
    public XtraReport GetReserveLabel(int? subType) =>
        !subType.HasValue
            ? (XtraReport)new ShipOrderReserveLabel()
            : subType.GetValueOrDefault() switch
            {
                1 => (XtraReport)new ShipOrderReserveLabel_1_75x1_0(),
                2 => (XtraReport)new ShipOrderReserveLabel_1_75x1_50(),
                _ => (XtraReport)new ShipOrderReserveLabel()
            };

    /// <summary>
    /// The sub type is not read, so every LtlLabelSize value gives StampsShipOrderReport.
    /// </summary>
    public XtraReport GetLtlLabel(int? subType) => new StampsShipOrderReport();

    /// <summary>
    /// Unlike the other Get methods, the fallback here is not the plain carton label. Null or any
    /// value other than 0 and 1 gives SsccLabelReport; for example, 2 gives the SSCC layout, while
    /// 0 gives ShipOrderCartonLabel.
    /// </summary>
    public XtraReport GetCartonLabel(int? subType)
    {
        if (subType.HasValue)
        {
            switch (subType.GetValueOrDefault())
            {
                case 0:
                    return (XtraReport)new ShipOrderCartonLabel();
                case 1:
                    return (XtraReport)new ShipOrderCartonLabelTypeTwo();
            }
        }
        return (XtraReport)new SsccLabelReport();
    }

    /// <summary>
    /// Only an explicit 1 selects the 6.0 by 4.0 layout; null, 0 and every other value give
    /// PalletBarcodeLabelReport.
    /// </summary>
    public XtraReport GetPalletBarcodeLabel(int? subType) =>
        !subType.HasValue || subType.GetValueOrDefault() != 1
            ? (XtraReport)new PalletBarcodeLabelReport()
            : (XtraReport)new PalletBarcodeLabelReport_6_0x4_0();

    /// <summary>
    /// The numeric suffixes name the receipt variants for 0, 1 and 3. The value 2 has no arm, so it
    /// falls to SaleOrderReceiptReport, the same as null; for example, 3 gives
    /// SaleOrderReceiptReport84.
    /// </summary>
    public XtraReport GetPaymentReceipt(int? subType) =>
        !subType.HasValue
            ? (XtraReport)new SaleOrderReceiptReport()
            : subType.GetValueOrDefault() switch
            {
                0 => (XtraReport)new SaleOrderReceiptReport72(),
                1 => (XtraReport)new SaleOrderReceiptReport76(),
                3 => (XtraReport)new SaleOrderReceiptReport84(),
                _ => (XtraReport)new SaleOrderReceiptReport()
            };

    /// <summary>
    /// The sub type parameter is optional and not read, so every SoPoAddressLabelSize value gives
    /// SoPoAddressLabelReport.
    /// </summary>
    public XtraReport GetSoPoAddressLabel(int? subType = null) => new SoPoAddressLabelReport();

    /// <summary>
    /// Only an explicit 1 selects the 4.0 by 3.0 layout; null, 0 and every other value give
    /// PalletAddressLabelReport.
    /// </summary>
    public XtraReport GetPalletAddressLabel(int? subType) =>
        !subType.HasValue || subType.GetValueOrDefault() != 1
            ? (XtraReport)new PalletAddressLabelReport()
            : (XtraReport)new PalletAddressLabelReport_4_0x3_0();

    /// <summary>
    /// Unlike most of the methods above, 0 maps to a sized layout (1.0 by 1.0) rather than the
    /// default. Only null and values outside 0 to 4 give LocationLabelReport; for example, 4 gives
    /// the 2.25 by 1.25 layout.
    /// </summary>
    public XtraReport GetLocationLabel(int? subType) =>
        !subType.HasValue
            ? (XtraReport)new LocationLabelReport()
            : subType.GetValueOrDefault() switch
            {
                0 => (XtraReport)new LocationLabelReport_1_0x1_0(),
                1 => (XtraReport)new LocationLabelReport_1_25x1_0(),
                2 => (XtraReport)new LocationLabelReport_1_5x1_0(),
                3 => (XtraReport)new LocationLabelReport_1_5x1_5(),
                4 => (XtraReport)new LocationLabelReport_2_25x1_25(),
                _ => (XtraReport)new LocationLabelReport()
            };

    /// <summary>
    /// Only an explicit 1 selects the landscape pick order layout; null, 0 and every other value
    /// give the portrait PickOrderReport.
    /// </summary>
    public XtraReport GetPickOrderReport(int? subType) =>
        !subType.HasValue || subType.GetValueOrDefault() != 1
            ? new PickOrderReport()
            : new PickOrderLandScapeReport();

    /// <summary>
    /// Casts each ItemLabelSize member to its integer value, keeps 0 to 14 inclusive with a
    /// relational pattern, then boxes the survivors back to object so the result can be returned as
    /// an Array. For example, a member whose value is 17 is dropped, while 14 is kept.
    /// </summary>
    private object[] GetCaseBarcodeLabelSizes() => Enum.GetValues(typeof(ItemLabelSize)).Cast<ItemLabelSize>()
        .Where(x => (int)x is >= 0 and <= 14).Cast<object>().ToArray();
}
