/*
 * Exposes view models as static read-only properties of DependencyLocator, so a caller reaches one
 * through the type name and needs no locator instance. Every property has the same shape: an
 * expression-bodied getter calls Initialize with the property's own type as the type argument and
 * returns what that call yields. No property here keeps a field or reads another, so they can be
 * read in any order. The nullable context enabled on this line makes each declared return type
 * non-nullable for the compiler's flow analysis.
 */
#nullable enable
using OMS.View.ImageViewer;
using OMS.ViewModels;
using OMS.ViewModels.BoxLabel;
using OMS.ViewModels.Commission;
using OMS.ViewModels.Commission.Dialogs;
using OMS.ViewModels.Commission.Mappings;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Crm;
using OMS.ViewModels.Crm.Opportunities;
using OMS.ViewModels.Crm.PurchaseSchedule;
using OMS.ViewModels.CrmInventoryOverview;
using OMS.ViewModels.Customer.CustomerStatements;
using OMS.ViewModels.DamagedItem;
using OMS.ViewModels.Dialogs;
using OMS.ViewModels.Dictionary.CashRegister;
using OMS.ViewModels.Dictionary.CashRegister.List;
using OMS.ViewModels.Dictionary.DamageType;
using OMS.ViewModels.Dictionary.ExpenseTemplate;
using OMS.ViewModels.Dictionary.PackageUnit;
using OMS.ViewModels.FileStorage;
using OMS.ViewModels.InventoryCount;
using OMS.ViewModels.InventoryCount.Edit;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.Dimensions;
using OMS.ViewModels.Item.Pricing;
using OMS.ViewModels.ItemReceipt.Edit;
using OMS.ViewModels.ItemReceipt.UserDialog;
using OMS.ViewModels.Packing.CreateTaskDialog;
using OMS.ViewModels.PickOrder.Edit;
using OMS.ViewModels.PickOrder.List;
using OMS.ViewModels.Reports;
using OMS.ViewModels.Reports.APAgingSummaryReport;
using OMS.ViewModels.Reports.ARAgingSummaryReport;
using OMS.ViewModels.Reports.AvgDaysToPayReport;
using OMS.ViewModels.Reports.CustomerBalanceDetailReport;
using OMS.ViewModels.Reports.CustomerBalanceSummaryReport;
using OMS.ViewModels.Reports.CustomerTransactionByItemDetailReport;
using OMS.ViewModels.Reports.DailyPaymentSummaryReport;
using OMS.ViewModels.Reports.DailySalesSummaryReport;
using OMS.ViewModels.Reports.GiftCertificatesHistoryReport;
using OMS.ViewModels.Reports.ItemDetailPAndLReport;
using OMS.ViewModels.Reports.ItemSoldHistoryReport;
using OMS.ViewModels.Reports.PaymentsByCustomerDetailReport;
using OMS.ViewModels.Reports.PaymentsByCustomerSummaryReport;
using OMS.ViewModels.Reports.PaymentsByPaymentTypeReport;
using OMS.ViewModels.Reports.PaymentsByRepDetailReport;
using OMS.ViewModels.Reports.PaymentsByRepSummaryReport;
using OMS.ViewModels.Reports.ReportChecker;
using OMS.ViewModels.Reports.SalesByBrandSummaryReport;
using OMS.ViewModels.Reports.SalesByCategorySummaryReport;
using OMS.ViewModels.Reports.SalesByColorSummaryReport;
using OMS.ViewModels.Reports.SalesByCustomerDetailReport;
using OMS.ViewModels.Reports.SalesByCustomerSummaryReport;
using OMS.ViewModels.Reports.SalesByCustomerTypeReport;
using OMS.ViewModels.Reports.SalesByItemClassSummaryReport;
using OMS.ViewModels.Reports.SalesByItemDetailReport;
using OMS.ViewModels.Reports.SalesByItemSummaryReport;
using OMS.ViewModels.Reports.SalesBySizeSummaryReport;
using OMS.ViewModels.Reports.SalesByRepDetailReport;
using OMS.ViewModels.Reports.SalesByRepSummaryReport;
using OMS.ViewModels.Reports.SalesSummaryReport;
using OMS.ViewModels.Reports.SalesTransactionsReport;
using OMS.ViewModels.Reports.TransactionTotalByPaymentTypeReport;
using OMS.ViewModels.Reports.VendorBalanceDetailReport;
using OMS.ViewModels.Reports.VendorBalanceSummaryReport;
using OMS.ViewModels.Reports.VoucherHistoryReport;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Edit.Dialogs;
using OMS.ViewModels.SaleOrder.Edit.Dialogs.SaleOrderSplitDistributeItems;
using OMS.ViewModels.SaleOrder.ItemDetail;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.ViewModels.ShipOrders.CreateLtlPalletsDialog;
using OMS.ViewModels.ShipOrders.Dialogs;
using OMS.ViewModels.ShipOrders.Edit.Dialogs.ResolvePallets;
using OMS.ViewModels.ShipOrders.ScheduleList;
using OMS.ViewModels.SuggestPurchaseOrder;
using OMS.ViewModels.UserTask;
using OMS.ViewModels.UserTask.List;
using SimpleInjector;

namespace OMS.Locators;

public partial class DependencyLocator : DependencyLocatorBase
{
    /// <summary>
    /// The getter is an expression body, not a stored value, so Initialize runs on every read of
    /// the property, not once. Whether two reads return the same object or two fresh ones is
    /// decided inside Initialize, not here. A caller that keeps the returned reference and a caller
    /// that reads the property again may therefore hold different instances unless Initialize hands
    /// back the same one.
    /// </summary>
    public static BoxAllocationViewModel BoxAllocation => Initialize<BoxAllocationViewModel>();
    public static SuggestStockDateRequestViewModel SuggestStockDateRequest => Initialize<SuggestStockDateRequestViewModel>();
    public static ItemListCostHistoryViewModel ItemListCostHistory => Initialize<ItemListCostHistoryViewModel>();
    public static AssignTruckTypeViewModel AssignTruckType => Initialize<AssignTruckTypeViewModel>();
    /// <summary>
    /// The property name and the type name differ here: AssignShippingZone yields an
    /// AssignZoneViewModel. Only the type argument decides what Initialize produces, so renaming
    /// the property changes nothing about the instance returned, while every reference to it by
    /// name must change with it.
    /// </summary>
    public static AssignZoneViewModel AssignShippingZone => Initialize<AssignZoneViewModel>();
    public static AssignCarrierViewModel AssignCarrier => Initialize<AssignCarrierViewModel>();
    public static AssignPickerViewModel AssignPicker => Initialize<AssignPickerViewModel>();
    public static AttentionItemReceiptUserViewModel AttentionItemReceiptUser => Initialize<AttentionItemReceiptUserViewModel>();
    /// <summary>
    /// Several properties drop the Dialog suffix of their type, such as CreatePackingTask,
    /// ActionReason, EditCommissionRule and PickOrderItemAttentionNeeded. Others keep it, such as
    /// BulkApproveAndPrintDialog, CreateLtlPalletsDialog and ResolvePalletsDialog. The suffix in a
    /// property name has no effect on what Initialize returns; only the type argument counts.
    /// </summary>
    public static CreatePackingTaskDialogViewModel CreatePackingTask => Initialize<CreatePackingTaskDialogViewModel>();
    public static SaleOrderExpenseAllocationViewModel SaleOrderExpenseAllocation => Initialize<SaleOrderExpenseAllocationViewModel>();
    /// <summary>
    /// Both expense template properties carry an Item prefix that their types,
    /// ExpenseTemplateEditViewModel and ExpenseTemplateListViewModel, do not have, so search by the
    /// type name to find the code behind them.
    /// </summary>
    public static ExpenseTemplateEditViewModel ItemExpenseTemplateEdit => Initialize<ExpenseTemplateEditViewModel>();
    public static ExpenseTemplateListViewModel ItemExpenseTemplateList => Initialize<ExpenseTemplateListViewModel>();
    public static InventoryCountOrderListViewModel InventoryCountOrderList => Initialize<InventoryCountOrderListViewModel>();
    public static InventoryCountOrderEditViewModel InventoryCountOrderEdit => Initialize<InventoryCountOrderEditViewModel>();
    public static ActionReasonDialogViewModel ActionReason => Initialize<ActionReasonDialogViewModel>();
    public static SaleOrderSplitDistributeItemsViewModel SaleOrderSplitDistributeItems => Initialize<SaleOrderSplitDistributeItemsViewModel>();
    public static SaleOrderSplitShippingViewModel SaleOrderSplitShipping => Initialize<SaleOrderSplitShippingViewModel>();
    public static PickOrderListViewModel PickOrderList => Initialize<PickOrderListViewModel>();
    /// <summary>
    /// CommissionReport yields CommissionReportListViewModel, and CommissionMappings and
    /// CommissionSettings likewise shorten their type names; the full type names are the ones to
    /// look up.
    /// </summary>
    public static CommissionReportListViewModel CommissionReport => Initialize<CommissionReportListViewModel>();
    public static CommissionRulesMappingsViewModel CommissionMappings => Initialize<CommissionRulesMappingsViewModel>();
    public static CommissionSettingsRuleEditViewModel CommissionSettings => Initialize<CommissionSettingsRuleEditViewModel>();
    public static EditCommissionRuleDialogViewModel EditCommissionRule => Initialize<EditCommissionRuleDialogViewModel>();
    public static CommissionPenaltyExceptionsViewModel CommissionPenaltyExceptions => Initialize<CommissionPenaltyExceptionsViewModel>();
    public static PickOrderItemAttentionNeededDialogViewModel PickOrderItemAttentionNeeded => Initialize<PickOrderItemAttentionNeededDialogViewModel>();
    public static PickOrderEditViewModel PickOrderEdit => Initialize<PickOrderEditViewModel>();
    public static CreateCustomerStatementViewModel CreateCustomerStatement => Initialize<CreateCustomerStatementViewModel>();
    public static CrmViewModel Crm => Initialize<CrmViewModel>();
    /// <summary>
    /// InventoryOverview yields CrmInventoryOverviewViewModel; the Crm prefix appears only in the
    /// type name.
    /// </summary>
    public static CrmInventoryOverviewViewModel InventoryOverview => Initialize<CrmInventoryOverviewViewModel>();
    /// <summary>
    /// The two saved catalog properties are named differently from their types: SavedCatalogDetail
    /// yields SavedCatalogItemsTabViewModel, and SavedCatalogsList yields SavedCatalogsViewModel.
    /// </summary>
    public static SavedCatalogItemsTabViewModel SavedCatalogDetail => Initialize<SavedCatalogItemsTabViewModel>();
    public static SavedCatalogsViewModel SavedCatalogsList => Initialize<SavedCatalogsViewModel>();
    public static CrmBrandsListViewModel CrmBrandsList => Initialize<CrmBrandsListViewModel>();
    public static CrmBrandItemViewModel CrmBrandItem => Initialize<CrmBrandItemViewModel>();
    public static PurchaseScheduleViewModel PurchaseSchedule => Initialize<PurchaseScheduleViewModel>();
    public static OpportunitiesListViewModel OpportunitiesList => Initialize<OpportunitiesListViewModel>();
    public static ImageViewerViewModel ImageViewer => Initialize<ImageViewerViewModel>();
    public static DamageTypeEditViewModel DamageTypeEdit => Initialize<DamageTypeEditViewModel>();
    public static DamageTypeListViewModel DamageTypeList => Initialize<DamageTypeListViewModel>();
    public static DamagedItemViewModel DamagedItem => Initialize<DamagedItemViewModel>();
    public static SendToPickShipOrdersViewModel SendToPickShipOrders => Initialize<SendToPickShipOrdersViewModel>();
    /// <summary>
    /// Edit and List pairs such as this one are two separate properties with separate type
    /// arguments. Reading one neither produces nor touches the other.
    /// </summary>
    public static PackageUnitListViewModel PackageUnitList => Initialize<PackageUnitListViewModel>();
    public static PackageUnitEditViewModel PackageUnitEdit => Initialize<PackageUnitEditViewModel>();
    public static FileStorageViewModel FileStorage => Initialize<FileStorageViewModel>();
    public static UserTaskEditViewModel UserTaskEdit => Initialize<UserTaskEditViewModel>();
    public static UserTaskReassignViewModel UserTaskReassign => Initialize<UserTaskReassignViewModel>();
    public static ItemSellingPriceHistoryListViewModel ItemSellingPriceHistoryList => Initialize<ItemSellingPriceHistoryListViewModel>();
    /// <summary>
    /// These three bulk price update properties are requested independently. Nothing in this class
    /// links the item pricing or customer pricing view model to BulkPriceUpdate, so any sharing
    /// between them comes from Initialize or from the view models themselves.
    /// </summary>
    public static BulkPriceUpdateViewModel BulkPriceUpdate => Initialize<BulkPriceUpdateViewModel>();
    public static BulkPriceUpdateItemPricingViewModel BulkPriceUpdateItemPricing => Initialize<BulkPriceUpdateItemPricingViewModel>();
    public static BulkPriceUpdateCustomerPricingViewModel BulkPriceUpdateCustomerPricing => Initialize<BulkPriceUpdateCustomerPricingViewModel>();
    public static GenerateChildItemDimensionsViewModel GenerateChildItemDimensions => Initialize<GenerateChildItemDimensionsViewModel>();
    public static BulkApproveAndPrintDialogViewModel BulkApproveAndPrintDialog => Initialize<BulkApproveAndPrintDialogViewModel>();
    public static CashRegisterEditViewModel CashRegisterEdit => Initialize<CashRegisterEditViewModel>();
    public static CashRegisterListViewModel CashRegisterList => Initialize<CashRegisterListViewModel>();
    public static CreateLtlPalletsDialogViewModel CreateLtlPalletsDialog => Initialize<CreateLtlPalletsDialogViewModel>();
    public static ShipOrderSplitNegativeItemsDialogViewModel ShipOrderSplitNegativeItemsDialog => Initialize<ShipOrderSplitNegativeItemsDialogViewModel>();
    public static CloseShipOrderDialogViewModel CloseShipOrderDialog => Initialize<CloseShipOrderDialogViewModel>();
    public static ResolvePalletsDialogViewModel ResolvePalletsDialog => Initialize<ResolvePalletsDialogViewModel>();
    public static AttachFileDialogViewModel AttachFileDialog => Initialize<AttachFileDialogViewModel>();
    public static ReportCheckerViewModel ReportChecker => Initialize<ReportCheckerViewModel>();
    public static ReportCheckerCompareDayByDayViewModel ReportCheckerCompareDayByDay => Initialize<ReportCheckerCompareDayByDayViewModel>();
    /// <summary>
    /// From here to the end the properties return report view models. All but three names match
    /// their type without the ViewModel suffix. Adding a report takes one more line of the same
    /// shape, with the type brought into scope by a using directive above or written fully
    /// qualified.
    /// </summary>
    public static ItemSoldHistoryReportViewModel ItemSoldHistoryReport => Initialize<ItemSoldHistoryReportViewModel>();
    /// <summary>
    /// The word Report appears only in the property name; the type is ItemNotReservedQtyViewModel.
    /// </summary>
    public static ItemNotReservedQtyViewModel ItemNotReservedQtyReport => Initialize<ItemNotReservedQtyViewModel>();
    public static GiftCertificatesHistoryReportViewModel GiftCertificatesHistoryReport => Initialize<GiftCertificatesHistoryReportViewModel>();
    public static VoucherHistoryReportViewModel VoucherHistoryReport => Initialize<VoucherHistoryReportViewModel>();
    public static SalesTransactionsReportViewModel SalesTransactionsReport => Initialize<SalesTransactionsReportViewModel>();
    public static CustomerTransactionByItemDetailReportViewModel CustomerTransactionByItemDetailReport => Initialize<CustomerTransactionByItemDetailReportViewModel>();
    public static TransactionTotalByPaymentTypeReportViewModel TransactionTotalByPaymentTypeReport => Initialize<TransactionTotalByPaymentTypeReportViewModel>();
    public static SalesByCustomerSummaryReportViewModel SalesByCustomerSummaryReport => Initialize<SalesByCustomerSummaryReportViewModel>();
    public static SalesByCustomerDetailReportViewModel SalesByCustomerDetailReport => Initialize<SalesByCustomerDetailReportViewModel>();
    public static AvgDaysToPayReportViewModel AvgDaysToPayReport => Initialize<AvgDaysToPayReportViewModel>();
    public static SalesByItemSummaryReportViewModel SalesByItemSummaryReport => Initialize<SalesByItemSummaryReportViewModel>();
    public static SalesByItemDetailReportViewModel SalesByItemDetailReport => Initialize<SalesByItemDetailReportViewModel>();
    /// <summary>
    /// CustomerItemDetailReport yields a list view model, CustomerItemDetailListViewModel, not a
    /// type named after a report.
    /// </summary>
    public static CustomerItemDetailListViewModel CustomerItemDetailReport => Initialize<CustomerItemDetailListViewModel>();
    public static SalesByRepSummaryReportViewModel SalesByRepSummaryReport => Initialize<SalesByRepSummaryReportViewModel>();
    public static SalesByRepDetailReportViewModel SalesByRepDetailReport => Initialize<SalesByRepDetailReportViewModel>();
    public static CustomerBalanceSummaryReportViewModel CustomerBalanceSummaryReport => Initialize<CustomerBalanceSummaryReportViewModel>();
    public static CustomerBalanceDetailReportViewModel CustomerBalanceDetailReport => Initialize<CustomerBalanceDetailReportViewModel>();
    public static ItemDetailPAndLReportViewModel ItemDetailPAndLReport => Initialize<ItemDetailPAndLReportViewModel>();
    public static DailyPaymentSummaryReportViewModel DailyPaymentSummaryReport => Initialize<DailyPaymentSummaryReportViewModel>();
    public static PaymentsByPaymentTypeReportViewModel PaymentsByPaymentTypeReport => Initialize<PaymentsByPaymentTypeReportViewModel>();
    public static PaymentsByCustomerSummaryReportViewModel PaymentsByCustomerSummaryReport => Initialize<PaymentsByCustomerSummaryReportViewModel>();
    public static PaymentsByCustomerDetailReportViewModel PaymentsByCustomerDetailReport => Initialize<PaymentsByCustomerDetailReportViewModel>();
    public static PaymentsByRepSummaryReportViewModel PaymentsByRepSummaryReport => Initialize<PaymentsByRepSummaryReportViewModel>();
    public static PaymentsByRepDetailReportViewModel PaymentsByRepDetailReport => Initialize<PaymentsByRepDetailReportViewModel>();
    public static DailySalesSummaryReportViewModel DailySalesSummaryReport => Initialize<DailySalesSummaryReportViewModel>();
    public static SalesSummaryReportViewModel SalesSummaryReport => Initialize<SalesSummaryReportViewModel>();
    public static ARAgingSummaryReportViewModel ARAgingSummaryReport => Initialize<ARAgingSummaryReportViewModel>();
    /// <summary>
    /// The property name AccountPayableAgingSummaryReport differs from its type
    /// APAgingSummaryReportViewModel, unlike ARAgingSummaryReport just above, whose name matches
    /// its type.
    /// </summary>
    public static APAgingSummaryReportViewModel AccountPayableAgingSummaryReport => Initialize<APAgingSummaryReportViewModel>();
    public static VendorBalanceSummaryReportViewModel VendorBalanceSummaryReport => Initialize<VendorBalanceSummaryReportViewModel>();
    public static VendorBalanceDetailReportViewModel VendorBalanceDetailReport => Initialize<VendorBalanceDetailReportViewModel>();
    public static SalesByItemClassSummaryReportViewModel SalesByItemClassSummaryReport => Initialize<SalesByItemClassSummaryReportViewModel>();
    public static SalesByBrandSummaryReportViewModel SalesByBrandSummaryReport => Initialize<SalesByBrandSummaryReportViewModel>();
    public static SalesByCustomerTypeSummaryReportViewModel SalesByCustomerTypeSummaryReport => Initialize<SalesByCustomerTypeSummaryReportViewModel>();
    public static SalesByCategorySummaryReportViewModel SalesByCategorySummaryReport => Initialize<SalesByCategorySummaryReportViewModel>();
    public static SalesByColorSummaryReportViewModel SalesByColorSummaryReport => Initialize<SalesByColorSummaryReportViewModel>();
    /// <summary>
    /// The type argument is written out, so a misspelt type name fails at compile time. Anything
    /// Initialize does with the type happens only when the property is read, since a static
    /// property getter does not run when the class is loaded. A type that Initialize cannot handle
    /// therefore surfaces at that first read.
    /// </summary>
    public static SalesBySizeSummaryReportViewModel SalesBySizeSummaryReport => Initialize<SalesBySizeSummaryReportViewModel>();
}
