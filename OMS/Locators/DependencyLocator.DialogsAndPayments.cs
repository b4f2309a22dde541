/*
 * Exposes the client's dialog, payment, bulk-operation, upload, cash register and dictionary view
 * models as static read-only properties of the partial DependencyLocator class. Each property
 * hands off to the generic Initialize<T>() inherited from DependencyLocatorBase. No property holds
 * state of its own: every read runs its getter again, and any creation, caching or wiring is left
 * to Initialize. All members are static, so callers reach a view model by property name without an
 * instance of the locator. No getter refers to another, so the entries can be read in any order.
 */
using OMS.Quoting.ViewModels.QuoteRejectReason.List;
using OMS.ViewModels;
using OMS.ViewModels.ArchiveItem.ExcelUpload;
using OMS.ViewModels.AssemblyOrder.Edit;
using OMS.ViewModels.AssemblyOrder.Edit.AllocationManagment;
using OMS.ViewModels.AssemblyOrder.List;
using OMS.ViewModels.Bill.BulkPayments;
using OMS.ViewModels.Bill.Dialogs;
using OMS.ViewModels.Bill.List;
using OMS.ViewModels.CartonCBM;
using OMS.ViewModels.CashRegister;
using OMS.ViewModels.CashRegister.CloseCashRegister;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.SuggestStock;
using OMS.ViewModels.CrmInventoryOverview;
using OMS.ViewModels.CrmInventoryOverview.DetailedPanels;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Customer.CreditCardDetailPanel;
using OMS.ViewModels.Customer.CustomerAccountVerification;
using OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.ViewModels.Customer.CustomerEditViewModel.DialogModels;
using OMS.ViewModels.Customer.CustomerEditViewModel.ItemPricing;
using OMS.ViewModels.Customer.ExcelUpload;
using OMS.ViewModels.Customer.PastDueOverrideDetailedPanel;
using OMS.ViewModels.CustomerCredit.Dialogs;
using OMS.ViewModels.Deposit;
using OMS.ViewModels.Dialogs;
using OMS.ViewModels.Dictionary.DocumentTag;
using OMS.ViewModels.Dictionary.InventoryLocation;
using OMS.ViewModels.Dictionary.LocationMovement;
using OMS.ViewModels.Dictionary.Performer;
using OMS.ViewModels.Dictionary.RecurringOrder;
using OMS.ViewModels.Dictionary.TaxItem;
using OMS.ViewModels.Dictionary.VendorItemGroup;
using OMS.ViewModels.Dictionary.WorkOrderTemplate;
using OMS.ViewModels.Dictionary.Zone;
using OMS.ViewModels.DocumentTags.Dialogs;
using OMS.ViewModels.FundTransfer;
using OMS.ViewModels.Invoice.BulkPayments;
using OMS.ViewModels.Invoice.BulkPayments.DetailedPanels;
using OMS.ViewModels.Invoice.Dialogs;
using OMS.ViewModels.Invoice.ExcelUpload;
using OMS.ViewModels.Item.Dimensions;
using OMS.ViewModels.Item.ExcelUpload;
using OMS.ViewModels.Item.UomSelector.Dialogs;
using OMS.ViewModels.ItemReceipt.Edit.PrintPreview;
using OMS.ViewModels.ItemShippingOrder;
using OMS.ViewModels.ItemShippingOrder.Edit;
using OMS.ViewModels.LocationTags.Dialogs;
using OMS.ViewModels.Notes;
using OMS.ViewModels.Orders;
using OMS.ViewModels.Payments.ExcelUpload;
using OMS.ViewModels.PickOrder.Dialogs;
using OMS.ViewModels.PurchaseOrder;
using OMS.ViewModels.PurchaseOrder.List;
using OMS.ViewModels.QuickSearch;
using OMS.ViewModels.Reports;
using OMS.ViewModels.SaleOrder;
using OMS.ViewModels.SaleOrder.Dialogs;
using OMS.ViewModels.SaleOrder.Edit.Dialogs;
using OMS.ViewModels.SaleOrder.List.Dialogs;
using OMS.ViewModels.ShipOrders.Dialogs;
using OMS.ViewModels.TransferOrder.List;
using OMS.ViewModels.UnitOfMeasure;
using OMS.ViewModels.UserTask;
using OMS.ViewModels.VendorCredit;

namespace OMS.Locators;
public partial class DependencyLocator : DependencyLocatorBase
{
    #region Register Views

    /// <summary>
    /// Every entry follows one pattern: the property type and the Initialize type argument name the
    /// same class, so replacing a view model means editing both together. The getter is
    /// expression-bodied, so Initialize&lt;T&gt;() is called on every read, not once when the class
    /// loads.
    /// </summary>
    public static InventoryLocationNotFoundDialogViewModel InventoryLocationNotFoundDialog => Initialize<InventoryLocationNotFoundDialogViewModel>();




    /// <summary>
    /// Property names must be unique across every part of the partial DependencyLocator class, not
    /// only this one, because the compiler merges all parts into one type.
    /// </summary>
    public static LocationMovementTabListViewModel LocationMovementTabList => Initialize<LocationMovementTabListViewModel>();


    


    public static AssemblyOrderListViewModel AssemblyOrderList => Initialize<AssemblyOrderListViewModel>();








    /// <summary>
    /// The property name WorkOrderListDictionary differs from its type
    /// WorkOrderTemplateListViewModel, so searching by the type name will not find callers that use
    /// the property; keep both names as they stand unless every caller changes too.
    /// </summary>
    public static WorkOrderTemplateListViewModel WorkOrderListDictionary => Initialize<WorkOrderTemplateListViewModel>();

    /// <summary>
    /// The assembly order list, edit and allocation entries are separate getters, so reading one
    /// does not read the others through this locator.
    /// </summary>
    public static AssemblyOrderViewModel AssemblyOrderEdit => Initialize<AssemblyOrderViewModel>();

    public static AssemblyOrderAllocationManagmentViewModel AssemblyOrderAllocationManagment => Initialize<AssemblyOrderAllocationManagmentViewModel>();

    public static CreditCardDetailPanelViewModel CreditCardDetailPanel => Initialize<CreditCardDetailPanelViewModel>();

    public static PastDueOverrideDetailPanelViewModel PastDueOverrideDetailPanel => Initialize<PastDueOverrideDetailPanelViewModel>();


    /// <summary>
    /// A list item view model is exposed like any dialog; whether each read yields a new item or a
    /// shared one depends entirely on Initialize.
    /// </summary>
    public static CustomerCreditCardListItemViewModel CustomerCreditCardListItem => Initialize<CustomerCreditCardListItemViewModel>();

    /// <summary>
    /// Invoice and bill bulk payments use distinct types from separate namespaces, so each is
    /// resolved through its own type argument and one entry can change without touching the other.
    /// </summary>
    public static InvoiceBulkPaymentsViewModel InvoiceBulkPayments => Initialize<InvoiceBulkPaymentsViewModel>();

    public static InvoiceBulkPaymentQuickViewDetailedPanelViewModel InvoiceBulkPaymentsQuickViewDetailedPanel => Initialize<InvoiceBulkPaymentQuickViewDetailedPanelViewModel>();


    public static BillBulkPaymentsViewModel BillBulkPayments => Initialize<BillBulkPaymentsViewModel>();

        

    /// <summary>
    /// The property name ends in Dialog while the type does not; most of the upload entries below
    /// follow the same naming, so search by both names when tracing callers.
    /// </summary>
    public static BulkSavePaymentsUploadViewModel BulkSavePaymentsUploadDialog => Initialize<BulkSavePaymentsUploadViewModel>();

    public static CustomerAccountVerificationViewModel CustomerAccountVerification => Initialize<CustomerAccountVerificationViewModel>();

    public static AdminVerificationViewModel AdminVerification => Initialize<AdminVerificationViewModel>();

    /// <summary>
    /// The edit and list view models for item shipping orders are resolved separately; neither
    /// getter passes anything to the other.
    /// </summary>
    public static ItemShippingOrderViewModel ItemShippingOrder => Initialize<ItemShippingOrderViewModel>();

    public static ItemShippingOrderListViewModel ItemShippingOrderList => Initialize<ItemShippingOrderListViewModel>();










    /// <summary>
    /// The cash register entries (choosing a register, pay-outs, end of register day, closing) are
    /// independent getters, not a grouped unit, so nothing here forces them to be used in that
    /// order.
    /// </summary>
    public static ChooseCashRegisterViewModel ChooseCashRegister => Initialize<ChooseCashRegisterViewModel>();

    public static PayOutsViewModel PayOuts => Initialize<PayOutsViewModel>();



    public static VendorItemGroupEditViewModel VendorItemGroupEdit => Initialize<VendorItemGroupEditViewModel>();

    /// <summary>
    /// The property drops the Dialog and ViewModel parts of its type name, so a type-name search
    /// will not find callers that use CRMInventorySetPrice.
    /// </summary>
    public static CRMInventorySetPriceDialogViewModel CRMInventorySetPrice => Initialize<CRMInventorySetPriceDialogViewModel>();

    public static VendorItemGroupListViewModel VendorItemGroupList => Initialize<VendorItemGroupListViewModel>();

    public static EndOfRegisterDayViewModel EndOfRegisterDay => Initialize<EndOfRegisterDayViewModel>();

    public static CloseCashRegisterViewModel CloseCashRegister => Initialize<CloseCashRegisterViewModel>();

    public static AcknowledgementEditViewModel AcknowledgementEdit => Initialize<AcknowledgementEditViewModel>();

    public static DiscountPriceViewModel DiscountPrice => Initialize<DiscountPriceViewModel>();

    public static PercentSelectorViewModel PercentSelector => Initialize<PercentSelectorViewModel>();

    

    public static UploadFileDialogViewModel UploadFileDialog => Initialize<UploadFileDialogViewModel>();

    

    


    public static AmountCalculatorDialogViewModel AmountCalculatorDialog => Initialize<AmountCalculatorDialogViewModel>();

   
    public static ConnectShippingRouteViewModel ConnectShippingRouteDialog => Initialize<ConnectShippingRouteViewModel>();
    public static CreditHoldRouteViewModel CreditHoldRouteDialog => Initialize<CreditHoldRouteViewModel>();


    

    public static UnitOfMeasureSelectorViewModel UnitOfMeasureSelector => Initialize<UnitOfMeasureSelectorViewModel>();






    public static CartonCBMRuleSelectorViewModel CartonCBMRuleSelector => Initialize<CartonCBMRuleSelectorViewModel>();

    public static PiecesPerUnitEditViewModel PiecesPerUnitEdit => Initialize<PiecesPerUnitEditViewModel>();

    /// <summary>
    /// MakeDeposit resolves MakeDepositEditViewModel; the Edit part of the type name is absent from
    /// the property name.
    /// </summary>
    public static MakeDepositEditViewModel MakeDeposit => Initialize<MakeDepositEditViewModel>();

    public static FundTransferViewModel FundTransfer => Initialize<FundTransferViewModel>();

    public static SaleOrderRunningModeViewModel SaleOrderRunningMode => Initialize<SaleOrderRunningModeViewModel>();


    public static BulkResolveNotProcessedSaleOrderItemsViewModel BulkResolveNotProcessedSaleOrderItems => Initialize<BulkResolveNotProcessedSaleOrderItemsViewModel>();

    /// <summary>
    /// The property has exactly the same name as its type; C# picks the type or the property from
    /// context, so inside this class both the property and the type's static members stay reachable
    /// under that one name. The same applies to several bulk entries below.
    /// </summary>
    public static BulkShipShipOrdersViewModel BulkShipShipOrdersViewModel => Initialize<BulkShipShipOrdersViewModel>();

    public static BulkPickAndShipPickOrdersViewModel BulkPickAndShipPickOrdersViewModel => Initialize<BulkPickAndShipPickOrdersViewModel>();

    public static BulkDeleteSaleOrdersViewModel BulkDeleteSaleOrdersViewModel => Initialize<BulkDeleteSaleOrdersViewModel>();










    public static RecurringOrderViewModel RecurringOrderViewModel => Initialize<RecurringOrderViewModel>();
    public static RecurringOrderListViewModel RecurringOrderList => Initialize<RecurringOrderListViewModel>();
    public static BulkApproveInvoicesViewModel BulkApproveInvoicesViewModel => Initialize<BulkApproveInvoicesViewModel>();

    /// <summary>
    /// Bulk date change for invoices has its own dialog type, separate from the bulk approve and
    /// advance billing entries around it.
    /// </summary>
    public static BulkInvoiceDateChangeDialogViewModel BulkInvoiceDateChangeDialog => Initialize<BulkInvoiceDateChangeDialogViewModel>();

    public static BulkCreateAdvanceBillingSaleOrdersFromInvoicesViewModel BulkCreateAdvanceBillingSaleOrdersFromInvoicesViewModel => Initialize<BulkCreateAdvanceBillingSaleOrdersFromInvoicesViewModel>();

    public static BulkApproveCustomerCreditsViewModel BulkApproveCustomerCreditsViewModel => Initialize<BulkApproveCustomerCreditsViewModel>();

    

    public static BulkDeleteCustomerCreditsViewModel BulkDeleteCustomerCreditsViewModel => Initialize<BulkDeleteCustomerCreditsViewModel>();


    

    public static AlreadyCreatedPurchaseOrderListViewModel AlreadyCreatedPurchaseOrderList => Initialize<AlreadyCreatedPurchaseOrderListViewModel>();

    public static UomCalculatorViewModel UomCalculator => Initialize<UomCalculatorViewModel>();

    /// <summary>
    /// Each upload dialog from here on has its own view model type per record kind; the getters
    /// take no argument to choose a kind, so a new kind needs a new type and a new entry.
    /// </summary>
    public static BulkSaveItemsUploadViewModel BulkSaveItemsUploadDialog => Initialize<BulkSaveItemsUploadViewModel>();

    public static BulkSaveTaxItemsUploadViewModel BulkSaveTaxItemsUploadDialog => Initialize<BulkSaveTaxItemsUploadViewModel>();

    public static BulkSaveDimensionsUploadViewModel BulkSaveDimensionsUploadDialog => Initialize<BulkSaveDimensionsUploadViewModel>();

    public static BulkSaveCustomersUploadViewModel BulkSaveCustomersUploadDialog => Initialize<BulkSaveCustomersUploadViewModel>();

    public static BulkShipSaleOrderFromExcelViewModel BulkShipSaleOrderFromExcelDialog => Initialize<BulkShipSaleOrderFromExcelViewModel>();

    public static BulkSaveInvoicesUploadViewModel BulkSaveInvoicesUploadDialog => Initialize<BulkSaveInvoicesUploadViewModel>();

        public static BulkSaveArchiveItemsUploadViewModel BulkSaveArchiveItemsUploadDialog => Initialize<BulkSaveArchiveItemsUploadViewModel>();

        public static BulkSaveBillsUploadViewModel BulkSaveBillsUploadDialog => Initialize<BulkSaveBillsUploadViewModel>();

     public static BulkSavePurchaseOrdersUploadViewModel BulkSavePurchaseOrdersUploadDialog => Initialize<BulkSavePurchaseOrdersUploadViewModel>();

	 public static BulkSaveVendorCreditsUploadViewModel BulkSaveVendorCreditsUploadDialog => Initialize<BulkSaveVendorCreditsUploadViewModel>();

    public static BulkSaveCustomerItemsUploadViewModel BulkSaveCustomerItemsUploadDialog => Initialize<BulkSaveCustomerItemsUploadViewModel>();

    public static BulkSaveCustomerContactsUploadViewModel BulkSaveCustomerContactsUploadDialog => Initialize<BulkSaveCustomerContactsUploadViewModel>();

    public static OrderNotesEditViewModel OrderNotesEdit => Initialize<OrderNotesEditViewModel>();

    public static BuildReportOptionsDialogViewModel BuildReportOptionsDialog => Initialize<BuildReportOptionsDialogViewModel>();

    /// <summary>
    /// The property spells DateRange while its type spells DataRange; callers use the property
    /// name, so keep both spellings when searching or renaming.
    /// </summary>
    public static BuildReportDataRangeSplitOptionsDialogViewModel BuildReportDateRangeSplitOptionsDialog => Initialize<BuildReportDataRangeSplitOptionsDialogViewModel>();

    public static AddItemOptionsDialogViewModel AddItemOptionsDialog => Initialize<AddItemOptionsDialogViewModel>();

    public static MarkAttentionNeededDialogViewModel MarkAttentionNeededDialog => Initialize<MarkAttentionNeededDialogViewModel>();

    public static AttentionNeededDialogViewModel AttentionNeededDialog => Initialize<AttentionNeededDialogViewModel>();

    public static DeletionReasonDialogViewModel DeletionReasonDialog => Initialize<DeletionReasonDialogViewModel>();

    public static OrderNumberIsNotUniqueDialogViewModel OrderNumberIsNotUniqueDialog => Initialize<OrderNumberIsNotUniqueDialogViewModel>();

    /// <summary>
    /// The radio button dialog is a general-purpose entry not tied to any one kind of order.
    /// </summary>
    public static RadioButtonDialogViewModel RadioButtonDialog => Initialize<RadioButtonDialogViewModel>();




    public static OrderNoteQuickEditViewModel OrderNoteQuickEdit => Initialize<OrderNoteQuickEditViewModel>();


    public static QuickSearchViewModel QuickSearch => Initialize<QuickSearchViewModel>();

    public static SearchOrderDialogViewModel SearchOrderDialog => Initialize<SearchOrderDialogViewModel>();




    /// <summary>
    /// SuggestPurchaseOrderSettings resolves an Edit view model whose name differs from the
    /// property, so search by both names.
    /// </summary>
    public static SuggestPurchaseOrderSettingsEditViewModel SuggestPurchaseOrderSettings => Initialize<SuggestPurchaseOrderSettingsEditViewModel>();




    /// <summary>
    /// This type comes from the OMS.Quoting namespace, the only using directive outside
    /// OMS.ViewModels, so removing that directive breaks just this entry.
    /// </summary>
    public static QuoteRejectReasonListViewModel QuoteRejectReasonList => Initialize<QuoteRejectReasonListViewModel>();


    public static ItemPricingViewModel ItemPricing => Initialize<ItemPricingViewModel>();

    public static ChildPriceConflictViewModel ChildPriceConflict => Initialize<ChildPriceConflictViewModel>();

    public static ItemReceiptPrintPreviewViewModel ItemReceiptPrintPreview => Initialize<ItemReceiptPrintPreviewViewModel>();

    public static AddContactGroupViewModel AddContactGroup => Initialize<AddContactGroupViewModel>();

    public static ZoneEditViewModel ZoneEdit => Initialize<ZoneEditViewModel>();

    /// <summary>
    /// List entries for dictionaries such as zones, document tags and performers use short plural
    /// property names instead of their type names, while the edit entry of each pair keeps the type
    /// name minus ViewModel.
    /// </summary>
    public static ZoneListViewModel Zones => Initialize<ZoneListViewModel>();

    public static DocumentTagEditViewModel DocumentTagEdit => Initialize<DocumentTagEditViewModel>();

    public static DocumentTagListViewModel DocumentTags => Initialize<DocumentTagListViewModel>();

    public static AssignDocumentTagDialogViewModel AssignDocumentTagDialog => Initialize<AssignDocumentTagDialogViewModel>();

    /// <summary>
    /// The four location tag dialogs (manage, reduce, print copies, history) are separate types,
    /// each resolved on its own.
    /// </summary>
    public static ManageLocationTagDialogViewModel ManageLocationTagDialog => Initialize<ManageLocationTagDialogViewModel>();

    public static ReduceLocationTagDialogViewModel ReduceLocationTagDialog => Initialize<ReduceLocationTagDialogViewModel>();

    public static LocationTagPrintCopiesDialogViewModel LocationTagPrintCopiesDialog => Initialize<LocationTagPrintCopiesDialogViewModel>();

    public static LocationTagHistoryDialogViewModel LocationTagHistoryDialog => Initialize<LocationTagHistoryDialogViewModel>();

    public static CompleteTaskTransitionDialogViewModel CompleteTaskTransitionDialog => Initialize<CompleteTaskTransitionDialogViewModel>();

    public static SplitBillDialogViewModel SplitBillDialog => Initialize<SplitBillDialogViewModel>();

    public static PerformerEditViewModel PerformerEdit => Initialize<PerformerEditViewModel>();
    public static PerformerListViewModel Performers => Initialize<PerformerListViewModel>();

    public static OrderLinkedDocumentsViewModel OrderLinkedDocuments => Initialize<OrderLinkedDocumentsViewModel>();



    public static TransferOrderListViewModel TransferOrderList => Initialize<TransferOrderListViewModel>();

    /// <summary>
    /// The #region only groups lines in the editor; an entry placed after #endregion compiles and
    /// behaves the same.
    /// </summary>
    public static CreatePoRequestFromTransferDialogViewModel CreatePoRequestFromTransferDialog => Initialize<CreatePoRequestFromTransferDialogViewModel>();

    #endregion
}
