/*
 * Exposes the application's view models and three services as static read-only properties on the
 * DependencyLocator partial class. Every getter is expression-bodied, so its call runs again on
 * each read. View models come from Initialize<T>(). LoggerFactory, IDispatchInvoker and
 * IValidationManager come from DependencyContainer.Resolve<T>(). Nothing in this file keeps state
 * or needs its properties read in a set order, so whether repeated reads share an instance is
 * decided by Initialize and the container's registrations.
 */
using DevExpress.Mvvm;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.ViewModels;
using OMS.ViewModels.ContainerLoadTracking;
using OMS.ViewModels.ContainerLoadTracking.Edit;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.ViewModels.Customer.CustomerEditViewModel.LinkedItems;
using OMS.ViewModels.Customer.QuickAdd;
using OMS.ViewModels.CustomerCredit;
using OMS.ViewModels.CustomerCredit.Edit;
using OMS.ViewModels.CustomerCredit.ExcelUpload;
using OMS.ViewModels.Dictionary.ArchiveItem;
using OMS.ViewModels.Dictionary.Currency;
using OMS.ViewModels.Dictionary.Department;
using OMS.ViewModels.Dictionary.Dimension;
using OMS.ViewModels.Dictionary.Driver;
using OMS.ViewModels.Dictionary.EmailTemplate;
using OMS.ViewModels.Dictionary.InventoryLocation;
using OMS.ViewModels.Dictionary.ManualTask;
using OMS.ViewModels.Dictionary.UnitOfMeasure;
using OMS.ViewModels.Dictionary.UserGroup;
using OMS.ViewModels.LandedCost;
using OMS.ViewModels.Notification;
using OMS.ViewModels.Offline;
using OMS.ViewModels.Packing.Lots;
using OMS.ViewModels.Settings;
using OMS.ViewModels.Settings.Device;
using OMS.ViewModels.Settings.Ecommerce;
using OMS.ViewModels.ShipOrders.Edit;
using OMS.ViewModels.UserTask.List;
using OMS.ViewModels.VendorCredit;
using OMS.ViewModels.VendorCredit.Edit;
using OMS.ViewModels.WorkOrder.List;
using OMS.ViewModels.Dictionary.TruckType;
using OMS.ViewModels.Dictionary.NetColorSelector;
using OMS.ViewModels.Bill.Edit;
using OMS.ViewModels.Bill.List;
using OMS.ViewModels.Dictionary.FreightPacking;
using OMS.ViewModels.Dictionary.SalesRepresentative;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.InventoryTransactionHistory;
using OMS.ViewModels.Item.ItemOverview;
using OMS.ViewModels.Vendor;
using OMS.ViewModels.Vendor.ContactCard;
using OMS.ViewModels.Dictionary.ChartOfAccount;
using OMS.ViewModels.Dictionary.PaymentTerm;
using OMS.ViewModels.InventoryAdjustment;
using OMS.ViewModels.WorkOrder.ProductionLine;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.PurchaseOrder.Edit.ActionsManager;
using OMS.ViewModels.PurchaseOrder.RequestsList;
using OMS.ViewModels.PurchaseOrder.List;
using OMS.ViewModels.ItemReceipt;
using OMS.ViewModels.ItemReceipt.Edit;
using OMS.ViewModels.ItemReceipt.Edit.Dialogs;
using OMS.ViewModels.User;
using OMS.ViewModels.ItemReceipt.OpenPoList;
using OMS.ViewModels.Dictionary.AccountingTransaction;
using OMS.ViewModels.Dictionary.ShippingMethod;
using OMS.ViewModels.Dictionary.Tag;
using OMS.ViewModels.Dictionary;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.Dictionary.OrderChecklist;
using OMS.ViewModels.SaleOrder;
using OMS.ViewModels.SaleOrder.Edit.ActionsManager;
using OMS.ViewModels.ShipOrders;
using OMS.ViewModels.User.ActivePickersCheckers;
namespace OMS.Locators
{
    public partial class DependencyLocator : DependencyLocatorBase
    {
        /// <summary>
        /// New view models follow this pattern: a static expression-bodied property that calls
        /// Initialize&lt;T&gt;() with the view model type. With no backing field, the property
        /// holds no instance between reads, and nothing is built until the property is first read.
        /// </summary>
        public static InventoryAdjustmentBasedCostViewModel InventoryAdjustmentBasedCost => Initialize<InventoryAdjustmentBasedCostViewModel>();
        public static UnitOfMeasureSetEditViewModel UnitOfMeasureSetEdit => Initialize<UnitOfMeasureSetEditViewModel>();
        public static ItemOverviewViewModel ItemOverview => Initialize<ItemOverviewViewModel>();
        public static BulkAssignBrandsCategoriesToOrdersItemsViewModel BulkAssignBrandsCategoriesToOrdersItems => Initialize<BulkAssignBrandsCategoriesToOrdersItemsViewModel>();
        public static BulkDeleteItemsViewModel BulkDeleteItems => Initialize<BulkDeleteItemsViewModel>();
        public static ItemPriceLevelViewModel ItemPriceLevel => Initialize<ItemPriceLevelViewModel>();
        public static VendorEditViewModel VendorEdit => Initialize<VendorEditViewModel>();
        /// <summary>
        /// Logger and DispatchInvoker, like ValidationManager further down, skip Initialize and ask
        /// DependencyContainer for the type directly. They return whatever the container's
        /// registration yields. Nothing here touches the container in advance, so any resolution
        /// error shows up only when one of these properties is read.
        /// </summary>
        public static LoggerFactory Logger => DependencyContainer.Resolve<LoggerFactory>();
        public static IDispatchInvoker DispatchInvoker => DependencyContainer.Resolve<IDispatchInvoker>();
        /// <summary>
        /// Bills and MainDictionary open a long run of paired List and Edit properties, one pair
        /// per dictionary entity. Each member of a pair is a separate Initialize call, so nothing
        /// here links an edit view model to the list it came from.
        /// </summary>
        public static BillsViewModel Bills => Initialize<BillsViewModel>();
        public static MainDictionaryViewModel MainDictionary => Initialize<MainDictionaryViewModel>();
        public static DepartmentListViewModel DepartmentList => Initialize<DepartmentListViewModel>();
        public static DepartmentEditViewModel DepartmentEdit => Initialize<DepartmentEditViewModel>();
        public static DriverListViewModel DriverList => Initialize<DriverListViewModel>();
        public static DriverEditViewModel DriverEdit => Initialize<DriverEditViewModel>();
        public static FreightPackingSettingListViewModel FreightPackingSettingList => Initialize<FreightPackingSettingListViewModel>();
        public static FreightPackingSettingEditViewModel FreightPackingSettingEdit => Initialize<FreightPackingSettingEditViewModel>();
        public static DimensionListViewModel DimensionList => Initialize<DimensionListViewModel>();
        /// <summary>
        /// DimensionEdit returns DimensionViewModel, a type with no Edit in its name. Unlike its
        /// neighbours, the property name and the type name differ.
        /// </summary>
        public static DimensionViewModel DimensionEdit => Initialize<DimensionViewModel>();
        public static TruckTypeListViewModel TruckTypeList => Initialize<TruckTypeListViewModel>();
        public static TruckTypeEditViewModel TruckTypeEdit => Initialize<TruckTypeEditViewModel>();
        public static TagListViewModel TagList => Initialize<TagListViewModel>();
        public static TagEditViewModel TagEdit => Initialize<TagEditViewModel>();
        public static OrderChecklistEditViewModel OrderChecklistEdit => Initialize<OrderChecklistEditViewModel>();
        public static OrderChecklistListViewModel OrderChecklistList => Initialize<OrderChecklistListViewModel>();
        /// <summary>
        /// OrderChecklist, OrderChecklistEdit and OrderChecklistList are three distinct view model
        /// types, each obtained through its own Initialize call.
        /// </summary>
        public static OrderChecklistViewModel OrderChecklist => Initialize<OrderChecklistViewModel>();
        /// <summary>
        /// ShippingMethodList returns ShippingInstructionsListViewModel, and its edit partner below
        /// is named ShippingInstructionsEdit. A search for the ShippingMethod name finds only this
        /// list property.
        /// </summary>
        public static ShippingInstructionsListViewModel ShippingMethodList => Initialize<ShippingInstructionsListViewModel>();
        public static UnitOfMeasureListViewModel UnitOfMeasureList => Initialize<UnitOfMeasureListViewModel>();
        public static PaymentTermListViewModel PaymentTermList => Initialize<PaymentTermListViewModel>();
        public static ChartOfAccountListViewModel ChartOfAccountList => Initialize<ChartOfAccountListViewModel>();
        public static AccountTransactionsListViewModel AccountTransactionsList => Initialize<AccountTransactionsListViewModel>();
        public static PaymentTermEditViewModel PaymentTermEdit => Initialize<PaymentTermEditViewModel>();
        public static ShippingInstructionsEditViewModel ShippingInstructionsEdit => Initialize<ShippingInstructionsEditViewModel>();
        public static ChartOfAccountEditViewModel ChartOfAccountEdit => Initialize<ChartOfAccountEditViewModel>();
        public static AddCustomerTypeViewModel AddCustomerType => Initialize<AddCustomerTypeViewModel>();
        public static UserListItemViewModel UserListItem => Initialize<UserListItemViewModel>();
        /// <summary>
        /// ShipListItem returns ShipOrderItemViewModel, and UserListItem just above returns
        /// UserListItemViewModel. Both are per-item view models, not lists.
        /// </summary>
        public static ShipOrderItemViewModel ShipListItem => Initialize<ShipOrderItemViewModel>();
        /// <summary>
        /// This property has the same name as its type. C# still reads the generic argument as the
        /// type, and callers reach it as DependencyLocator.PurchaseOrderRequestListViewModel,
        /// unlike the shortened names used elsewhere.
        /// </summary>
        public static PurchaseOrderRequestListViewModel PurchaseOrderRequestListViewModel => Initialize<PurchaseOrderRequestListViewModel>();
        public static PurchaseOrderListViewModel PurchaseOrderList => Initialize<PurchaseOrderListViewModel>();
        public static ManualTaskListViewModel ManualTaskList => Initialize<ManualTaskListViewModel>();
        public static ManualTaskEditViewModel ManualTaskEdit => Initialize<ManualTaskEditViewModel>();
        public static NetColorSelectorListViewModel NetColorSelectorList => Initialize<NetColorSelectorListViewModel>();
        public static NetColorSelectorEditViewModel NetColorSelectorEdit => Initialize<NetColorSelectorEditViewModel>();
        /// <summary>
        /// EmailTemplatesList and UserGroupsList use plural names over the singular
        /// EmailTemplateListViewModel and UserGroupListViewModel types.
        /// </summary>
        public static EmailTemplateListViewModel EmailTemplatesList => Initialize<EmailTemplateListViewModel>();
        public static UserGroupListViewModel UserGroupsList => Initialize<UserGroupListViewModel>();
        public static ECommerceSyncSettingsViewModel ECommerceSyncSettings => Initialize<ECommerceSyncSettingsViewModel>();
        /// <summary>
        /// QbSyncerSettings returns SyncerSettingsEditViewModel. JournalBasedSyncSettings further
        /// down returns a separate type, JournalBasedSyncSettingsEditViewModel, so the two
        /// sync-settings properties give unrelated instances.
        /// </summary>
        public static SyncerSettingsEditViewModel QbSyncerSettings => Initialize<SyncerSettingsEditViewModel>();
        public static EmailTemplateEditViewModel EmailTemplateEdit => Initialize<EmailTemplateEditViewModel>();
        public static UserGroupEditViewModel UserGroupEdit => Initialize<UserGroupEditViewModel>();
        /// <summary>
        /// Currencies returns CurrencyListViewModel under a plural name, not the usual List suffix.
        /// </summary>
        public static CurrencyListViewModel Currencies => Initialize<CurrencyListViewModel>();
        public static CurrencyEditViewModel CurrencyEdit => Initialize<CurrencyEditViewModel>();
        public static SalesRepresentativeEditViewModel SalesRepresentativeEdit => Initialize<SalesRepresentativeEditViewModel>();
        public static SalesRepresentativeListViewModel SalesRepresentativeList => Initialize<SalesRepresentativeListViewModel>();
        public static InventoryAdjustmentViewModel InventoryAdjustment => Initialize<InventoryAdjustmentViewModel>();
        public static InventoryAdjustmentListViewModel InventoryAdjustmentList => Initialize<InventoryAdjustmentListViewModel>();
        public static InventoryAdjustmentSourceViewModel InventoryAdjustmentSource => Initialize<InventoryAdjustmentSourceViewModel>();
        public static VendorCreditListViewModel VendorCreditList => Initialize<VendorCreditListViewModel>();
        public static ContainerLoadTrackingListViewModel ContainerLoadTrackingList => Initialize<ContainerLoadTrackingListViewModel>();
        public static ItemReceiptListViewModel ItemReceiptList => Initialize<ItemReceiptListViewModel>();
        /// <summary>
        /// AddCheck names its type by full namespace because OMS.ViewModels.Payments is not among
        /// the imported namespaces.
        /// </summary>
        public static OMS.ViewModels.Payments.CheckViewModel AddCheck => Initialize<OMS.ViewModels.Payments.CheckViewModel>();
        public static ArchiveItemListViewModel ArchiveItemList => Initialize<ArchiveItemListViewModel>();
        public static ArchiveItemEditViewModel ArchiveItemEdit => Initialize<ArchiveItemEditViewModel>();
        public static VendorCreditViewModel VendorCredit => Initialize<VendorCreditViewModel>();
        public static ContainerLoadTrackingViewModel ContainerLoadTracking => Initialize<ContainerLoadTrackingViewModel>();
        public static ItemReceiptViewModel ItemReceipt => Initialize<ItemReceiptViewModel>();
        public static QuickAddItemReceiptViewModel QuickAddItemReceipt => Initialize<QuickAddItemReceiptViewModel>();
        /// <summary>
        /// The receive-date and extra-receipt confirmations and SelectItemReceiptDialog each come
        /// from a fresh Initialize call per read. A caller that shows one of these dialogs and then
        /// reads back its result should keep the reference it first got, not read the property
        /// again, unless Initialize returns a shared instance for that type.
        /// </summary>
        public static ItemReceiptReceiveDateConfirmationDialogViewModel ItemReceiptReceiveDateConfirmation => Initialize<ItemReceiptReceiveDateConfirmationDialogViewModel>();
        public static ItemReceiptExtraReceiptConfirmationDialogViewModel ItemReceiptExtraReceiptConfirmation => Initialize<ItemReceiptExtraReceiptConfirmationDialogViewModel>();
        public static SelectItemReceiptDialogViewModel SelectItemReceiptDialog => Initialize<SelectItemReceiptDialogViewModel>();
        public static AddLotToOrderViewModel AddLotToOrder => Initialize<AddLotToOrderViewModel>();
        public static LandedCostMainViewModel LandedCostMain => Initialize<LandedCostMainViewModel>();
        public static LinkedExpensesViewModel LinkedExpenses => Initialize<LinkedExpensesViewModel>();
        public static AssignUserViewModel AssignUser => Initialize<AssignUserViewModel>();
        public static ActivePickersCheckersViewModel ActivePickersCheckers => Initialize<ActivePickersCheckersViewModel>();
        public static VendorContactCardViewModel VendorContactCard => Initialize<VendorContactCardViewModel>();
        public static LinkedVendorItemsViewModel LinkedVendorItems => Initialize<LinkedVendorItemsViewModel>();
        /// <summary>
        /// LinkedCustomerItems returns CustomerLinkedItemsListViewModel. The words are ordered
        /// differently from the type, and it pairs with LinkedVendorItems just above.
        /// </summary>
        public static CustomerLinkedItemsListViewModel LinkedCustomerItems => Initialize<CustomerLinkedItemsListViewModel>();
        public static VendorContactCardEditViewModel VendorContactCardEdit => Initialize<VendorContactCardEditViewModel>();
        /// <summary>
        /// ValidationManager is typed as the IValidationManager interface, so callers rely only on
        /// that contract. The concrete class is whatever the container has registered for the
        /// interface.
        /// </summary>
        public static IValidationManager ValidationManager => DependencyContainer.Resolve<IValidationManager>();
        public static VendorManagementViewModel VendorManagement => Initialize<VendorManagementViewModel>();
        public static CompanySettingsEditViewModel CompanySettings => Initialize<CompanySettingsEditViewModel>();
        public static JournalBasedSyncSettingsEditViewModel JournalBasedSyncSettings => Initialize<JournalBasedSyncSettingsEditViewModel>();
        public static OfflineListViewModel OfflineList => Initialize<OfflineListViewModel>();
        public static DeviceSettingsViewModel DeviceSettings => Initialize<DeviceSettingsViewModel>();
        public static SendEmailViewModel SendEmail => Initialize<SendEmailViewModel>();
        public static SendCustomerInviteEmailViewModel SendInviteCustomerEmail => Initialize<SendCustomerInviteEmailViewModel>();
        public static SaleOrderItemVariationViewModel SaleOrderItemVariation => Initialize<SaleOrderItemVariationViewModel>();
        /// <summary>
        /// PurchaseOrderActionsManager returns PurchaseOrderActionsManagerPanelViewModel, while
        /// SaleOrderActionsManager returns SaleOrderActionsManagerViewModel, which has no Panel in
        /// its name. The two action managers are separate types.
        /// </summary>
        public static PurchaseOrderActionsManagerPanelViewModel PurchaseOrderActionsManager => Initialize<PurchaseOrderActionsManagerPanelViewModel>();
        public static SaleOrderActionsManagerViewModel SaleOrderActionsManager => Initialize<SaleOrderActionsManagerViewModel>();
        public static ItemReceiptTabListViewModel ItemReceiptTabList => Initialize<ItemReceiptTabListViewModel>();
        public static OpenPOListViewModel OpenPOList => Initialize<OpenPOListViewModel>();
        public static CustomerCreditViewModel CustomerCredit => Initialize<CustomerCreditViewModel>();
        public static CustomerCreditListViewModel CustomerCreditList => Initialize<CustomerCreditListViewModel>();
        /// <summary>
        /// BulkSaveCustomerCreditsUploadDialog returns BulkSaveCustomerCreditsUploadViewModel. The
        /// property adds Dialog where the type does not.
        /// </summary>
        public static BulkSaveCustomerCreditsUploadViewModel BulkSaveCustomerCreditsUploadDialog => Initialize<BulkSaveCustomerCreditsUploadViewModel>();
        /// <summary>
        /// InventoryTransactionHistory returns InventoryTransactionHistoryListViewModel, a list
        /// view model despite the property name.
        /// </summary>
        public static InventoryTransactionHistoryListViewModel InventoryTransactionHistory => Initialize<InventoryTransactionHistoryListViewModel>();
        public static AddressItemViewModel AddressItem => Initialize<AddressItemViewModel>();
        public static QuickAddCustomerViewModel QuickAddCustomer => Initialize<QuickAddCustomerViewModel>();
        /// <summary>
        /// UserTask returns UserTaskListViewModel, a list of tasks rather than a single task.
        /// </summary>
        public static UserTaskListViewModel UserTask => Initialize<UserTaskListViewModel>();
        public static NotificationListViewModel NotificationList => Initialize<NotificationListViewModel>();
        public static WorkOrderListViewModel WorkOrderList => Initialize<WorkOrderListViewModel>();
        /// <summary>
        /// InventoryLocationEdit and InventoryLocationList close the class and follow the same
        /// paired List and Edit pattern. As with the other pairs, any link between an edit view
        /// model and its list is made by the caller that reads both properties.
        /// </summary>
        public static InventoryLocationEditViewModel InventoryLocationEdit => Initialize<InventoryLocationEditViewModel>();
        public static InventoryLocationListViewModel InventoryLocationList => Initialize<InventoryLocationListViewModel>();
    }
}
