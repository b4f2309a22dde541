/*
 * Exposes the view model's user actions as command properties, each built by passing GetCommand or
 * GetAsyncCommand an expression that points back at the property itself, plus the action to run.
 * Most actions forward directly to a Show method on _explorer. A few first write an entry into the
 * shared ViewParams dictionary, so that the value is in place before the explorer call runs. Three
 * report commands share one helper and differ only by a mode value, and the rest open dialog
 * containers or run other methods of this class, such as logout.
 */
using System.Windows;
using MireDex.Client.Commands;
using OMS.Models.Shared.Enums.Customer;
using OMS.Resources;
using OMS.UserControls.Call;
using OMS.UserControls.Support;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Reports.DailyTransactionReport;

#nullable enable
namespace OMS.ViewModels
{
	public partial class MainViewModel : BaseViewModel
	{
	/// <summary>
	/// Each getter calls GetCommand with its own property expression and a lambda. The lambda reads
	/// _explorer when the command executes, not when the property is read.
	/// </summary>
	public DelegateCommand ShowReceivingByVendorSummaryReportCommand => GetCommand(() => ShowReceivingByVendorSummaryReportCommand, () => _explorer.ShowReceivingByVendorSummaryReport());
		public DelegateCommand ShowReceivingByVendorDetailReportCommand => GetCommand(() => ShowReceivingByVendorDetailReportCommand, () => _explorer.ShowReceivingByVendorDetailReport());
		public DelegateCommand ShowReceivingByItemSummaryReportCommand => GetCommand(() => ShowReceivingByItemSummaryReportCommand, () => _explorer.ShowReceivingByItemSummaryReport());
		public DelegateCommand ShowReceivingByItemDetailReportCommand => GetCommand(() => ShowReceivingByItemDetailReportCommand, () => _explorer.ShowReceivingByItemDetailReport());
		public DelegateCommand ShowSltSummaryCommand => GetCommand(() => ShowSltSummaryCommand, () => _explorer.ShowSltSummary());
		public DelegateCommand ShowSltDetailCommand => GetCommand(() => ShowSltDetailCommand, () => _explorer.ShowSltDetail());
		public DelegateCommand ShowQbVendorTransactionReportCommand => GetCommand(() => ShowQbVendorTransactionReportCommand, () => _explorer.ShowQbVendorTransactionReport());
		public DelegateCommand ShowQbCustomerTransactionReportCommand => GetCommand(() => ShowQbCustomerTransactionReportCommand, () => _explorer.ShowQbCustomerTransactionReport());
		public DelegateCommand ShowJournalCostCheckReportCommand => GetCommand(() => ShowJournalCostCheckReportCommand, () => _explorer.ShowJournalCostCheckReport());
		public DelegateCommand ShowLandedCostJournalReportCommand => GetCommand(() => ShowLandedCostJournalReportCommand, () => _explorer.ShowLandedCostJournalReport());
		public DelegateCommand ShowQbAssetJournalSyncReportCommand => GetCommand(() => ShowQbAssetJournalSyncReportCommand, () => _explorer.ShowQbAssetJournalSyncReport());
		public DelegateCommand ShowQbCustomerReportCommand => GetCommand(() => ShowQbCustomerReportCommand, () => _explorer.ShowQbCustomerReport());
		public DelegateCommand ShowQbVendorReportCommand => GetCommand(() => ShowQbVendorReportCommand, () => _explorer.ShowQbVendorReport());
		public DelegateCommand ShowQbChartOfAccountReportCommand => GetCommand(() => ShowQbChartOfAccountReportCommand, () => _explorer.ShowQbChartOfAccountReport());
		public DelegateCommand ShowQbItemReportCommand => GetCommand(() => ShowQbItemReportCommand, () => _explorer.ShowQbItemReport());
		public DelegateCommand ShowOpenDraftPurchaseOrdersReportCommand => GetCommand(() => ShowOpenDraftPurchaseOrdersReportCommand, () => _explorer.ShowOpenDraftPurchaseOrdersReport());
		public DelegateCommand ShowPurchaseOrderRequestsReportCommand => GetCommand(() => ShowPurchaseOrderRequestsReportCommand, () => _explorer.ShowPurchaseOrderRequestsReport());
		public DelegateCommand ShowOpenDraftSaleOrdersReportCommand => GetCommand(() => ShowOpenDraftSaleOrdersReportCommand, () => _explorer.ShowOpenDraftSaleOrdersReport());
		public DelegateCommand ShowReportCheckerCommand => GetCommand(() => ShowReportCheckerCommand, () => _explorer.ShowReportChecker());
		/// <summary>
		/// The Default, POS and Ecommerce variants all go through ShowDailyTransactionReport, and
		/// the three commands differ only in the DailyTransactionReportMode they pass. Adding
		/// another variant here means passing another enum value, not calling another explorer
		/// method.
		/// </summary>
		public DelegateCommand ShowDailyTransactionReportCommand => GetCommand(() => ShowDailyTransactionReportCommand, () => ShowDailyTransactionReport(DailyTransactionReportMode.Default));
		public DelegateCommand ShowPOSDailyTransactionReportCommand => GetCommand(() => ShowPOSDailyTransactionReportCommand, () => ShowDailyTransactionReport(DailyTransactionReportMode.POS));
		public DelegateCommand ShowEcommerceDailyTransactionReportCommand => GetCommand(() => ShowEcommerceDailyTransactionReportCommand, () => ShowDailyTransactionReport(DailyTransactionReportMode.Ecommerce));
		public DelegateCommand ShowDailyStoreSummaryReportCommand => GetCommand(() => ShowDailyStoreSummaryReportCommand, () => _explorer.ShowDailyStoreSummaryReport());
		public DelegateCommand ShowSalesByStoreSummaryReportCommand => GetCommand(() => ShowSalesByStoreSummaryReportCommand, () => _explorer.ShowSalesByStoreSummaryReport());
		public DelegateCommand ShowInventoryDetailsReportCommand => GetCommand(() => ShowInventoryDetailsReportCommand, () => _explorer.ShowInventoryDetailsReport());
		public DelegateCommand ShowInventoryItemScanLogReportCommand => GetCommand(() => ShowInventoryItemScanLogReportCommand, () => _explorer.ShowInventoryItemScanLogReport());
		public DelegateCommand ShowExpirationDateReportCommand => GetCommand(() => ShowExpirationDateReportCommand, () => _explorer.ShowExpirationDateReport());
		public DelegateCommand ShowNegativeInventoryReportCommand => GetCommand(() => ShowNegativeInventoryReportCommand, () => _explorer.ShowNegativeInventoryReport());
		/// <summary>
		/// These property names drop the Report suffix that the explorer methods carry, so anything
		/// binding to them must use the property name as written here.
		/// </summary>
		public DelegateCommand ShowInventoryAgingSummaryCommand => GetCommand(() => ShowInventoryAgingSummaryCommand, () => _explorer.ShowInventoryAgingSummaryReport());
		public DelegateCommand ShowInventoryAgingDetailCommand => GetCommand(() => ShowInventoryAgingDetailCommand, () => _explorer.ShowInventoryAgingDetailReport());
		public DelegateCommand ShowInventoryCostManagementCommand => GetCommand(() => ShowInventoryCostManagementCommand, () => _explorer.ShowInventoryCostManagementReport());
		public DelegateCommand ShowPurchaseOrderItemsReportCommand => GetCommand(() => ShowPurchaseOrderItemsReportCommand, () => _explorer.ShowPurchaseOrderItemsReport());
		public DelegateCommand ShowInventoryValuationSummaryReportCommand => GetCommand(() => ShowInventoryValuationSummaryReportCommand, () => _explorer.ShowInventoryValuationSummaryReport());
		public DelegateCommand ShowInventoryValuationDetailReportCommand => GetCommand(() => ShowInventoryValuationDetailReportCommand, () => _explorer.ShowInventoryValuationDetailReport());
		public DelegateCommand ShowStoreValuationSummaryReportCommand => GetCommand(() => ShowStoreValuationSummaryReportCommand, () => _explorer.ShowStoreValuationSummaryReport());
		public DelegateCommand ShowBrandOverviewCommand => GetCommand(() => ShowBrandOverviewCommand, () => _explorer.ShowBrandOverview());
		/// <summary>
		/// The property says InventoryOverview, but the call goes to ShowCrmInventoryOverview. The
		/// command name and the explorer method name do not match one to one.
		/// </summary>
		public DelegateCommand ShowInventoryOverviewCommand => GetCommand(() => ShowInventoryOverviewCommand, () => _explorer.ShowCrmInventoryOverview());
		public DelegateCommand ShowSavedCatalogsCommand => GetCommand(() => ShowSavedCatalogsCommand, () =>
		{
			// ViewParams is state shared across commands on this view model. Writing null under Id
			// before the call means ShowSavedCatalogs sees null there rather than whatever Id an
			// earlier command stored. Swapping these two lines would let that stale value through.
			ViewParams["Id"] = null;
			_explorer.ShowSavedCatalogs();
		});
		public DelegateCommand ShowEcommerceShippingScheduleCommand => GetCommand(() => ShowEcommerceShippingScheduleCommand, () => _explorer.ShowEcommerceShippingSchedule());
		public DelegateCommand ShowUserManagementCommand => GetCommand(() => ShowUserManagementCommand, () => _explorer.ShowUsersList());
		public DelegateCommand ShowNewUserCommand => GetCommand(() => ShowNewUserCommand, () =>
		{
			// The Id entry is cleared immediately before ShowUserEdit, so the edit call runs with
			// null under that key. Any path that stores an Id first would reach the same explorer
			// method with that Id instead.
			ViewParams["Id"] = null;
			_explorer.ShowUserEdit();
		});

		public DelegateCommand ShowPrinterSettingsCommand => GetCommand(() => ShowPrinterSettingsCommand, () => _explorer.ShowPrinterSettings());
		public DelegateCommand SettingsManagementCommand => GetCommand(() => SettingsManagementCommand, () => _explorer.ShowCompanySettings());
		/// <summary>
		/// The title comes from Resources.Dictionary, so it follows the resource lookup. ShowDialog
		/// is set to false in the settings passed to ShowDialogContainer.
		/// </summary>
		public DelegateCommand SupportCommand => GetCommand(() => SupportCommand, () => _explorer.ShowDialogContainer<SupportChat>(new OpenDialogSettings { ShowDialog = false, Title = Resources.Dictionary.t_Chat }));
		/// <summary>
		/// Unlike the chat dialog above, this title is a literal string rather than a
		/// Resources.Dictionary entry, so it does not change with the resource lookup.
		/// </summary>
		public DelegateCommand CallPanelCommand => GetCommand(() => CallPanelCommand, () => _explorer.ShowDialogContainer<CallPanelWidget>(new OpenDialogSettings { ShowDialog = false, Title = "Call Panel" }));
		/// <summary>
		/// This passes CollectMemory, a method of this class, as a method group instead of wrapping
		/// it in a lambda.
		/// </summary>
		public DelegateCommand CollectGcCommand => GetCommand(() => CollectGcCommand, CollectMemory);
		/// <summary>
		/// Passing _explorer.ShowFormBuilderSettings as a method group binds the delegate to the
		/// _explorer instance held when this getter runs. The lambdas elsewhere read _explorer only
		/// at execution time.
		/// </summary>
		public DelegateCommand ShowFormBuilderSettingsCommand => GetCommand(() => ShowFormBuilderSettingsCommand, _explorer.ShowFormBuilderSettings);
		public DelegateCommand NotificationSettingsManagementCommand => GetCommand(() => NotificationSettingsManagementCommand, () => _explorer.ShowNotificationSettings());
		public DelegateCommand ShowRecurringOrderListCommand => GetCommand(() => ShowRecurringOrderListCommand, () => _explorer.ShowRecurringOrderList());
		public DelegateCommand EmailLogsCommand => GetCommand(() => EmailLogsCommand, () => _explorer.ShowEmailLogs());
		public DelegateCommand CommissionSettingsManagementCommand => GetCommand(() => CommissionSettingsManagementCommand, () => _explorer.ShowCommissionSettings());
		public DelegateCommand CommissionRulesMappingsManagementCommand => GetCommand(() => CommissionRulesMappingsManagementCommand, () => _explorer.ShowCommissionRulesMappings());
		public DelegateCommand CommissionReportCommand => GetCommand(() => CommissionReportCommand, () => _explorer.ShowCommissionReport());
		public DelegateCommand ShowOfflineCommand => GetCommand(() => ShowOfflineCommand, () => _explorer.ShowOffline());
		public DelegateCommand MerchantSettingsCommand => GetCommand(() => MerchantSettingsCommand, () => _explorer.ShowMerchantSettings());
		public DelegateCommand LtlSettingsCommand => GetCommand(() => LtlSettingsCommand, () => _explorer.ShowLtlSettings());
		public DelegateCommand KeyboardShortcutsCommand => GetCommand(() => KeyboardShortcutsCommand, () => _explorer.ShowKeyboardShortcuts());
		public DelegateCommand QbSyncerSettingsCommand => GetCommand(() => QbSyncerSettingsCommand, () => _explorer.ShowQbSyncerSettings());
		public DelegateCommand JournalBasedSyncSettingCommand => GetCommand(() => JournalBasedSyncSettingCommand, () => _explorer.ShowJournalBasedSyncSettings());
		/// <summary>
		/// This is an async command built by GetAsyncCommand around AdminReportExcel, unlike the
		/// synchronous DelegateCommand properties around it.
		/// </summary>
		public SimpleAsyncDelegateCommand LoadDeployCheckerExcelCommand => GetAsyncCommand(() => LoadDeployCheckerExcelCommand, AdminReportExcel);
		/// <summary>
		/// This is the same method-group form as ShowFormBuilderSettingsCommand, so the target
		/// instance is fixed at getter time.
		/// </summary>
		public DelegateCommand StoreMerchantSettingsCommand => GetCommand(() => StoreMerchantSettingsCommand, _explorer.ShowStoreMerchantSettings);
		public DelegateCommand DailyTransactionTypeSettingsCommand => GetCommand(() => DailyTransactionTypeSettingsCommand, () =>
		{
			// The same CustomerType value is both stored under InputModel in ViewParams and passed
			// as the argument, so the explorer call and anything reading ViewParams get the same
			// value.
			ViewParams["InputModel"] = CustomerType.Customer;
			_explorer.DailyTransactionTypeSettings(CustomerType.Customer);
		});
		/// <summary>
		/// This uses the same explorer method as the command above, with CustomerType.Ecp in both
		/// places.
		/// </summary>
		public DelegateCommand EcpDailyTransactionTypeSettingsCommand => GetCommand(() => EcpDailyTransactionTypeSettingsCommand, () =>
		{
			ViewParams["InputModel"] = CustomerType.Ecp;
			_explorer.DailyTransactionTypeSettings(CustomerType.Ecp);
		});
		/// <summary>
		/// Despite the OrderTotal name, this command goes through DailyTransactionTypeSettings like
		/// the two before it. It differs from them only in using CustomerType.OnSale.
		/// </summary>
		public DelegateCommand OrderTotalTypeSettingsCommand => GetCommand(() => OrderTotalTypeSettingsCommand, () =>
		{
			ViewParams["InputModel"] = CustomerType.OnSale;
			_explorer.DailyTransactionTypeSettings(CustomerType.OnSale);
		});
		/// <summary>
		/// The command parameter is a nullable Window passed to Logout, so a binding may supply a
		/// window or nothing.
		/// </summary>
		public AsyncDelegateCommand<Window?> LogoutCommand => GetAsyncCommand(() => LogoutCommand, Logout);
	}
}
#nullable restore
