/*
 * Root of the form-builder settings screen. It holds one settings view model per document, screen
 * or label area, each settable as a property. The areas cover items, sales orders, point of sale,
 * shipping, purchasing, receiving, assembly, invoices, customer credit, work orders, labels,
 * inventory, leads, bill payments, email and tags. ShowArea and AreaName are a flag and a name for
 * an area, Initialize is the asynchronous setup entry, and RaiseDisplayNameEvent takes plain
 * EventHandler subscribers.
 */
using OMS.Shared.Common.Weak;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder;

public interface IFormBuilderSettingsViewModel
{
    /// <summary>
    /// Item sections: general, list, edit and upload.
    /// </summary>
    IItemFormBuilderSettingsViewModel Item { get; set; }

    IItemListFormBuilderSettingsViewModel ItemList { get; set; }

    IItemEditFormBuilderSettingsViewModel ItemEdit { get; set; }

    IItemUploadFormBuilderSettingsViewModel ItemUpload { get; set; }

    /// <summary>
    /// Sales order sections, including cost and the packing slip payment term PDF.
    /// </summary>
    ISaleOrderFormBuilderSettingsViewModel SaleOrder { get; set; }

    ISaleOrderCostFormBuilderSettingsViewModel SaleOrderCost { get; set; }

    ISaleOrderPackingSlipPaymentTermPdfSettingsViewModel SaleOrderPackingSlipPaymentTermPdf { get; set; }

    IPointOfSaleFormBuilderSettingsViewModel PointOfSale { get; set; }

    IShipOrderFormBuilderSettingsViewModel ShipOrder { get; set; }

    IShippingScheduleFormBuilderSettingsViewModel ShippingSchedule { get; set; }

    IPurchaseOrderFormBuilderSettingsViewModel PurchaseOrder { get; set; }

    IItemReceiptFormBuilderSettingsViewModel ItemReceipt { get; set; }

    IAssemblyOrderFormBuilderSettingsViewModel AssemblyOrder { get; set; }

    IItemReceiptScanFormBuilderSettingsViewModel ItemReceiptScan { get; set; }

    IManagePalletLotFormBuilderSettingsViewModel ManageLotPallet { get; set; }

    IPickOrderFormBuilderSettingsViewModel PickOrder { get; set; }

    /// <summary>
    /// Invoice sections, including cost and the payment link invoice quick view.
    /// </summary>
    IInvoiceFormBuilderSettingsViewModel Invoice { get; set; }

    IInvoiceCostFormBuilderSettingsViewModel InvoiceCost { get; set; }

    IPaymentLinkInvoiceQuickViewFormBuilderSettingsViewModel PaymentLinkInvoiceQuickView { get; set; }

    ICustomerCreditFormBuilderSettingsViewModel CustomerCredit { get; set; }

    IWorkOrderFormBuilderSettingsViewModel WorkOrder { get; set; }

    /// <summary>
    /// Label sections: general labels, pallet, ecommerce ship order and generic.
    /// </summary>
    ILabelsFormBuilderSettingsViewModel Labels { get; set; }

    IPalletLabelFormBuilderSettingsViewModel PalletLabel { get; set; }

    IEcommerceShipOrderLabelFormBuilderSettingsViewModel EcommerceShipOrderLabel { get; set; }

    IGenericLabelFormBuilderSettingsViewModel GenericLabel { get; set; }

    IInventoryOverviewFormBuilderSettingsViewModel InventoryOverview { get; set; }

    IInventoryAdjustmentFormBuilderSettingsViewModel InventoryAdjustment { get; set; }

    ILeadEditFormBuilderSettingsViewModel LeadEdit { get; set; }

    ILeadListFormBuilderSettingsViewModel LeadList { get; set; }

    IBillPaymentEditFormBuilderSettingsViewModel BillPaymentEdit { get; set; }

    ISendEmailFormBuilderSettingsViewModel SendEmail { get; set; }

    IDocumentTagsFormBuilderSettingsViewModel DocumentTags { get; set; }

    ILocationTagsFormBuilderSettingsViewModel LocationTags { get; set; }

    bool ShowArea { get; set; }

    string AreaName { get; set; }

    Task Initialize();

    /// <summary>
    /// Get-only, so subscribers attach EventHandler delegates to the one event object rather than
    /// replacing it.
    /// </summary>
    FastSmartWeakEvent<EventHandler> RaiseDisplayNameEvent { get; }
}
