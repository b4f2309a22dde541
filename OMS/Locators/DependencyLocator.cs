/*
 * Exposes a static, read-only property for each of many view model types, and every property
 * obtains its object by calling Initialize<T>() with its own type. The properties are
 * expression-bodied, so each read calls Initialize<T>() again; whether two reads return the same
 * object or a new one is decided entirely inside that method. The class is partial and derives
 * from DependencyLocatorBase, and it also declares four static fields for modules, settings, price
 * levels and the current user. Callers reach a view model by property name, and several property
 * names differ from the type they return, so the type is the safer thing to search for.
 */
using OMS.ViewModels;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using OMS.ViewModels.Customer.CustomerTransaction;
using OMS.ViewModels.Email.Dialogs;
using OMS.ViewModels.EcommerceShippingSchedule;
using OMS.ViewModels.EcommerceShippingSchedule.Dialogs;
using OMS.ViewModels.Invoice;
using OMS.ViewModels.Invoice.Edit;
using OMS.ViewModels.Invoice.List;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.Dialogs;
using OMS.ViewModels.Item.ItemVariation;
using OMS.ViewModels.Item.LocationsList;
using OMS.ViewModels.Item.Labels;
using OMS.ViewModels.Item.List;
using OMS.ViewModels.Item.ScanLogHistory;
using OMS.ViewModels.ItemReceipt.Edit;
using OMS.ViewModels.Item.ConsignmentReport;
using OMS.ViewModels.Dictionary.OrderPaymentTermTemplate;
using OMS.ViewModels.Bill.Edit;
using OMS.ViewModels.LtlSettings;
using OMS.ViewModels.MerchantSettings;
using OMS.ViewModels.MerchantSettings.StoreSettings;
using OMS.ViewModels.PurchaseOrder;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.SaleOrder;
using OMS.ViewModels.SaleOrder.AllocationManagement;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.List;
using OMS.ViewModels.SaleOrder.PointOfSale;
using OMS.ViewModels.SaleOrder.PointOfSale.AllocationManagement;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.CustomerEditDialog;
using OMS.ViewModels.Settings;
using OMS.ViewModels.ShipOrders.Edit;
using OMS.ViewModels.ShipOrders.Edit.Dialogs;
using OMS.ViewModels.ShipOrders.ScheduleList;
using OMS.ViewModels.ShipOrders.List;
using OMS.ViewModels.ShipOrders.ShippingScan;
using OMS.ViewModels.User;
using OMS.ViewModels.Vendor.List;
using OMS.ViewModels.Payments;

namespace OMS.Locators;

public partial class DependencyLocator : DependencyLocatorBase
{
    /// <summary>
    /// These four static fields each hold a single reference for the whole application domain,
    /// shared by every caller and thread. Unlike the properties below, they are not routed through
    /// Initialize&lt;T&gt;(), so whatever assigns them directly controls which object they point to
    /// and for how long it stays reachable.
    /// </summary>
    private static ModulesViewModel _modulesViewModel;
    private static SettingsBindableViewModel _settings;
    private static PriceLevelsBindableViewModel _priceLevels;
    private static CurrentUserViewModel _currentUserViewModel;

    /// <summary>
    /// Nothing is stored here: reading Login twice calls Initialize&lt;LoginViewModel&gt;() twice
    /// and yields the same object only if that method hands back a cached one. Every property below
    /// follows this same pattern.
    /// </summary>
    public static LoginViewModel Login => Initialize<LoginViewModel>();

    public static DownloadNewVersionViewModel DownloadNewVersion => Initialize<DownloadNewVersionViewModel>();

    public static QuickLoginViewModel QuickLogin => Initialize<QuickLoginViewModel>();

    public static UnlockViewModel Unlock => Initialize<UnlockViewModel>();

    public static MainViewModel Main => Initialize<MainViewModel>();

    public static PurchaseOrderViewModel PurchaseOrder => Initialize<PurchaseOrderViewModel>();
    
    /// <summary>
    /// The property name OrderPaymentTermItemEdit differs from its type,
    /// OrderPaymentTermEditViewModel. Callers use the property name, so renaming either side must
    /// keep the pairing intact.
    /// </summary>
    public static OrderPaymentTermEditViewModel OrderPaymentTermItemEdit => Initialize<OrderPaymentTermEditViewModel>();

    public static SaleOrderViewModel SaleOrder => Initialize<SaleOrderViewModel>();

    /// <summary>
    /// SaleOrder and SaleOrderDocument return different types, so reading one never yields the
    /// other's object.
    /// </summary>
    public static SaleOrderDocumentViewModel SaleOrderDocument => Initialize<SaleOrderDocumentViewModel>();

    public static PointOfSaleViewModel PointOfSale => Initialize<PointOfSaleViewModel>();

    /// <summary>
    /// Each point-of-sale entry from here on has its own distinct type. Adding another entry needs
    /// both that type and a property that passes it to Initialize&lt;T&gt;().
    /// </summary>
    public static PointOfSaleGeneralViewModel PointOfSaleGeneral => Initialize<PointOfSaleGeneralViewModel>();

    public static PointOfSaleOrdersListViewModel PointOfSaleOrdersList => Initialize<PointOfSaleOrdersListViewModel>();

    public static PointOfSaleWarningMessageDialogViewModel PointOfSaleWarningMessageDialog => Initialize<PointOfSaleWarningMessageDialogViewModel>();

    public static PointOfSaleItemDetailsDialogViewModel PointOfSaleItemDetailsDialog => Initialize<PointOfSaleItemDetailsDialogViewModel>();
    
    public static PointOfSaleOverwriteSalesRepDialogViewModel PointOfSaleOverwriteSalesRepDialog => Initialize<PointOfSaleOverwriteSalesRepDialogViewModel>();

    /// <summary>
    /// AllocatePackageDialog returns AllocatePackageViewModel, whose type name lacks the Dialog
    /// suffix that the property carries.
    /// </summary>
    public static AllocatePackageViewModel AllocatePackageDialog => Initialize<AllocatePackageViewModel>();

    public static PointOfSaleCustomerTaxIdWarningDialogViewModel PointOfSaleCustomerTaxIdWarningDialog => Initialize<PointOfSaleCustomerTaxIdWarningDialogViewModel>();

    public static PointOfSaleUpdateDatesAfterConvertToDraftDialogViewModel PointOfSaleUpdateDatesAfterConvertToDraftDialog => Initialize<PointOfSaleUpdateDatesAfterConvertToDraftDialogViewModel>();

    public static PointOfSaleItemSalesHistoryDialogViewModel PointOfSaleItemSalesHistoryDialog => Initialize<PointOfSaleItemSalesHistoryDialogViewModel>();

    public static PointOfSaleItemInventoryDialogViewModel PointOfSaleItemInventoryDialog => Initialize<PointOfSaleItemInventoryDialogViewModel>();

    public static PointOfSaleNotesDialogViewModel PointOfSaleNotesDialog => Initialize<PointOfSaleNotesDialogViewModel>();
    
    public static PointOfSaleCustomerEditDialogViewModel PointOfSaleCustomerEditDialog => Initialize<PointOfSaleCustomerEditDialogViewModel>();

    public static PointOfSaleCustomerCenterDialogViewModel PointOfSaleCustomerCenterDialog => Initialize<PointOfSaleCustomerCenterDialogViewModel>();

    public static PointOfSaleAcceptPaymentDialogViewModel PointOfSaleAcceptPaymentDialog => Initialize<PointOfSaleAcceptPaymentDialogViewModel>();

    public static PointOfSalePayOnAccountDialogViewModel PointOfSalePayOnAccountDialog => Initialize<PointOfSalePayOnAccountDialogViewModel>();

    public static PointOfSaleTransactionCompletedDialogViewModel PointOfSaleTransactionCompletedDialog => Initialize<PointOfSaleTransactionCompletedDialogViewModel>();

    public static PointOfSalePrintTypeSelectionDialogViewModel PointOfSalePrintTypeSelectionDialog => Initialize<PointOfSalePrintTypeSelectionDialogViewModel>();

    /// <summary>
    /// This dialog type comes from the Email dialogs namespace rather than a point-of-sale one,
    /// even though it sits among the point-of-sale entries.
    /// </summary>
    public static BulkSendEmailOrSmsDialogViewModel BulkSendEmailOrSmsDialog => Initialize<BulkSendEmailOrSmsDialogViewModel>();
    
    public static PointOfSaleItemNotFoundDialogViewModel PointOfSaleItemNotFoundDialog => Initialize<PointOfSaleItemNotFoundDialogViewModel>();

    /// <summary>
    /// ItemNotFoundDialog and PointOfSaleItemNotFoundDialog above are separate types. State set on
    /// one is therefore not visible through the other.
    /// </summary>
    public static ItemNotFoundDialogViewModel ItemNotFoundDialog => Initialize<ItemNotFoundDialogViewModel>();

    public static ItemPricingConflictsViewModel ItemPricingConflicts => Initialize<ItemPricingConflictsViewModel>();

    public static PointOfSaleBulkSendSelectionDialogViewModel PointOfSaleBulkSendSelectionDialog => Initialize<PointOfSaleBulkSendSelectionDialogViewModel>();

    public static PointOfSaleMoveToSelectionDialogViewModel PointOfSaleMoveToSelectionDialog => Initialize<PointOfSaleMoveToSelectionDialogViewModel>();

    public static PointOfSaleItemNotFoundSearchArchiveDialogViewModel PointOfSaleItemNotFoundSearchArchiveDialog => Initialize<PointOfSaleItemNotFoundSearchArchiveDialogViewModel>();

    public static PointOfSaleItemUnlinkBarcodeDialogViewModel PointOfSaleItemUnlinkBarcodeDialog => Initialize<PointOfSaleItemUnlinkBarcodeDialogViewModel>();

    public static PointOfSaleCustomerNotFoundDialogViewModel PointOfSaleCustomerNotFoundDialog => Initialize<PointOfSaleCustomerNotFoundDialogViewModel>();

    public static PointOfSaleCustomerListViewModel PointOfSaleCustomerList => Initialize<PointOfSaleCustomerListViewModel>();

    public static PointOfSaleAddMiscItemDialogViewModel PointOfSaleAddMiscItemDialog => Initialize<PointOfSaleAddMiscItemDialogViewModel>();

    public static PointOfSaleAddressesViewModel PointOfSaleAddresses => Initialize<PointOfSaleAddressesViewModel>();

    public static PointOfSaleReturnOrderDialogViewModel PointOfSaleReturnOrderDialog => Initialize<PointOfSaleReturnOrderDialogViewModel>();

    public static PointOfSaleShipSaleOrderDialogViewModel PointOfSaleShipSaleOrderDialog => Initialize<PointOfSaleShipSaleOrderDialogViewModel>();

    public static PointOfSaleShipTransferOrderDialogViewModel PointOfSaleShipTransferOrderDialog => Initialize<PointOfSaleShipTransferOrderDialogViewModel>();

    public static PointOfSaleReceiveTransferOrderDialogViewModel PointOfSaleReceiveTransferOrderDialog => Initialize<PointOfSaleReceiveTransferOrderDialogViewModel>();

    public static SaleOrdersListViewModel SaleOrdersList => Initialize<SaleOrdersListViewModel>();

    /// <summary>
    /// The property keeps the spelling SaleOrderAllocationManagment, and callers must use that
    /// exact name. Its type also differs from the one returned by PointOfSaleAllocationManagement
    /// just below.
    /// </summary>
    public static SaleOrderAllocationManagementViewModel SaleOrderAllocationManagment => Initialize<SaleOrderAllocationManagementViewModel>();

    public static PointOfSaleAllocationManagementViewModel PointOfSaleAllocationManagement => Initialize<PointOfSaleAllocationManagementViewModel>();

    /// <summary>
    /// This type is imported through the ShipOrders edit-dialog namespaces, not the e-commerce
    /// schedule ones, despite its ECommerce prefix.
    /// </summary>
    public static ECommerceTrackingInfoDialogViewModel ECommerceTrackingInfoDialog => Initialize<ECommerceTrackingInfoDialogViewModel>();

    public static MerchantPaymentViewModel MerchantPayment => Initialize<MerchantPaymentViewModel>();

    /// <summary>
    /// MerchantSettings returns the list view model, MerchantSettingsListViewModel. The store-level
    /// settings come from MerchantStoreSettings, which is a separate property and type.
    /// </summary>
    public static MerchantSettingsListViewModel MerchantSettings => Initialize<MerchantSettingsListViewModel>();
    

    public static LtlSettingsViewModel LtlSettings => Initialize<LtlSettingsViewModel>();

    public static KeyboardShortcutsViewModel KeyboardShortcuts => Initialize<KeyboardShortcutsViewModel>();

    public static MerchantStoreSettingsViewModel MerchantStoreSettings => Initialize<MerchantStoreSettingsViewModel>();

    /// <summary>
    /// PurchaseOrdersList returns PurchaseOrdersAndRequestsListViewModel, so this single property
    /// serves the type whose name covers both orders and requests.
    /// </summary>
    public static PurchaseOrdersAndRequestsListViewModel PurchaseOrdersList => Initialize<PurchaseOrdersAndRequestsListViewModel>();

    public static BillViewModel Bill => Initialize<BillViewModel>();

    public static InvoiceViewModel Invoice => Initialize<InvoiceViewModel>();

    /// <summary>
    /// PurchaseOrderItem and PurchaseOrder return different types. Each is resolved independently
    /// through Initialize&lt;T&gt;().
    /// </summary>
    public static PurchaseOrderItemViewModel PurchaseOrderItem => Initialize<PurchaseOrderItemViewModel>();

    public static ShipOrdersListViewModel ShipOrdersList => Initialize<ShipOrdersListViewModel>();

    /// <summary>
    /// ShipOrdersList, ShipOrderScheduleList and EcommerceShippingSchedule each return a distinct
    /// list or schedule type, so none is a view onto another's object through this class.
    /// </summary>
    public static ShipOrderScheduleListViewModel ShipOrderScheduleList => Initialize<ShipOrderScheduleListViewModel>();

    public static EcommerceShippingScheduleViewModel EcommerceShippingSchedule => Initialize<EcommerceShippingScheduleViewModel>();

    public static CreateLtlLabelViewModel CreateLtlLabel => Initialize<CreateLtlLabelViewModel>();

    /// <summary>
    /// Ship is the short property name for ShipOrderViewModel.
    /// </summary>
    public static ShipOrderViewModel Ship => Initialize<ShipOrderViewModel>();

    public static LabelCountDialogViewModel LabelCountDialog => Initialize<LabelCountDialogViewModel>();

    /// <summary>
    /// ItemStockInfo returns ItemStockPackingPanelViewModel. Because the names differ, search by
    /// type when tracing where this view model is used.
    /// </summary>
    public static ItemStockPackingPanelViewModel ItemStockInfo => Initialize<ItemStockPackingPanelViewModel>();

    public static InvoiceListViewModel InvoiceList => Initialize<InvoiceListViewModel>();

    /// <summary>
    /// ConsignmentList and ConsignmentItem return distinct types, and each is obtained on its own
    /// through Initialize&lt;T&gt;().
    /// </summary>
    public static ConsignmentListViewModel ConsignmentList => Initialize<ConsignmentListViewModel>();

    public static ConsignmentListItemViewModel ConsignmentItem => Initialize<ConsignmentListItemViewModel>();

    /// <summary>
    /// Invoices returns InvoicesViewModel, while Invoice and InvoiceList above return
    /// InvoiceViewModel and InvoiceListViewModel. These three entries differ by a single word, so
    /// they are easy to confuse.
    /// </summary>
    public static InvoicesViewModel Invoices => Initialize<InvoicesViewModel>();

    public static ConsignmentReportViewModel ConsignmentReport => Initialize<ConsignmentReportViewModel>();

    public static CustomerListViewModel CustomerList => Initialize<CustomerListViewModel>();

    /// <summary>
    /// CustomerManagement returns CustomerEditViewModel, so the property and type names differ
    /// here.
    /// </summary>
    public static CustomerEditViewModel CustomerManagement => Initialize<CustomerEditViewModel>();

    /// <summary>
    /// The customer transaction tab, list and list-item view models are three separate types. Each
    /// read of any of them goes back through Initialize&lt;T&gt;().
    /// </summary>
    public static CustomerTransactionTabItemViewModel CustomerTransactionTabItem => Initialize<CustomerTransactionTabItemViewModel>();

    public static CustomerTransactionListViewModel CustomerTransactionList => Initialize<CustomerTransactionListViewModel>();

    public static CustomerTransactionListItemViewModel CustomerTransactionListItem => Initialize<CustomerTransactionListItemViewModel>();

    public static CustomerContactCardEditViewModel CustomerContactCardEdit => Initialize<CustomerContactCardEditViewModel>();

    public static VendorListViewModel VendorList => Initialize<VendorListViewModel>();

    public static UserListViewModel UserList => Initialize<UserListViewModel>();

    public static UserEditViewModel UserEdit => Initialize<UserEditViewModel>();

    public static ItemListViewModel ItemList => Initialize<ItemListViewModel>();

    /// <summary>
    /// ItemLocationSearchList, ItemQuickSearchList and ItemLocationsList are three different types
    /// whose names are close. Pick by the returned type rather than the property name.
    /// </summary>
    public static ItemLocationSearchListViewModel ItemLocationSearchList => Initialize<ItemLocationSearchListViewModel>();
    
    public static ItemQuickSearchListViewModel ItemQuickSearchList => Initialize<ItemQuickSearchListViewModel>();

    public static ItemLocationsListViewModel ItemLocationsList => Initialize<ItemLocationsListViewModel>();

    public static ItemEditViewModel ItemEdit => Initialize<ItemEditViewModel>();

    public static QuickAddItemViewModel QuickAddItem => Initialize<QuickAddItemViewModel>();

    /// <summary>
    /// ItemVariations returns ItemVariationsEditViewModel, which drops the Edit suffix from the
    /// property name.
    /// </summary>
    public static ItemVariationsEditViewModel ItemVariations => Initialize<ItemVariationsEditViewModel>();

    public static ItemViewModel Item => Initialize<ItemViewModel>();

    public static ScanItemsViewModel ScanItems => Initialize<ScanItemsViewModel>();

    /// <summary>
    /// ItemReceiptScan and ItemReceiptScanLogs come from the ItemReceipt edit namespace, while
    /// ScanItems just above is a separate type.
    /// </summary>
    public static ItemReceiptScanViewModel ItemReceiptScan => Initialize<ItemReceiptScanViewModel>();

    public static ItemReceiptScanLogsViewModel ItemReceiptScanLogs => Initialize<ItemReceiptScanLogsViewModel>();

    /// <summary>
    /// ScanLogsList returns ScanExceptionListViewModel, and the property and type names do not
    /// match.
    /// </summary>
    public static ScanExceptionListViewModel ScanLogsList => Initialize<ScanExceptionListViewModel>();

    public static PrintItemLabelsViewModel PrintItemLabels => Initialize<PrintItemLabelsViewModel>();
    
    /// <summary>
    /// PrintItemLabels and PrintItemLabelWithBarcodeSelectionList return separate types, so a
    /// barcode selection made in one is not read through the other by this class.
    /// </summary>
    public static PrintItemLabelWithBarcodeSelectionListViewModel PrintItemLabelWithBarcodeSelectionList => Initialize<PrintItemLabelWithBarcodeSelectionListViewModel>();

    /// <summary>
    /// ScanShippingItems and ScanShippingBox return separate types, one for items and one for
    /// boxes.
    /// </summary>
    public static ScanShippingItemsViewModel ScanShippingItems => Initialize<ScanShippingItemsViewModel>();

    public static ScanShippingBoxViewModel ScanShippingBox => Initialize<ScanShippingBoxViewModel>();

    public static SearchBarcodeViewModel SearchBarcode => Initialize<SearchBarcodeViewModel>();

    /// <summary>
    /// Within this file, exposing a further view model needs only another static property of this
    /// one-line form, plus a using directive for its namespace if that namespace is not already
    /// imported above.
    /// </summary>
    public static AssignItemPackageRuleViewModel AssignItemPackageRule => Initialize<AssignItemPackageRuleViewModel>();
}
