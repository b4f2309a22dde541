/*
 * Exposes view models and one settings manager as static read-only properties of the partial
 * DependencyLocator class, which its summary names as the target of XAML bindings. Most
 * expression-bodied properties pass every read to the base class's Initialize for their type,
 * while FormBuilderSettingsManager and PriceLevels use Resolve instead. PriceLevels,
 * CurrentUserViewModel, Modules and Settings keep their first result in a static field and return
 * that field on later reads. CurrentUserViewModel alone resolves through DependencyContainer and
 * then starts the view model's own Initialize task without waiting for it.
 */
using Microsoft.VisualStudio.Threading;
using OMS.ViewModels;
using OMS.ViewModels.Bill.Dialogs;
using OMS.ViewModels.Bill.Edit.Managers;
using OMS.ViewModels.Bill.Helpers;
using OMS.ViewModels.CashRegister.CloseCashRegister;
using OMS.ViewModels.CashRegister.PayoutDetails;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.Customer.AccountLock;
using OMS.ViewModels.Customer.IgnorePastDue;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.LotSerial;
using OMS.ViewModels.Item.ScanLogHistory;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.PurchaseOrder.RequestsList;
using OMS.ViewModels.SaleOrder.ContractLock;
using OMS.ViewModels.SaleOrder.CreditHold;
using OMS.ViewModels.InventoryLocation;
using OMS.ViewModels.ContainerLoadTracking;
using OMS.ViewModels.ImportMessage;
using OMS.ViewModels.Project;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Lots;
using OMS.ViewModels.SaleOrder.PointOfSale;
using OMS.ViewModels.SaleOrder.PointOfSale.LoadOpenOrders;
using OMS.ViewModels.Schedule.Production;
using OMS.ViewModels.Schedule.Production.ProductionSchedule.Dialogs;
using OMS.ViewModels.Settings;
using OMS.ViewModels.Settings.FormBuilder;
using OMS.ViewModels.Settings.InventoryCountAutomation;
using OMS.ViewModels.Support;
using OMS.ViewModels.TransferOrder.Edit.Dialogs;
using OMS.ViewModels.WorkOrder.AssemblyJob;
using OMS.ViewModels.WorkOrder.ProductionLine;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;
using OMS.ViewModels.Call;
using OMS.ViewModels.Reports.Designer;
using OMS.ViewModels.SaleOrder.ExcelUpload;
using OMS.ViewModels.SaleOrder.SimpleWorkOrder.Tasks;
using OMS.ViewModels.WorkOrder.Simple;
using OMS.ViewModels.WorkOrder.Simple.Dialogs;
using OMS.ViewModels.SaleOrder.SimpleWorkOrder;

namespace OMS.Locators
{
    /// <summary>
    /// DependencyLocator object for XAML binding to ViewModels.
    /// </summary>
    public partial class DependencyLocator : DependencyLocatorBase
    {
        /// <summary>
        /// These expression-bodied properties store nothing, so two reads of the same property make
        /// two Initialize calls. Whether those calls yield one instance or two is decided by
        /// Initialize, not here.
        /// </summary>
        public static CycleCountPreviewRowsDialogViewModel CycleCountPreviewRowsDialog => Initialize<CycleCountPreviewRowsDialogViewModel>();

        public static ScheduledRuleSheetsPreviewDialogViewModel ScheduledRuleSheetsPreviewDialog => Initialize<ScheduledRuleSheetsPreviewDialogViewModel>();

        public static FormBuilderSettingsViewModel FormBuilderSettings => Initialize<FormBuilderSettingsViewModel>();

        /// <summary>
        /// Exposed as the interface, so a caller gets whatever implementation is registered for
        /// IFormBuilderSettingsManager, obtained through Resolve rather than Initialize.
        /// </summary>
        public static IFormBuilderSettingsManager FormBuilderSettingsManager => Resolve<IFormBuilderSettingsManager>();

        /// <summary>
        /// Declared as IPriceLevelsProvider while the getter resolves the concrete
        /// PriceLevelsBindableViewModel, so callers reach only the provider interface members
        /// through this property.
        /// </summary>
        public static IPriceLevelsProvider PriceLevels
        {
            get
            {
                // The first read resolves the view model and stores it in _priceLevels. While the
                // field stays non-null, later reads return that stored object without calling
                // Resolve again.
                if (_priceLevels is null)
                {
                    _priceLevels = Resolve<PriceLevelsBindableViewModel>();
                }

                return _priceLevels;
            }
        }

        /// <summary>
        /// Fully qualified even though OMS.ViewModels.SaleOrder.ExcelUpload is imported above; the
        /// qualified and short names refer to the same type.
        /// </summary>
        public static OMS.ViewModels.SaleOrder.ExcelUpload.BulkSaveSaleOrdersUploadViewModel BulkSaveSaleOrdersUploadDialog =>
            Initialize<OMS.ViewModels.SaleOrder.ExcelUpload.BulkSaveSaleOrdersUploadViewModel>();

        public static SupportChatViewModel SupportChat => Initialize<SupportChatViewModel>();

        public static OMS.ViewModels.Call.CallPanelWidgetViewModel CallPanelWidget => Initialize<OMS.ViewModels.Call.CallPanelWidgetViewModel>();

        public static BulkDeletePurchaseOrderRequestsViewModel BulkDeletePurchaseOrderRequestsDialog => Initialize<BulkDeletePurchaseOrderRequestsViewModel>();

        public static ImportMessageViewModel ImportMessage => Initialize<ImportMessageViewModel>();

        public static PointOfSaleLoadOpenOrdersListViewModel PointOfSaleLoadOpenOrdersList => Initialize<PointOfSaleLoadOpenOrdersListViewModel>();

        public static PayoutDetailsPanelViewModel PayoutDetailsPanel => Initialize<PayoutDetailsPanelViewModel>();

        public static TwoFactorAuthDialogViewModel TwoFactorAuthDialog => Initialize<TwoFactorAuthDialogViewModel>();

        public static AssemblyJobListViewModel AssemblyJobList => Initialize<AssemblyJobListViewModel>();

        public static AssemblyJobEditViewModel AssemblyJobEdit => Initialize<AssemblyJobEditViewModel>();

        public static SimpleWorkOrderEditViewModel SimpleWorkOrderEdit => Initialize<SimpleWorkOrderEditViewModel>();

        public static SimpleWorkOrderTaskDialogViewModel SimpleWorkOrderTaskDialog => Initialize<SimpleWorkOrderTaskDialogViewModel>();

        public static SimpleWorkOrderTaskListViewModel SimpleWorkOrderTaskList => Initialize<SimpleWorkOrderTaskListViewModel>();

        public static SimpleWorkOrderListViewModel SimpleWorkOrderList => Initialize<SimpleWorkOrderListViewModel>();

        public static SimpleWorkOrderJobEditViewModel SimpleWorkOrderJobEdit => Initialize<SimpleWorkOrderJobEditViewModel>();

        public static InventoryLocationHasDefaultMessageViewModel InventoryLocationHasDefaultMessage => Initialize<InventoryLocationHasDefaultMessageViewModel>();

        public static ProjectListViewModel ProjectList => Initialize<ProjectListViewModel>();

        public static ColorSelectorViewModel ColorSelector => Initialize<ColorSelectorViewModel>();

        public static SearchSerialNumbersViewModel SearchSerialNumbers => Initialize<SearchSerialNumbersViewModel>();

        /// <summary>
        /// The partial name ViewModels.SaleOrder.Edit.Cost resolves through the enclosing OMS
        /// namespace to OMS.ViewModels.SaleOrder.Edit.Cost, which none of the using directives
        /// imports.
        /// </summary>
        public static ViewModels.SaleOrder.Edit.Cost.SaleOrderProfitAndLossApplyCustomerPriceViewModel ProfitAndLossCustomerPrice =>
            Initialize<ViewModels.SaleOrder.Edit.Cost.SaleOrderProfitAndLossApplyCustomerPriceViewModel>();

        public static BulkCreateSerialNumbersViewModel BulkCreateSerialNumbers => Initialize<BulkCreateSerialNumbersViewModel>();

        public static PhoneNumbersDialogViewModel PhoneNumbersDialog => Initialize<PhoneNumbersDialogViewModel>();

        public static BulkScanSerialNumbersViewModel BulkScanSerialNumbers => Initialize<BulkScanSerialNumbersViewModel>();

        public static UnlinkSerialNumberViewModel UnlinkSerialNumber => Initialize<UnlinkSerialNumberViewModel>();

        public static LotsHistoryViewModel LotsHistory => Initialize<LotsHistoryViewModel>();

        public static CanAllocateFromSameLotErrorViewModel CanAllocateFromSameLotError => Initialize<CanAllocateFromSameLotErrorViewModel>();

        public static MergeCustomersDialogViewModel MergeCustomers => Initialize<MergeCustomersDialogViewModel>();

        public static AccountLockWarningViewModel AccountLockWarning => Initialize<AccountLockWarningViewModel>();

        public static AccountLockRemoveViewModel AccountLockRemove => Initialize<AccountLockRemoveViewModel>();

        public static CustomerIgnorePastDueViewModel CustomerIgnorePastDue => Initialize<CustomerIgnorePastDueViewModel>();

        public static SaleOrderProcessingRestrictionsViewModel SaleOrderProcessingRestrictions => Initialize<SaleOrderProcessingRestrictionsViewModel>();

        public static ContractLockApplyViewModel ContractLockApply => Initialize<ContractLockApplyViewModel>();

        public static ContractLockRemoveViewModel ContractLockRemove => Initialize<ContractLockRemoveViewModel>();

        public static ContractLockPermissionsViewModel ContractLockPermissions => Initialize<ContractLockPermissionsViewModel>();

        public static ShippingLockOverrideViewModel ShippingLockOverride => Initialize<ShippingLockOverrideViewModel>();

        public static FollowUpRequestEditViewModel FollowUpRequestEdit => Initialize<FollowUpRequestEditViewModel>();

        /// <summary>
        /// Fully qualified because OMS.ViewModels.DocumentTags is not among the using directives of
        /// this file.
        /// </summary>
        public static OMS.ViewModels.DocumentTags.ItemAttentionNeededDialogViewModel ItemAttentionNeededDialog => Initialize<OMS.ViewModels.DocumentTags.ItemAttentionNeededDialogViewModel>();

        public static AdminOverrideViewModel AdminOverride => Initialize<AdminOverrideViewModel>();

        public static ReportBuilderViewModel ReportBuilder => Initialize<ReportBuilderViewModel>();

        public static ResolveRestrictedItemViewModel ResolveRestrictedItem => Initialize<ResolveRestrictedItemViewModel>();

        public static TransferOrderPalletReassignmentDialogViewModel TransferOrderPalletReassignmentDialog =>
            Initialize<TransferOrderPalletReassignmentDialogViewModel>();

        /// <summary>
        /// Uses the same store-on-first-read pattern as PriceLevels, with one extra step: the
        /// stored view model's Initialize task is started at the moment the field is filled.
        /// </summary>
        public static CurrentUserViewModel CurrentUserViewModel
        {
            get
            {
                if (_currentUserViewModel is null)
                {
                    // Resolved straight from DependencyContainer, bypassing the base class's
                    // Initialize and Resolve helpers that the other properties use.
                    _currentUserViewModel = DependencyContainer.Resolve<CurrentUserViewModel>();
                    // Forget from Microsoft.VisualStudio.Threading lets the returned task run
                    // without being awaited, so the getter can return the view model before its
                    // Initialize has completed. Because this call sits inside the null check,
                    // Initialize is started only on the read that fills the field.
                    _currentUserViewModel.Initialize().Forget();
                }

                return _currentUserViewModel;
            }
        }

        /// <summary>
        /// Unlike the expression-bodied properties, Modules calls Initialize only while
        /// _modulesViewModel is null and afterwards returns the stored instance.
        /// </summary>
        public static ModulesViewModel Modules
        {
            get
            {
                if (_modulesViewModel is null)
                {
                    _modulesViewModel = Initialize<ModulesViewModel>();
                }

                return _modulesViewModel;
            }
        }

        /// <summary>
        /// Same pattern as Modules: the first read stores Initialize's result in _settings, and
        /// later reads return it.
        /// </summary>
        public static SettingsBindableViewModel Settings
        {
            get
            {
                if (_settings is null)
                {
                    _settings = Initialize<SettingsBindableViewModel>();
                }

                return _settings;
            }
        }
    }
}
