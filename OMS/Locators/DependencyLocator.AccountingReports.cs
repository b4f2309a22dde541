/*
 * Exposes a long run of report, settings, journal, deposit, dialog, inventory-count and work-order
 * view models as static, read-only properties of DependencyLocator. Each property hands back
 * whatever the inherited generic Initialize<T>() yields for its view-model type. The class holds
 * no fields or state: every property is an expression-bodied getter, so each read calls Initialize
 * again, and whether an instance is built or reused is decided entirely by DependencyLocatorBase.
 * Because no property depends on another, they can be read in any order, and added, moved or
 * regrouped without any run-time effect. Callers reach a view model through the property name,
 * which sometimes differs from its type name.
 */
using OMS.Managers.DevicePayment.Dialog;
using OMS.Schedule.Common.ViewModels.ScheduleDetailsPanel.ReserveInventory.Dialogs;
using OMS.ViewModels;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.Dashboard;
using OMS.ViewModels.Dashboard.Quickbooks;
using OMS.ViewModels.Deposit;
using OMS.ViewModels.Dictionary.TermsAndConditionsSettings;
using OMS.ViewModels.Invoice;
using OMS.ViewModels.Invoice.BulkPayments.Dialogs;
using OMS.ViewModels.Invoice.Edit;
using OMS.ViewModels.InventoryCount.Attention;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.InventoryCountRequest;
using OMS.ViewModels.Item.InventoryCountRequest.Dialogs;
using OMS.ViewModels.JournalEntry;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.PurchaseOrder.Edit.Dialogs;
using OMS.ViewModels.Reports.BillsByVendorDetailReport;
using OMS.ViewModels.Reports.BillsByVendorSummaryReport;
using OMS.ViewModels.Reports.CashRegister.EndOfDayCashRegisterDetailReport;
using OMS.ViewModels.Reports.CashRegister.EndOfDayCashReport;
using OMS.ViewModels.Reports.DailySoldByVendorReport;
using OMS.ViewModels.Reports.DailyStoreSummaryReport;
using OMS.ViewModels.Reports.DailyTransactionReport;
using OMS.ViewModels.Reports.DailyTransactionReport.Settings;
using OMS.ViewModels.Reports.ExpirationDateReport;
using OMS.ViewModels.Reports.InventoryAgingDetailReport;
using OMS.ViewModels.Reports.InventoryAgingSummary;
using OMS.ViewModels.Reports.InventoryCostManagementReport;
using OMS.ViewModels.Reports.InventoryDetailsReport;
using OMS.ViewModels.Reports.InventoryItemScanLogReport;
using OMS.ViewModels.Reports.InventoryValuationDetailReport;
using OMS.ViewModels.Reports.InventoryValuationSummaryReport;
using OMS.ViewModels.Reports.ItemReceiptsDetailReport;
using OMS.ViewModels.Reports.ItemReceiptsSummaryReport;
using OMS.ViewModels.Reports.MerchantLogReport;
using OMS.ViewModels.Reports.MerchantOnlineTransactionReport;
using OMS.ViewModels.Reports.NegativeInventoryReport;
using OMS.ViewModels.Reports.OpenDraftPurchaseOrdersReport;
using OMS.ViewModels.Reports.OpenDraftSaleOrdersReport;
using OMS.ViewModels.Reports.PaymentsByVendorDetailReport;
using OMS.ViewModels.Reports.PaymentsByVendorSummaryReport;
using OMS.ViewModels.Reports.PaymentsDailyVendorSummaryReport;
using OMS.ViewModels.Reports.PaymentsSummaryReport;
using OMS.ViewModels.Reports.PurchaseOrderItemsReport;
using OMS.ViewModels.Reports.PurchaseOrderRequestsReport;
using OMS.ViewModels.Reports.QbReports.JournalCostCheck;
using OMS.ViewModels.Reports.QbReports.LandedCostJournal;
using OMS.ViewModels.Reports.QbReports.QbAssetJournalSync;
using OMS.ViewModels.Reports.QbReports.QbChartOfAccountReport;
using OMS.ViewModels.Reports.QbReports.QbCustomerReport;
using OMS.ViewModels.Reports.QbReports.QbItemReport;
using OMS.ViewModels.Reports.QbReports.QbVendorReport;
using OMS.ViewModels.Reports.ReceivingByItemDetailReport;
using OMS.ViewModels.Reports.ReceivingByItemSummaryReport;
using OMS.ViewModels.Reports.ReceivingByVendorDetailReport;
using OMS.ViewModels.Reports.ReceivingByVendorSummaryReport;
using OMS.ViewModels.Reports.SaleOrderAndInvoicePaymentDifferenceReport;
using OMS.ViewModels.Reports.SalesByDepartmentSummaryReport;
using OMS.ViewModels.Reports.SalesByStoreSummaryReport;
using OMS.ViewModels.Reports.ShowOrderDeleteLogsReport;
using OMS.ViewModels.Reports.SltDetailReport;
using OMS.ViewModels.Reports.SltSummaryReport;
using OMS.ViewModels.Reports.SoldByVendorReport;
using OMS.ViewModels.Reports.StoreValuationSummaryReport;
using OMS.ViewModels.Reports.TaxReport;
using OMS.ViewModels.Settings.EmailLogs;
using OMS.ViewModels.Settings.InventoryCountAutomation;
using OMS.ViewModels.Settings.NotificationSettings;
using OMS.ViewModels.ShipOrders.Dialogs;
using OMS.ViewModels.SaleOrder.PointOfSale;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.CreateVendorCreditDialog;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SuggestPurchaseOrder;
using OMS.ViewModels.WorkOrder;
using OMS.ViewModels.WorkOrder.ProductionLine;
using OMS.ViewModels.WorkOrder.ProductionLine.AllocationManagement;
using OMS.ViewModels.WorkOrder.ProductionLine.Dialogs;
using OMS.ViewModels.WorkOrder.Scanning;

namespace OMS.Locators
{
	public partial class DependencyLocator : DependencyLocatorBase
	{
		/// <summary>
		/// Every property below follows this shape: the view-model type appears once as the return
		/// type and once as the type argument of Initialize. To add a view model, copy this line,
		/// import its namespace above, and keep the two types the same so callers receive exactly
		/// the type the property declares.
		/// </summary>
		public static SaleOrderAndInvoicePaymentDifferenceReportViewModel SaleOrderAndInvoicePaymentDifferenceReport => Initialize<SaleOrderAndInvoicePaymentDifferenceReportViewModel>();

		public static SalesByDepartmentSummaryReportViewModel SalesByDepartmentSummaryReport => Initialize<SalesByDepartmentSummaryReportViewModel>();

		/// <summary>
		/// Declaration order carries no meaning here. Settings and log screens such as this one sit
		/// among the reports, and since the getters keep no state, reordering them changes nothing
		/// when the program runs.
		/// </summary>
		public static NotificationSettingsViewModel NotificationSettings => Initialize<NotificationSettingsViewModel>();

		public static EmailLogsViewModel EmailLogs => Initialize<EmailLogsViewModel>();

		public static TaxReportViewModel TaxReport => Initialize<TaxReportViewModel>();

		/// <summary>
		/// The sold-by-vendor report and its daily variant are separate types with separate
		/// Initialize calls, so reading one property never touches or prepares the other.
		/// </summary>
		public static SoldByVendorReportViewModel SoldByVendorReport => Initialize<SoldByVendorReportViewModel>();

		public static DailySoldByVendorReportViewModel DailySoldByVendorReport => Initialize<DailySoldByVendorReportViewModel>();

		/// <summary>
		/// Vendor bill and payment reports come in summary and detail pairs. Each half is its own
		/// type fetched by its own Initialize call, so any link between a summary and its detail
		/// has to live in those view models, not in this locator.
		/// </summary>
		public static BillsByVendorSummaryReportViewModel BillsByVendorSummaryReport => Initialize<BillsByVendorSummaryReportViewModel>();

		public static BillsByVendorDetailReportViewModel BillsByVendorDetailReport => Initialize<BillsByVendorDetailReportViewModel>();

		public static PaymentsByVendorSummaryReportViewModel PaymentsByVendorSummaryReport => Initialize<PaymentsByVendorSummaryReportViewModel>();

		public static PaymentsByVendorDetailReportViewModel PaymentsByVendorDetailReport => Initialize<PaymentsByVendorDetailReportViewModel>();

		public static PaymentsDailyVendorSummaryReportViewModel PaymentsDailyVendorSummaryReport => Initialize<PaymentsDailyVendorSummaryReportViewModel>();

		/// <summary>
		/// The item-receipt and receiving reports repeat the summary/detail pairing, split by
		/// vendor and by item. That gives four separate receiving properties plus the two
		/// item-receipt ones, each independent of the rest.
		/// </summary>
		public static ItemReceiptsSummaryReportViewModel ItemReceiptsSummaryReport => Initialize<ItemReceiptsSummaryReportViewModel>();

		public static ItemReceiptsDetailReportViewModel ItemReceiptsDetailReport => Initialize<ItemReceiptsDetailReportViewModel>();

		public static ReceivingByVendorSummaryReportViewModel ReceivingByVendorSummaryReport => Initialize<ReceivingByVendorSummaryReportViewModel>();

		public static ReceivingByVendorDetailReportViewModel ReceivingByVendorDetailReport => Initialize<ReceivingByVendorDetailReportViewModel>();

		public static ReceivingByItemSummaryReportViewModel ReceivingByItemSummaryReport => Initialize<ReceivingByItemSummaryReportViewModel>();

		public static ReceivingByItemDetailReportViewModel ReceivingByItemDetailReport => Initialize<ReceivingByItemDetailReportViewModel>();

		/// <summary>
		/// The Slt summary and detail reports follow the same paired pattern; their names are kept
		/// exactly as they stand.
		/// </summary>
		public static SltSummaryReportViewModel SltSummaryReport => Initialize<SltSummaryReportViewModel>();

		public static SltDetailReportViewModel SltDetailReport => Initialize<SltDetailReportViewModel>();

		/// <summary>
		/// Several of the Qb and journal report properties drop the List suffix of their types, for
		/// example QbVendorTransactionReport returning QbVendorTransactionReportListViewModel.
		/// QbChartOfAccountReport and QbItemReport have no List in their types at all. Search for
		/// callers by the property name, not the type name.
		/// </summary>
		public static QbVendorTransactionReportListViewModel QbVendorTransactionReport => Initialize<QbVendorTransactionReportListViewModel>();

		public static QbCustomerTransactionReportListViewModel QbCustomerTransactionReport => Initialize<QbCustomerTransactionReportListViewModel>();

		public static JournalCostCheckReportListViewModel JournalCostCheckReport => Initialize<JournalCostCheckReportListViewModel>();

		public static LandedCostJournalReportListViewModel LandedCostJournalReport => Initialize<LandedCostJournalReportListViewModel>();

		public static QbAssetJournalSyncReportListViewModel QbAssetJournalSyncReport => Initialize<QbAssetJournalSyncReportListViewModel>();

		public static QbChartOfAccountReportViewModel QbChartOfAccountReport => Initialize<QbChartOfAccountReportViewModel>();

		public static QbItemReportViewModel QbItemReport => Initialize<QbItemReportViewModel>();

		public static QbCustomerReportListViewModel QbCustomerReport => Initialize<QbCustomerReportListViewModel>();

		public static QbVendorReportListViewModel QbVendorReport => Initialize<QbVendorReportListViewModel>();

		/// <summary>
		/// The open-draft reports come from namespaces with plural names, while this property's
		/// name is singular. Callers use the property name shown here.
		/// </summary>
		public static OpenDraftPurchaseOrderReportViewModel OpenDraftPurchaseOrderReport => Initialize<OpenDraftPurchaseOrderReportViewModel>();

		public static PurchaseOrderRequestsReportViewModel PurchaseOrderRequestsReport => Initialize<PurchaseOrderRequestsReportViewModel>();

		public static OpenDraftSaleOrdersReportViewModel OpenDraftSaleOrdersReport => Initialize<OpenDraftSaleOrdersReportViewModel>();

		public static ShowOrderDeleteLogsReportViewModel ShowOrderDeleteLogsReport => Initialize<ShowOrderDeleteLogsReportViewModel>();

		public static NegativeInventoryReportViewModel NegativeInventoryReport => Initialize<NegativeInventoryReportViewModel>();

		public static InventoryDetailsReportViewModel InventoryDetailsReport => Initialize<InventoryDetailsReportViewModel>();

		/// <summary>
		/// The property name ItemScanLogReport is shorter than its type
		/// InventoryItemScanLogReportViewModel, so a search for the type name will not find the
		/// places that use this property.
		/// </summary>
		public static InventoryItemScanLogReportViewModel ItemScanLogReport => Initialize<InventoryItemScanLogReportViewModel>();

		public static ExpirationDateReportViewModel ExpirationDateReport => Initialize<ExpirationDateReportViewModel>();

		public static MerchantLogReportViewModel MerchantLogReport => Initialize<MerchantLogReportViewModel>();

		public static MerchantOnlineTransactionReportViewModel MerchantOnlineTransactionReport => Initialize<MerchantOnlineTransactionReportViewModel>();

		public static PaymentsSummaryReportViewModel PaymentsSummaryReport => Initialize<PaymentsSummaryReportViewModel>();

		public static PurchaseOrderItemsReportViewModel PurchaseOrderItemsReport => Initialize<PurchaseOrderItemsReportViewModel>();

		/// <summary>
		/// This dialog sits among the reports only by placement; nothing here groups it with them.
		/// </summary>
		public static SelectSubstituteItemDialogViewModel SelectSubstituteItemDialog => Initialize<SelectSubstituteItemDialogViewModel>();

		public static DailyTransactionReportViewModel DailyTransactionReport => Initialize<DailyTransactionReportViewModel>();

		public static DailyStoreSummaryReportViewModel DailyStoreSummaryReport => Initialize<DailyStoreSummaryReportViewModel>();

		public static SalesByStoreSummaryReportViewModel SalesByStoreSummaryReport => Initialize<SalesByStoreSummaryReportViewModel>();

		public static InventoryValuationSummaryReportViewModel InventoryValuationSummaryReport => Initialize<InventoryValuationSummaryReportViewModel>();

		public static StoreValuationSummaryReportViewModel StoreValuationSummaryReport => Initialize<StoreValuationSummaryReportViewModel>();

		public static InventoryValuationDetailReportViewModel InventoryValuationDetailReport => Initialize<InventoryValuationDetailReportViewModel>();

		public static InventoryAgingSummaryReportViewModel InventoryAgingSummaryReport => Initialize<InventoryAgingSummaryReportViewModel>();

		public static InventoryAgingDetailReportViewModel InventoryAgingDetailReport => Initialize<InventoryAgingDetailReportViewModel>();

		public static InventoryCostManagementReportViewModel InventoryCostManagementReport => Initialize<InventoryCostManagementReportViewModel>();

		/// <summary>
		/// The two transaction-type settings view models come from the imported
		/// DailyTransactionReport.Settings namespace. Ecp is kept as written, and each of the two
		/// has its own property and Initialize call.
		/// </summary>
		public static DailyTransactionTypeSettingsViewModel DailyTransactionTypeSettings => Initialize<DailyTransactionTypeSettingsViewModel>();

		public static DailyEcpTransactionTypeSettingsViewModel DailyEcpTransactionTypeSettings => Initialize<DailyEcpTransactionTypeSettingsViewModel>();

		/// <summary>
		/// The journal list, its create-or-update screen and the two journal dialogs that follow
		/// are four separate properties. This locator passes no data between them, so any shared
		/// journal state must come from the view models themselves or from Initialize.
		/// </summary>
		public static JournalEntryViewModel JournalEntry => Initialize<JournalEntryViewModel>();

		public static CreateOrUpdateJournalEntryViewModel CreateOrUpdateJournalEntry => Initialize<CreateOrUpdateJournalEntryViewModel>();

		public static InvoiceJournalEntryDialogViewModel InvoiceJournalEntryDialog => Initialize<InvoiceJournalEntryDialogViewModel>();

		public static InventoryAdjustmentJournalDialogViewModel InventoryAdjustmentJournalDialog => Initialize<InventoryAdjustmentJournalDialogViewModel>();

		/// <summary>
		/// This property has the same name as its type. C# allows that, and inside this class the
		/// simple name DepositViewModel resolves to the property in expressions and to the type
		/// where a type is expected.
		/// </summary>
		public static DepositViewModel DepositViewModel => Initialize<DepositViewModel>();

		public static EndOfDayCashRegisterReportViewModel EndOfDayCashRegisterReport => Initialize<EndOfDayCashRegisterReportViewModel>();

		public static EndOfDayCashRegisterDetailReportViewModel EndOfDayCashRegisterDetailReport => Initialize<EndOfDayCashRegisterDetailReportViewModel>();

		/// <summary>
		/// The suggest-stock, terms-and-conditions and point-of-sale dialog view models here are
		/// unrelated to the reports above; they share only the same Initialize pattern.
		/// </summary>
		public static SuggestStockViewModel SuggestStock => Initialize<SuggestStockViewModel>();

		public static TermsAndConditionsSettingListViewModel TermsAndConditionsSettingList => Initialize<TermsAndConditionsSettingListViewModel>();

		public static TermsAndConditionsSettingsEditViewModel TermsAndConditionsSettingEdit => Initialize<TermsAndConditionsSettingsEditViewModel>();

		public static PointOfSaleDiscountCampaignDialogViewModel PointOfSaleDiscountCampaignDialog => Initialize<PointOfSaleDiscountCampaignDialogViewModel>();

		public static DevicePaymentDialogViewModel DevicePaymentDialog => Initialize<DevicePaymentDialogViewModel>();

		/// <summary>
		/// The deposit list is declared well apart from DepositViewModel, but because order is
		/// irrelevant the two still behave as a plain pair of independent getters.
		/// </summary>
		public static DepositListViewModel DepositList => Initialize<DepositListViewModel>();

		public static PointOfSaleCreateVendorCreditDialogViewModel PointOfSaleCreateVendorCreditDialog => Initialize<PointOfSaleCreateVendorCreditDialogViewModel>();

		public static PurchaseOrderExpenseAmountViewModel PurchaseOrderExpenseAmount => Initialize<PurchaseOrderExpenseAmountViewModel>();

		/// <summary>
		/// The cost-info namespaces are not among the usings, so the three cost-info properties
		/// spell their types out in full. To shorten them, add the using and check that no other
		/// imported namespace exposes a type of the same simple name.
		/// </summary>
		public static OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderCostInfo.Summary.PurchaseOrderCostInfoSummaryViewModel PurchaseOrderCostInfoSummary => Initialize<OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderCostInfo.Summary.PurchaseOrderCostInfoSummaryViewModel>();

		public static OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderCostInfo.Details.PurchaseOrderCostInfoDetailViewModel PurchaseOrderCostInfoDetail => Initialize<OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderCostInfo.Details.PurchaseOrderCostInfoDetailViewModel>();

		public static OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderCostInfo.PurchaseOrderCostInfoViewModel PurchaseOrderCostInfo => Initialize<OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderCostInfo.PurchaseOrderCostInfoViewModel>();

		public static InvoiceBulkPaymentUploadPaymentsDialogViewModel InvoiceBulkPaymentUploadPaymentsDialog => Initialize<InvoiceBulkPaymentUploadPaymentsDialogViewModel>();

		/// <summary>
		/// The three label-printing dialogs are distinct types and each one is resolved separately.
		/// </summary>
		public static PrintLabelsCountDialogViewModel PrintLabelsCountDialog => Initialize<PrintLabelsCountDialogViewModel>();

		public static CaseLabelPrintTypeSelectionDialogViewModel CaseLabelPrintTypeSelectionDialog => Initialize<CaseLabelPrintTypeSelectionDialogViewModel>();

		public static PrintLabelsCountWithQtyDialogViewModel PrintLabelsCountWithQtyDialog => Initialize<PrintLabelsCountWithQtyDialogViewModel>();

		public static GenerateInvoiceViewModel GenerateInvoice => Initialize<GenerateInvoiceViewModel>();

		/// <summary>
		/// The property WorkOrder returns WorkOrderEditViewModel and shares its name with the
		/// imported OMS.ViewModels.WorkOrder namespace. Inside this class, member lookup finds the
		/// property first, so code here that needs that namespace must qualify it.
		/// </summary>
		public static WorkOrderEditViewModel WorkOrder => Initialize<WorkOrderEditViewModel>();

		public static ScanBomViewModel ScanBom => Initialize<ScanBomViewModel>();

		/// <summary>
		/// WorkOrderLogs resolves WorkOrderScanLogsViewModel; the property name omits Scan, so look
		/// up callers by WorkOrderLogs.
		/// </summary>
		public static WorkOrderScanLogsViewModel WorkOrderLogs => Initialize<WorkOrderScanLogsViewModel>();

		public static WorkOrderAllocationManagementViewModel WorkOrderAllocationManagement => Initialize<WorkOrderAllocationManagementViewModel>();

		public static QuickAssemblyResultDialogViewModel QuickAssemblyResultDialog => Initialize<QuickAssemblyResultDialogViewModel>();

		public static NoAccessDialogViewModel NoAccessDialog => Initialize<NoAccessDialogViewModel>();

		/// <summary>
		/// The inventory-count request and attention view models come from different imported
		/// namespaces, Item.InventoryCountRequest and InventoryCount.Attention, yet sit side by
		/// side here.
		/// </summary>
		public static InventoryCountRequestViewModel InventoryCountRequest => Initialize<InventoryCountRequestViewModel>();

		public static InventoryCountAttentionViewModel InventoryCountAttention => Initialize<InventoryCountAttentionViewModel>();

		/// <summary>
		/// The full name ties this type to OMS.ViewModels.InventoryCount.Automation, which is not
		/// imported. It keeps the type distinct from anything reachable through the imported
		/// Settings.InventoryCountAutomation namespace.
		/// </summary>
		public static OMS.ViewModels.InventoryCount.Automation.InventoryCountAutomationSettingsViewModel InventoryCountAutomationSettings => Initialize<OMS.ViewModels.InventoryCount.Automation.InventoryCountAutomationSettingsViewModel>();

		public static CreateInventoryAdjustmentDialogViewModel CreateInventoryAdjustmentDialog => Initialize<CreateInventoryAdjustmentDialogViewModel>();

		/// <summary>
		/// New view models can be appended here or anywhere in the class. A type from a namespace
		/// not yet imported needs either a using above or a fully qualified name, as with the
		/// cost-info and automation properties.
		/// </summary>
		public static InventoryCountSheetRuleDialogViewModel InventoryCountSheetRuleDialog => Initialize<InventoryCountSheetRuleDialogViewModel>();
	}
}
