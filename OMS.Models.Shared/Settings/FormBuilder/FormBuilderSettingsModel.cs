/*
 * Groups the form builder settings of many screens and documents into one object, with one
 * property for each form, such as items, sale orders, invoices, labels, leads and user tasks. It
 * holds no logic: each property is read and written on its own, and nothing here assigns them, so
 * each keeps its type's default until a caller or serializer sets it. No property depends on
 * another, and no call order is needed.
 */
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.Models.Shared.Settings.FormBuilder
{
    public class FormBuilderSettingsModel
    {
        /// <summary>
        /// Item, ItemList, ItemEdit and ItemUpload each hold their own settings type, so each item
        /// screen is configured through its own property.
        /// </summary>
        public ItemFormBuilderSettingsModel Item { get; set; }

        public ItemListFormBuilderSettingsModel ItemList { get; set; }

        public ItemEditFormBuilderSettingsModel ItemEdit { get; set; }
        
         public ItemUploadFormBuilderSettingsModel ItemUpload { get; set; }
        
        /// <summary>
        /// Sale order settings are kept apart from the sale order cost settings and the packing
        /// slip payment term PDF settings, each with its own type.
        /// </summary>
        public SaleOrderFormBuilderSettingsModel SaleOrder { get; set; }
        
        public SaleOrderCostFormBuilderSettingsModel SaleOrderCost { get; set; }

        public SaleOrderPackingSlipPaymentTermPdfSettingsModel SaleOrderPackingSlipPaymentTermPdf { get; set; }

        public PointOfSaleFormBuilderSettingsModel PointOfSale { get; set; }

        public ShipOrderFormBuilderSettingsModel ShipOrder { get; set; }

        public ShippingScheduleFormBuilderSettingsModel ShippingSchedule { get; set; }

        public PurchaseOrderFormBuilderSettingsModel PurchaseOrder { get; set; }
        
        public ItemReceiptFormBuilderSettingsModel ItemReceipt { get; set; }
        
        public AssemblyOrderFormBuilderSettingsModel AssemblyOrder { get; set; }

        public ItemReceiptScanFormBuilderSettingsModel ItemReceiptScan { get; set; }

        public ManagePalletLotFormBuilderSettingsModel ManagePalletLot { get; set; }

        public PickOrderFormBuilderSettingsModel PickOrder { get; set; }

        /// <summary>
        /// Invoice settings are likewise split from invoice cost and payment link quick view
        /// settings.
        /// </summary>
        public InvoiceFormBuilderSettingsModel Invoice { get; set; }

        public InvoiceCostFormBuilderSettingsModel InvoiceCost { get; set; }

        public PaymentLinkInvoiceQuickViewFormBuilderSettingsModel PaymentLinkInvoiceQuickView { get; set; }

        public CustomerCreditFormBuilderSettingsModel CustomerCredit { get; set; }

        public WorkOrderFormBuilderSettingsModel WorkOrder { get; set; }

        /// <summary>
        /// Labels is the general label entry, and pallet, ecommerce ship order and generic labels
        /// each have a separate entry below it.
        /// </summary>
        public LabelsFormBuilderSettingsModel Labels { get; set; }

        public PalletLabelFormBuilderSettingsModel PalletLabel { get; set; }

        public EcommerceShipOrderLabelFormBuilderSettingsModel EcommerceShipOrderLabel { get; set; }

        public GenericLabelFormBuilderSettingsModel GenericLabel { get; set; }

        public InventoryOverviewFormBuilderSettingsModel InventoryOverview { get; set; }

        public InventoryAdjustmentFormBuilderSettingsModel InventoryAdjustment { get; set; }

        public LeadEditFormBuilderSettingsModel LeadEdit { get; set; }

        public LeadListFormBuilderSettingsModel LeadList { get; set; }

        public UserTaskListFormBuilderSettingsModel UserTaskList { get; set; }
        
        public UserTaskEditFormBuilderSettingsModel UserTaskEdit { get; set; }

        public BillPaymentEditFormBuilderSettingsModel BillPaymentEdit { get; set; }

        public SendEmailFormBuilderSettingsModel SendEmail { get; set; }
        
        public DocumentTagsFormBuilderSettingsModel DocumentTags { get; set; }
        
        public LocationTagsFormBuilderSettingsModel LocationTags { get; set; }
    }
}
