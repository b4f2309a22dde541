/*
 * Turns report screen requests into calls on the shared HttpApiClient, whose root the constructor
 * sets to Reports before any method can run. Row searches post a filter through PostList and
 * return the response's List, some as a copied list. Totals and single data sources come back
 * through Post, and workbooks, PDFs and images come back from PostStream as streams for the caller
 * to read and dispose. Row searches and totals mostly take their cancellation from token sources
 * stored on the filter itself, while file exports are posted with no token, so one filter object
 * carries the query and both tokens between a grid, its totals and its export. Many methods near
 * the end call no endpoint of their own: they clone or adjust a filter, set a token source, or
 * copy a returned stream, and then hand off to the wrappers above.
 */
using OMS.Core.Base;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill.ProfitAndLoss;
using OMS.Models.Shared.CashRegister;
using OMS.Models.Shared.CashRegister.Report;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Dashboard.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Receiving;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Filter.Reports.AccountReceivable;
using OMS.Models.Shared.Filter.Reports.DailyTransaction;
using OMS.Models.Shared.Filter.Reports.Email;
using OMS.Models.Shared.Filter.Reports.Inventory;
using OMS.Models.Shared.Filter.Reports.Item;
using OMS.Models.Shared.Filter.Reports.Payment;
using OMS.Models.Shared.Filter.Reports.Payment.Vendor;
using OMS.Models.Shared.Filter.Reports.PurchaseOrder;
using OMS.Models.Shared.Filter.Reports.QuickBooks;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Filter.Reports.SaleOrder;
using OMS.Models.Shared.Filter.Reports.Transaction;
using OMS.Models.Shared.Filter.Reports.Vendor;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.GlobalItem;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.PurchaseOrder.ProfitAndLoss;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.APSummary;
using OMS.Models.Shared.Reports.ARSummary;
using OMS.Models.Shared.Reports.AvgDaysToPay;
using OMS.Models.Shared.Reports.CustomerBalanceDetailReport;
using OMS.Models.Shared.Reports.DailyTransactionReport;
using OMS.Models.Shared.Reports.GiftCardHistory;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Models.Shared.Reports.Item;
using OMS.Models.Shared.Reports.Payment;
using OMS.Models.Shared.Reports.Payment.Vendor;
using OMS.Models.Shared.Reports.PurchaseOrder;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Models.Shared.Reports.ReportChecker;
using OMS.Models.Shared.Reports.Receiving;
using OMS.Models.Shared.Reports.SaleOrder;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Models.Shared.Reports.SalesSummary;
using OMS.Models.Shared.Reports.ShippingRoute;
using OMS.Models.Shared.Reports.ShipOrder;
using OMS.Models.Shared.Reports.Tax;
using OMS.Models.Shared.Reports.Transaction;
using OMS.Models.Shared.Reports.Vendor;
using OMS.Models.Shared.Reports.Voucher;
using OMS.Models.Shared.Reports.VendorBalanceDetail;
using OMS.Models.Shared.Settings;
using OMS.Reports.Client.Services.Interfaces;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.CashRegister;
using OMS.Reports.DataSources.Customer.OpenBalance;
using OMS.Reports.DataSources.CustomerStatementsReport;
using OMS.Reports.DataSources.Dashboard;
using OMS.Reports.DataSources.ItemAllocation;
using OMS.Reports.DataSources.Label.ProductionAssemblyLabel;
using OMS.Reports.DataSources.Label.ProductionDoorStickerLabel;
using OMS.Reports.DataSources.ShippingRoute;
using OMS.Reports.DataSources.SpecSheetMergeReport;
using OMS.Remote.Mappers.Customer;
using OMS.Remote.Services.Interfaces;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Domain.Models.Filter;

namespace OMS.Reports.Client.Services;

/// <summary>
/// One client for every report area. It implements an ISearchService per row type so grids can bind
/// to the same instance by row and filter type. Rows, totals and exports for one report go to
/// separate endpoints that take the same filter, so all three stay consistent only if they are
/// given the same filter values.
/// </summary>
public class ReportDataSourceService :
    ISearchService<ItemSoldHistoryListItemDto, ItemSoldHistoryFilter>,
    ISearchService<GiftCardHistoryListItemDto, GiftCardHistoryFilter>,
    ISearchService<TaxReportListItemDto, TaxReportFilter>,
    ISearchService<SalesTransactionListItemDto, SalesTransactionsFilter>,
    ISearchService<SalesTransactionPaymentTypeListItemDto, SalesTransactionsPaymentFilter>,
    ISearchService<CustomerTransactionsByItemDetailListItemDto, CustomerTransactionByItemDetailFilter>,
    ISearchService<DailySoldByVendorListItemDto, DailySoldByVendorFilter>,
    ISearchService<SoldByVendorListItemDto, SoldByVendorFilter>,
    ISearchService<CustomerSalesRepSummaryListItemDto, CustomerSalesRepSummaryFilter>,
    ISearchService<CustomerSalesRepItemDetailListItemDto, CustomerSalesRepItemDetailFilter>,
    ISearchService<SalesByItemSummaryListItemDto, SalesByItemSummaryFilter>,
    ISearchService<CustomerSalesRepSummaryPaymentsListItemDto, CustomerSalesRepPaymentsSummaryFilter>,
    ISearchService<CustomerSalesRepDetailPaymentsListItemDto, CustomerSalesRepPaymentsDetailFilter>,
    ISearchService<DailySalesSummaryListItemDto, DailySalesSummaryFilter>,
    ISearchService<AvgDaysToPayReportListItemDto, AvgDaysToPayReportFilter>,
    ISearchService<ItemNotReservedQtyDto, ItemNotReservedQtyFilter>,
    ISearchService<SalesSummaryListItemDto, SalesSummaryReportFilter>,
    ISearchService<SalesByItemDictionariesSummaryListItemDto, SalesByItemDictionariesSummaryFilter>,
    ISearchService<PaymentDailySummaryListItemDto, PaymentDailySummaryFilter>,
    ISearchService<PaymentsByPaymentTypeListItemDto, PaymentsByPaymentTypeReportFilter>,
    ISearchService<BillsByVendorSummaryListItemDto, BillsByVendorSummaryFilter>,
    ISearchService<BillsByVendorDetailListItemDto, BillsByVendorDetailFilter>,
    ISearchService<PaymentByVendorSummaryListItemDto, PaymentByVendorSummaryFilter>,
    ISearchService<PaymentByVendorDetailListItemDto, PaymentByVendorDetailFilter>,
    ISearchService<PaymentDailySummaryVendorListItemDto, PaymentDailySummaryVendorFilter>,
    ISearchService<ItemReceiptSummaryListItemDto, ItemReceiptSummaryFilter>,
    ISearchService<ItemReceiptDetailListItemDto, ItemReceiptDetailFilter>,
    ISearchService<SltSummaryListItemDto, SltSummaryReportFilter>,
    ISearchService<SltDetailListItemDto, SltDetailReportFilter>,
    ISearchService<DraftOpenPOReportListItemDto, DraftOpenPOReportFilter>,
    ISearchService<PORequestReportListItemDto, PORequestReportFilter>,
    ISearchService<DraftOpenSOReportListItemDto, DraftOpenSOReportFilter>,
    ISearchService<OrderDeleteLogsReportListItemDto, OrderDeleteLogsReportFilter>,
    ISearchService<QbCustomerTransactionListDto, QbCustomerTransactionReportFilter>,
    ISearchService<QbVendorTransactionReportListDto, QbVendorTransactionReportFilter>,
    ISearchService<DailyTransactionReportListItemDto, DailyTransactionReportFilter>,
    ISearchService<InventoryDetailsReportListItemDto, InventoryDetailsReportFilter>,
    ISearchService<PurchaseOrderItemsReportListItemDto, PurchaseOrderItemsReportFilter>,
    ISearchService<InventoryValuationSummaryListItemDto, InventoryValuationReportFilter>,
    ISearchService<NegativeInventoryReportListItemDto, NegativeInventoryReportFilter>,
    ISearchService<InventoryValuationDetailListItemDto, InventoryValuationDetailReportFilter>,
    ISearchService<ARSummaryInfoDto, ARSummaryFilter>,
    ISearchService<CustomerBalanceDetailReportItemDto, CustomerBalanceDetailFilter>,
    ISearchService<APSummaryReportDto, APSummaryFilter>,
    ISearchService<VendorBalanceDetailReportItemDto, VendorTransactionFilter>,
    ISearchService<InventoryAgingSummaryReportItemDto, InventoryAgingSummaryReportFilter>,
    ISearchService<InventoryAgingDetailReportItemDto, InventoryAgingDetailReportFilter>,
    ISearchService<InventoryCostManagementItemDto, InventoryCostManagementReportFilter>,
    ISearchService<QbChartOfAccountReportListDto, QbChartOfAccountReportFilter>,
    ISearchService<QbItemReportListDto, QbItemReportFilter>,
    ISearchService<QbCustomerListDto, QbCustomerReportFilter>,
    ISearchService<QbVendorListDto, QbVendorReportFilter>,
    ISearchService<DailyTransactionListItemDto, DailyTransactionFilter>,
    ISearchService<VoucherHistoryListItemDto, VoucherHistoryFilter>,
    ISearchService<StoreValuationReportDto, StoreValuationReportFilter>,
    ISearchService<InventoryItemScanLogReportListItemDto, InventoryItemScanLogReportFilter>,
    ISearchService<ExpirationDateReportItemDto, ExpirationDateReportFilter>,
    ISearchService<MerchantLogReportListItemDto, MerchantLogReportFilter>,
    IBillProfitAndLossTotalsService,
    ISearchService<BillProfitAndLossSummaryDto, BillProfitAndLossFilter>,
    ISearchService<BillProfitAndLossDetailDto, BillProfitAndLossFilter>,
    ISearchService<PurchaseOrderProfitAndLossSummaryDto, PurchaseOrderProfitAndLossFilter>,
    ISearchService<PurchaseOrderProfitAndLossDetailDto, PurchaseOrderProfitAndLossFilter>,
    ISearchService<PaymentByCustomerDetailListItemDto, PaymentByCustomerDetailFilter>,
    ISearchService<SaleOrderAndInvoicePaymentDifferenceListItemDto, SaleOrderAndInvoicePaymentDifferenceFilter>,
    ISearchService<MerchantOnlineTransactionsReportListItemDto, MerchantOnlineTransactionsReportFilter>,
    ISearchService<EmailLogsListItemDto, EmailLogsFilter>,
    ISearchService<PaymentsSummaryListItemDto, PaymentsSummaryFilter>,
    ISearchService<DailySalesOrdersReportDto, DailySalesOrdersFilter>,
    ISearchService<ReceivingByVendorSummaryListItemDto, ReceivingByVendorSummaryReportFilter>,
    ISearchService<ReceivingByVendorDetailListItemDto, ReceivingByVendorDetailReportFilter>,
    ISearchService<ReceivingByItemSummaryListItemDto, ReceivingByItemSummaryReportFilter>,
    ISearchService<ReceivingByItemDetailListItemDto, ReceivingByItemDetailReportFilter>,
    ISearchService<JournalCostCheckItemDto, JournalCostCheckReportFilter>,
    ISearchService<LandedCostJournalItemDto, LandedCostJournalReportFilter>,
    ISearchService<QbAssetJournalSyncItemDto, QbAssetJournalSyncReportFilter>,
    ISearchService<CustomerDto, CustomerBalanceReportFilter>
{
    // The one client every request in this class goes through. The constructor changes its root
    // and no method changes it again, so each endpoint string here, and each controller/action
    // path CallController builds, is read relative to that root.
    private readonly HttpApiClient _httpClient;
    // Read only by BuildCustomerTransactionListExcelReport, which maps the customer transaction
    // filter through it before posting; no other method here touches it.
    private readonly CustomerMapper _customerMapper;

    // Keeps references to both dependencies and then sets the client's root. The root must be in
    // place before the first request, and it is, because no method can run on an instance before
    // its constructor finishes.
    public ReportDataSourceService(HttpApiClient httpClient,
        CustomerMapper customerMapper)
    {
        _httpClient = httpClient;
        _customerMapper = customerMapper;
        // This sets the root on the injected client itself, so every endpoint name below is
        // relative to "Reports". Endpoints outside that root cannot be reached through this client
        // after construction.
        _httpClient.SetRootSegments("Reports");
    }

    // Builds the item overview in one request and returns a single row object rather than a list.
    // The four arguments are packed into BuildItemOverviewReportModel so the server receives them
    // as one body.
    public async Task<ItemOverviewDataSourceRow> BuildItemOverviewDataSource(long itemId, bool includeChild, DateTime? from, DateTime? to)
    {
        // The optional dates go into the model as given: nothing here orders them, and a null from
        // or to stays null in the body.
        var param = new BuildItemOverviewReportModel()
        {
            ItemId = itemId,
            IncludeChild = includeChild,
            From = from,
            To = to
        };
        // No cancellation token is passed, so this request runs until the server answers even when
        // the caller has moved on.
        return await _httpClient.Post<BuildItemOverviewReportModel, ItemOverviewDataSourceRow>("BuildItemOverviewDataSource", param);
    }


    // The item list export posts a ReportFilter wrapper around ItemFilter unchanged. The barcode
    // and quantity-by-location exports below take the same wrapper type, so one wrapper built for
    // the item list can feed all three.
    public async Task<Stream> BuildItemListDataSource(ReportFilter<ItemFilter> filter)
    {
        return await _httpClient.PostStream("BuildItemListDataSource", filter);
    }

    /// <summary>
    /// The profit and loss of a purchase order as an Excel file, with its rows grouped as asked
    /// (itemDetail gives one row per item).
    /// </summary>
    public async Task<Stream> BuildPurchaseOrderProfitAndLossExcelReport(PurchaseOrderProfitAndLossFilter filter, PurchaseOrderGroupBy groupBy, bool itemDetail)
    {
        // The endpoint name comes from nameof, so renaming this method renames the endpoint it
        // calls. The anonymous body takes its property names from the parameters (filter, groupBy,
        // itemDetail), so renaming a parameter changes the request too.
        return await _httpClient.PostStream(nameof(BuildPurchaseOrderProfitAndLossExcelReport), new { filter, groupBy, itemDetail });
    }

    public async Task<Stream> BuildItemBarcodesExcelReport(ReportFilter<ItemFilter> filter)
    {
        return await _httpClient.PostStream("BuildItemBarcodesExcelReport", filter);
    }

    // Production request and production barcode exports post the same IdsModel shape and differ
    // only in endpoint. Nothing here tells the two kinds of id apart, so the caller must pass ids
    // of the records the chosen endpoint expects.
    public async Task<Stream> BuildProductionRequestBarcodesExcelReport(IList<long> ids)
    {
        return await _httpClient.PostStream("BuildProductionRequestBarcodesExcelReport", new IdsModel(ids));
    }

    public async Task<Stream> BuildProductionBarcodesExcelReport(IList<long> ids)
    {
        return await _httpClient.PostStream("BuildProductionBarcodesExcelReport", new IdsModel(ids));
    }

    // Assembly order barcodes are requested in two ways: by a whole AssemblyOrderFilter here, or
    // by one id below, wrapped in IdModel rather than IdsModel.
    public async Task<Stream> BuildAssemblyOrderBarcodesExcelReport(AssemblyOrderFilter filter)
    {
        return await _httpClient.PostStream("BuildAssemblyOrderBarcodesExcelReport", filter);
    }

    public async Task<Stream> BuildAssemblyOrderBarcodesExcelReportById(long assemblyOrderId)
    {
        return await _httpClient.PostStream("BuildAssemblyOrderBarcodesExcelReportById", new IdModel(assemblyOrderId));
    }

    // The quick-search export is keyed by ReportFilter<GlobalItemFilter>, a different wrapper type
    // from the item list exports, so the compiler rejects an ItemFilter wrapper here.
    public async Task<Stream> BuildItemQuickSearchListExcel(ReportFilter<GlobalItemFilter> filter)
    {
        return await _httpClient.PostStream("BuildItemQuickSearchListExcel", filter);
    }

    // The quantities-by-location export posts the same ReportFilter<ItemFilter> as the item list
    // and barcode exports above.
    public async Task<Stream> BuildItemsQtyByLocationsExcel(ReportFilter<ItemFilter> filter)
    {
        return await _httpClient.PostStream("BuildItemsQtyByLocationsExcel", filter);
    }

    // The plain template posts the column list itself as the body, with no items.
    // BuildUploadFileTemplateWithItemsReport below posts a model object instead.
    public async Task<Stream> BuildUploadFileTemplateReport(IList<BuildExcelPropertyModel> columns)
    {
        return await _httpClient.PostStream("BuildUploadFileTemplateReport", columns);
    }

    // Unlike the plain template, the body here is one model object, so everything this template
    // request carries reaches the server in a single request.
    public async Task<Stream> BuildUploadFileTemplateWithItemsReport(BuildExcelTemplateWithItemsModel model)
    {
        return await _httpClient.PostStream("BuildUploadFileTemplateWithItemsReport", model);
    }

    public async Task<Stream> BuildExcelResultAfterImportReport(BuildExcelResultAfterImportModel model)
    {
        return await _httpClient.PostStream("BuildExcelResultAfterImportReport", model);
    }

    // The result is read as a System.Data.DataTable rather than a typed row list, so its columns
    // are whatever the response describes. The filter is posted as given, with no mapping step.
    public async Task<System.Data.DataTable> ExportCustomerTransactionsToDataTable(OMS.Domain.Models.Filter.CustomerTransactionFilterModel filter)
    {
        return await _httpClient.Post<OMS.Domain.Models.Filter.CustomerTransactionFilterModel, System.Data.DataTable>("ExportCustomerTransactionsToDataTable", filter);
    }

    // The caller's filter is changed in place. The UTC offsets are written back onto it before it
    // is posted, and they stay on it afterwards.
    public async Task<IList<CustomerStatementsDataSourceRow>> BuildCustomerStatementsDataSources(CreateCustomerStatementModel filter)
    {
        // Each date gets its own offset, taken from that date rather than from now. A period that
        // spans a daylight-saving change can therefore send different offsets for From and To. A
        // null date leaves its offset field as the caller set it.
        if (filter.StatementDate.HasValue)
        {
            filter.StatementDateOffSet = TimeZoneHelper.GetUtcOffset(filter.StatementDate.Value);
        }

        if (filter.StatementPeriodFrom.HasValue)
        {
            filter.StatementPeriodFromOffSet = TimeZoneHelper.GetUtcOffset(filter.StatementPeriodFrom.Value);
        }

        if (filter.StatementPeriodTo.HasValue)
        {
            filter.StatementPeriodToOffSet = TimeZoneHelper.GetUtcOffset(filter.StatementPeriodTo.Value);
        }

        // The rows are copied into a new list, so the caller gets a list separate from the
        // response wrapper's List.
        return (await _httpClient.PostList<CreateCustomerStatementModel, CustomerStatementsDataSourceRow>(
            "BuildCustomerStatementsDataSources", filter)).List.ToList();
    }

    // Offsets are not computed here. Whatever offset values the model already holds, including
    // ones written onto it by an earlier BuildCustomerStatementsDataSources call on the same
    // model, are posted as they are.
    public async Task<Stream> CreateBulkCustomerStatementsReport(CreateCustomerStatementModel filter)
    {
        return await _httpClient.PostStream("CreateBulkCustomerStatementsReport", filter);
    }

    // Door sticker labels come back as a new list copied from the response wrapper, like the other
    // label and statement data sources.
    public async Task<IList<ProductionDoorStickerLabelDataSource>> BuildProductionDoorStickerLabelDataSource(BuildProductionDoorStickerLabelDataSourceModel model)
    {
        return (await _httpClient.PostList<BuildProductionDoorStickerLabelDataSourceModel, ProductionDoorStickerLabelDataSource>(
            "BuildProductionDoorStickerLabelDataSource", model)).List.ToList();
    }

    public async Task<Stream> BuildPopularItemsExcelReport(PopularItemsReportFilter filter)
    {
        return await _httpClient.PostStream("BuildPopularItemsExcelReport", filter);
    }

    // Both allocation calls post the same list of groups and return a single object. This one
    // returns the allocation info data source and the next returns the item group data source, so
    // one list can be sent to both.
    public async Task<OrderAllocationInfoDataSourceRow> BuildOrderAllocationInfoDataSource(IList<OrderAllocationInfoGroupDto> models)
    {
        return await _httpClient.Post<IList<OrderAllocationInfoGroupDto>, OrderAllocationInfoDataSourceRow>("BuildOrderAllocationInfoDataSource", models);
    }

    public async Task<OrderAllocationInfoItemGroupDataSourceRow> BuildOrderAllocationGroupDataSource(IList<OrderAllocationInfoGroupDto> models)
    {
        return await _httpClient.Post<IList<OrderAllocationInfoGroupDto>, OrderAllocationInfoItemGroupDataSourceRow>("BuildOrderAllocationGroupDataSource", models);
    }

    // The ids and the optional warehouse go into one BuildItemDiscountLabelDataSourceModel. A null
    // warehouseId is written into the model as null, not left out.
    public async Task<IList<ItemDiscountLabelDataSourceRow>> BuildDiscountLabelsDataSources(IList<long> ids, long? warehouseId)
    {
        return (await _httpClient.PostList<BuildItemDiscountLabelDataSourceModel, ItemDiscountLabelDataSourceRow>(
            "BuildDiscountLabelsDataSources",
            new BuildItemDiscountLabelDataSourceModel() { Ids = ids, WarehouseId = warehouseId })).List.ToList();
    }

    // The column list and the POS flag travel together with the filter in one contract. The server
    // decides the layout from them, not from the filter alone.
    public async Task<Stream> BuildItemSoldQtyExcelReport(ItemSoldQtyFilter filter, IList<string> columns, bool isPOSFlow)
    {
        BuildItemSoldQtyDataSourceContract param = new BuildItemSoldQtyDataSourceContract()
        {
            Filter = filter,
            Columns = columns,
            IsPOSFlow = isPOSFlow
        };

        return await _httpClient.PostStream("BuildItemSoldQtyExcelReport", param);
    }

    // Row searches pass the filter's search token and totals calls pass its counter token. A new
    // search can then cancel the previous row request without cancelling the totals, and the other
    // way round. When the filter has no token source, CancellationToken.None is used and the
    // request cannot be aborted.
    public async Task<IList<SalesByItemSummaryListItemDto>> Search(SalesByItemSummaryFilter filter)
    {
        return (await _httpClient.PostList<SalesByItemSummaryFilter, SalesByItemSummaryListItemDto>("LoadItemSummaryReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    // This is a separate request from the row search, under the counter token. It returns a single
    // decimal, so a server response with no value reaches the caller as 0.
    public async Task<decimal> LoadItemSummaryCommissionTotal(SalesByItemSummaryFilter filter)
    {
        return await _httpClient.Post<SalesByItemSummaryFilter, decimal>("LoadItemSummaryCommissionTotal", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<SalesByItemSummaryReportTotals> LoadItemSummaryReportTotals(SalesByItemSummaryFilter filter)
    {
        // Totals come from their own endpoint rather than being summed from the rows Search
        // returned. They reflect what the server computes for the filter at the time of this
        // request.
        return await _httpClient.Post<SalesByItemSummaryFilter, SalesByItemSummaryReportTotals>("LoadItemSummaryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<IList<SalesTransactionListItemDto>> Search(SalesTransactionsFilter filter)
    {
        // SalesTransactionsFilter also drives the totals, the Excel export, the cash-register
        // bucket counters, both end-of-day exports and GetSalesTransactionsReportByColumns near
        // the end, so one filter instance can serve all of them.
        return (await _httpClient.PostList<SalesTransactionsFilter, SalesTransactionListItemDto>("LoadSalesTransactions", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<SalesTransactionsReportTotalsDto> LoadSalesTransactionsReportTotals(SalesTransactionsFilter filter)
    {
        // Returns SalesTransactionsReportTotalsDto, the same type the DailyTransactionFilter
        // overload further down returns from a different endpoint, so code reading these totals
        // can handle both the same way.
        return await _httpClient.Post<SalesTransactionsFilter, SalesTransactionsReportTotalsDto>("LoadSalesTransactionsReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildSalesTransactionsExcelReport(SalesTransactionsFilter filter)
    {
        // The filter is posted as given. GetSalesTransactionsReportByColumns near the end posts a
        // deep clone of it, with VisibleColumns replaced, to this same endpoint.
        return await _httpClient.PostStream("BuildSalesTransactionsExcelReport", filter);
    }

    // This reads cash-register bucket counters from the sales-transactions filter. Like the other
    // counter calls, it is cancelled through the counter token only.
    public async Task<CashRegisterEndOfDayReportCounters> LoadCashRegisterReportBucketCounters(SalesTransactionsFilter filter)
    {
        return await _httpClient.Post<SalesTransactionsFilter, CashRegisterEndOfDayReportCounters>("LoadCashRegisterReportBucketCounters", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    // This overload takes a DailyTransactionFilter and calls the daily endpoint, not
    // LoadSalesTransactionsReportTotals. Overload resolution on the filter type picks the
    // endpoint.
    public async Task<SalesTransactionsReportTotalsDto> LoadSalesTransactionsReportTotals(DailyTransactionFilter filter)
    {
        return await _httpClient.Post<DailyTransactionFilter, SalesTransactionsReportTotalsDto>("LoadDailySalesTransactionsReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    // The task is returned without awaiting it. A failure surfaces when the caller awaits, the
    // same as in the async wrappers. No cancellation token reaches stream exports, so an export
    // runs until the server finishes.
    public Task<Stream> BuildEndOfDayCashRegisterExcelReport(SalesTransactionsFilter filter)
    {
        return _httpClient.PostStream("BuildEndOfDayCashRegisterExcelReport", filter);
    }

    public Task<Stream> BuildEndOfDayCashRegisterDetailExcelReport(SalesTransactionsFilter filter)
    {
        // The detail variant differs from the export above only in its endpoint. Both take the
        // whole sales-transactions filter with no extra arguments.
        return _httpClient.PostStream("BuildEndOfDayCashRegisterDetailExcelReport", filter);
    }

    public async Task<IList<CustomerTransactionsByItemDetailListItemDto>> Search(CustomerTransactionByItemDetailFilter filter)
    {
        return (await _httpClient.PostList<CustomerTransactionByItemDetailFilter, CustomerTransactionsByItemDetailListItemDto>("LoadCustomerTransactionsByItemDetail", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<CustomerTransactionsByItemDetailReportTotalsDto> LoadCustomerTransactionsByItemDetailReportTotals(CustomerTransactionByItemDetailFilter filter)
    {
        return await _httpClient.Post<CustomerTransactionByItemDetailFilter, CustomerTransactionsByItemDetailReportTotalsDto>("LoadCustomerTransactionsByItemDetailReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    // The export endpoint says ByItem while the rows and totals endpoints say ByItemDetail. All
    // three post the same CustomerTransactionByItemDetailFilter.
    public async Task<Stream> BuildCustomerTransactionByItemExcelReport(CustomerTransactionByItemDetailFilter filter)
    {
        return await _httpClient.PostStream("BuildCustomerTransactionByItemExcelReport", filter);
    }

    public async Task<IList<SalesTransactionPaymentTypeListItemDto>> Search(SalesTransactionsPaymentFilter filter)
    {
        return (await _httpClient.PostList<SalesTransactionsPaymentFilter, SalesTransactionPaymentTypeListItemDto>("LoadSalesTransactionsPayments", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<SalesTransactionsPaymentsReportTotalsDto> LoadSalesTransactionsPaymentsReportTotals(SalesTransactionsPaymentFilter filter)
    {
        return await _httpClient.Post<SalesTransactionsPaymentFilter, SalesTransactionsPaymentsReportTotalsDto>("LoadSalesTransactionsPaymentsReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildCustomerTransactionByPaymentTypeExcelReport(SalesTransactionsPaymentFilter filter)
    {
        // ExportSalesTransactionPaymentsReport near the end copies this same workbook into a
        // caller's stream, so changing this endpoint changes both.
        return await _httpClient.PostStream("BuildCustomerTransactionByPaymentTypeExcelReport", filter);
    }

    public async Task<IList<ItemSoldHistoryListItemDto>> Search(ItemSoldHistoryFilter filter)
    {
        return (await _httpClient.PostList<ItemSoldHistoryFilter, ItemSoldHistoryListItemDto>("LoadItemSoldHistory", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<ItemSoldHistoryReportTotalsDto> LoadItemSoldHistoryReportTotals(ItemSoldHistoryFilter filter)
    {
        return await _httpClient.Post<ItemSoldHistoryFilter, ItemSoldHistoryReportTotalsDto>("LoadItemSoldHistoryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<IList<ItemNotReservedQtyDto>> Search(ItemNotReservedQtyFilter filter)
    {
        // Not-reserved rows use ItemNotReservedQtyDto, the type the interface list at the top
        // pairs with ItemNotReservedQtyFilter. The search, totals and export for this report all
        // post that filter.
        return (await _httpClient.PostList<ItemNotReservedQtyFilter, ItemNotReservedQtyDto>("LoadItemNotReservedQty", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<ItemNotReservedQtyTotalsDto> LoadItemNotReservedQtyTotals(ItemNotReservedQtyFilter filter)
    {
        return await _httpClient.Post<ItemNotReservedQtyFilter, ItemNotReservedQtyTotalsDto>("LoadItemNotReservedQtyTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    // The item sold history and not-reserved exports sit side by side but post different filter
    // types, each matching the Search overload of its own report.
    public async Task<Stream> BuildItemSoldHistoryExcelReport(ItemSoldHistoryFilter filter)
    {
        return await _httpClient.PostStream("BuildItemSoldHistoryExcelReport", filter);
    }

    public async Task<Stream> BuildItemNotReservedQtyExcelReport(ItemNotReservedQtyFilter filter)
    {
        return await _httpClient.PostStream("BuildItemNotReservedQtyExcelReport", filter);
    }

    // ─── DAILY SOLD BY VENDOR ─────────────────────────────────────────────────

    public async Task<IList<DailySoldByVendorListItemDto>> Search(DailySoldByVendorFilter filter)
    {
        return (await _httpClient.PostList<DailySoldByVendorFilter, DailySoldByVendorListItemDto>(
            "LoadDailySoldByVendor", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<DailySoldByVendorReportTotalsDto> LoadDailySoldByVendorReportTotals(DailySoldByVendorFilter filter)
    {
        // The endpoint is LoadDailySoldByVendorTotals, shorter than the method name, so searching
        // the server for the method name will not find it.
        return await _httpClient.Post<DailySoldByVendorFilter, DailySoldByVendorReportTotalsDto>(
            "LoadDailySoldByVendorTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildDailySoldByVendorExcelReport(DailySoldByVendorFilter filter)
    {
        return await _httpClient.PostStream("BuildDailySoldByVendorExcelReport", filter);
    }

    // ─── SOLD BY VENDOR ───────────────────────────────────────────────────────

    public async Task<IList<SoldByVendorListItemDto>> Search(SoldByVendorFilter filter)
    {
        return (await _httpClient.PostList<SoldByVendorFilter, SoldByVendorListItemDto>(
            "LoadSoldByVendor", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<SoldByVendorReportTotalsDto> LoadSoldByVendorReportTotals(SoldByVendorFilter filter)
    {
        return await _httpClient.Post<SoldByVendorFilter, SoldByVendorReportTotalsDto>(
            "LoadSoldByVendorReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildSoldByVendorExcelReport(SoldByVendorFilter filter)
    {
        // LoadSoldByVendorAsExcel just below reads this export and copies it into a target stream.
        return await _httpClient.PostStream("BuildSoldByVendorExcelReport", filter);
    }

    /// <summary>
    /// Writes the sold-by-vendor workbook (BuildSoldByVendorExcelReport) into target.
    /// </summary>
    public async Task LoadSoldByVendorAsExcel(SoldByVendorFilter filter, Stream target, params string[] columns)
    {
        // Only the server stream is disposed here. target stays open with its position after the
        // copied bytes, so a caller that reads it back must seek to the start first.
        await using (var source = await BuildSoldByVendorExcelReport(filter))
        {
            await source.CopyToAsync(target);
        }
    }

    // ─── TAX ──────────────────────────────────────────────────────────────────

    public async Task<IList<TaxReportListItemDto>> Search(TaxReportFilter filter)
    {
        // The tax report's totals are further down in LoadTaxReportTotalsAsync, which posts the
        // same TaxReportFilter under its counter token.
        return (await _httpClient.PostList<TaxReportFilter, TaxReportListItemDto>(
            "LoadTaxReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<Stream> BuildTaxExcelReport(TaxReportFilter filter)
    {
        return await _httpClient.PostStream("BuildTaxExcelReport", filter);
    }

    /// <summary>
    /// Writes the tax report export into target and closes it. The tax report has only the Excel
    /// export, so format is not read.
    /// </summary>
    public async Task ExportReportAsync(TaxReportFilter filter, Stream target, string format)
    {
        // The outer await using disposes target as well as the source, even if the copy throws.
        // The source is disposed first, in reverse order of the two statements. A MemoryStream
        // target can still be read afterwards through ToArray, but not by seeking and reading.
        await using (target)
        await using (var source = await BuildTaxExcelReport(filter))
        {
            await source.CopyToAsync(target);
        }
    }

    // ─── GIFT CARD HISTORY ────────────────────────────────────────────────────

    public async Task<IList<GiftCardHistoryListItemDto>> Search(GiftCardHistoryFilter filter)
    {
        return (await _httpClient.PostList<GiftCardHistoryFilter, GiftCardHistoryListItemDto>(
            "LoadGiftCardHistory", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<GiftCardHistoryReportTotalsDto> LoadGiftCardHistoryReportTotals(GiftCardHistoryFilter filter)
    {
        return await _httpClient.Post<GiftCardHistoryFilter, GiftCardHistoryReportTotalsDto>(
            "LoadGiftCardHistoryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildGiftCertificatesHistoryExcelReport(GiftCardHistoryFilter filter)
    {
        // The export endpoint says GiftCertificates while the rows and totals endpoints say
        // GiftCard. All three post the same GiftCardHistoryFilter.
        return await _httpClient.PostStream("BuildGiftCertificatesHistoryExcelReport", filter);
    }

    // ─── AVG DAYS TO PAY ──────────────────────────────────────────────────────

    public async Task<IList<AvgDaysToPayReportListItemDto>> Search(AvgDaysToPayReportFilter filter)
    {
        return (await _httpClient.PostList<AvgDaysToPayReportFilter, AvgDaysToPayReportListItemDto>(
            "LoadAvgDaysToPayReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<AvgDaysToPayTotalsDto> LoadAvgDaysToPayReportTotals(AvgDaysToPayReportFilter filter)
    {
        return await _httpClient.Post<AvgDaysToPayReportFilter, AvgDaysToPayTotalsDto>(
            "LoadAvgDaysToPayReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildAvgDaysToPayExcelReport(AvgDaysToPayReportFilter filter)
    {
        return await _httpClient.PostStream("BuildAvgDaysToPayExcelReport", filter);
    }

    // These parameters go as a GET with an anonymous object. The property names customerId,
    // includeOpenSo and includeInReviewInvoices are the names the request carries, so renaming the
    // locals changes the request.
    public async Task<CustomerOpenBalanceDataSource> BuildCustomerOpenBalanceDataSource(long customerId,
        bool includeOpenSo, bool includeInReviewInvoices)
    {
        return await _httpClient.Get<object, CustomerOpenBalanceDataSource>("BuildCustomerOpenBalanceDataSource",
          new { customerId, includeOpenSo, includeInReviewInvoices });
    }

    // This is the bulk form of the call above. It posts all ids in one body instead of issuing one
    // GET per customer, and it returns one data source per customer in a copied list.
    public async Task<IList<CustomerOpenBalanceDataSource>> BuildBulkCustomerOpenBalanceDataSource(IList<long> customerIds,
        bool includeOpenSo, bool includeInReviewInvoices)
    {
        // The ids and both flags are packed into one OpenBalanceReportModel. An empty id list is
        // still posted, because nothing here checks its length.
        var param = new OpenBalanceReportModel()
        {
            Ids = customerIds,
            IncludeOpenSo = includeOpenSo,
            IncludeInReviewInvoices = includeInReviewInvoices
        };

        // The request type is given as object, so serialization follows the runtime
        // OpenBalanceReportModel.
        return (await _httpClient.PostList<object, CustomerOpenBalanceDataSource>(
            "BuildBulkCustomerOpenBalanceDataSource", param)).List.ToList();
    }

    public async Task<IList<CustomerSalesRepSummaryListItemDto>> Search(
        CustomerSalesRepSummaryFilter filter)
    {
        // The endpoint name begins LoadSalesByCustomerSalesRep, not LoadCustomerSalesRep like the
        // totals calls below, although all of them take the same filter.
        return (await _httpClient.PostList<CustomerSalesRepSummaryFilter, CustomerSalesRepSummaryListItemDto>(
            "LoadSalesByCustomerSalesRepSummary",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<CustomerSalesRepSummaryReportTotalsDto> LoadCustomerSalesRepSummaryReportTotals(
        CustomerSalesRepSummaryFilter filter)
    {
        return await _httpClient.Post<CustomerSalesRepSummaryFilter, CustomerSalesRepSummaryReportTotalsDto>(
            "LoadCustomerSalesRepSummaryReportTotals",
            filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<decimal> LoadCustomerSalesRepSummaryReportCommissionTotal(
        CustomerSalesRepSummaryFilter filter)
    {
        // Commission is a single decimal from its own endpoint, separate from the totals DTO
        // above. Both use the counter token, so cancelling that one source stops both requests.
        return await _httpClient.Post<CustomerSalesRepSummaryFilter, decimal>(
            "LoadCustomerSalesRepSummaryReportCommissionTotal",
            filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildSalesByCustomerSummaryExcelReport(CustomerSalesRepSummaryFilter filter)
    {
        // ExportCustomerSalesRepSummaryReport near the end returns this same workbook.
        return await _httpClient.PostStream("BuildSalesByCustomerSummaryExcelReport", filter);
    }

    public async Task<Stream> BuildSalesByCustomerSummaryGroupedExcelReport(CustomerSalesRepSummaryFilter filter)
    {
        // The grouped export posts the filter's GroupByDateType as it stands.
        // ExportSalesByCutomerRepSummaryGroupByDateTypeReport near the end sets that field on a
        // clone before calling here.
        return await _httpClient.PostStream("BuildSalesByCustomerSummaryGroupedExcelReport", filter);
    }

    public async Task<IList<SalesSummaryListItemDto>> Search(
        SalesSummaryReportFilter filter)
    {
        return (await _httpClient.PostList<SalesSummaryReportFilter, SalesSummaryListItemDto>(
            "LoadSalesSummaryReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<SalesSummaryTotalsDto> LoadSalesSummaryReportTotals(SalesSummaryReportFilter filter)
    {
        return await _httpClient.Post<SalesSummaryReportFilter, SalesSummaryTotalsDto>(
            "LoadSalesSummaryReportTotals",
            filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<IList<CustomerSalesRepItemDetailListItemDto>> Search(
        CustomerSalesRepItemDetailFilter filter)
    {
        // CustomerSalesRepItemDetailFilter is posted by this search, by the two totals calls
        // below, and by five exports: sales by customer detail, items sold summary by customer,
        // sales by item detail, sales by rep detail and ItemDetailByPAndL.
        return (await _httpClient.PostList<CustomerSalesRepItemDetailFilter, CustomerSalesRepItemDetailListItemDto>(
            "LoadSalesByCustomerSalesRepItemDetail",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<CustomerSalesRepItemDetailReportTotalsDto> LoadSalesByCustomerSalesRepItemDetailTotals(
        CustomerSalesRepItemDetailFilter filter)
    {
        // Only this totals call replaces a null server result with a new empty DTO. Callers of it
        // never receive null, while the other totals methods pass null through.
        return await _httpClient.Post<CustomerSalesRepItemDetailFilter, CustomerSalesRepItemDetailReportTotalsDto>(
            "LoadSalesByCustomerSalesRepItemDetailTotals",
            filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None) ?? new();
    }

    // Commission totals come from a separate endpoint with their own type. Unlike the totals just
    // above, a null result reaches the caller unchanged.
    public async Task<ItemDetailReportCommissionTotalsDto> LoadItemDetailCommissionTotals(
        CustomerSalesRepItemDetailFilter filter)
    {
        return await _httpClient.Post<CustomerSalesRepItemDetailFilter, ItemDetailReportCommissionTotalsDto>(
            "LoadItemDetailCommissionTotals",
            filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    // This is an explicit interface implementation. Searching through ISearchService for
    // CustomerDto gives the same rows as LoadCustomerBalanceSummaryReport, which uses the search
    // token.
    async Task<IList<CustomerDto>> ISearchService<CustomerDto, CustomerBalanceReportFilter>.Search(CustomerBalanceReportFilter filter)
    {
        return await LoadCustomerBalanceSummaryReport(filter);
    }

    // The balance summary total is one decimal fetched under the counter token, independent of the
    // rows request.
    public async Task<decimal> LoadCustomerBalanceSummaryTotals(CustomerBalanceReportFilter filter)
    {
        return await _httpClient.Post<CustomerBalanceReportFilter, decimal>(
            "LoadCustomerBalanceSummaryTotals",
            filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<IList<CustomerDto>> LoadCustomerBalanceSummaryReport(CustomerBalanceReportFilter filter)
    {
        // The wrapper's List is returned without copying, so the explicit ISearchService member
        // above hands back this same list instance.
        return (await _httpClient.PostList<CustomerBalanceReportFilter, CustomerDto>(
            "LoadCustomerBalanceSummaryReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<Stream> BuildSalesByCustomerDetailExcelReport(CustomerSalesRepItemDetailFilter filter)
    {
        return await _httpClient.PostStream("BuildSalesByCustomerDetailExcelReport", filter);
    }

    public async Task<Stream> BuildItemsSoldSummaryByCustomerExcelReport(CustomerSalesRepItemDetailFilter filter)
    {
        return await _httpClient.PostStream("BuildItemsSoldSummaryByCustomerExcelReport", filter);
    }

    public async Task<Stream> BuildSalesByItemSummaryExcelReport(SalesByItemSummaryFilter filter)
    {
        // The sales by item summary has three exports here: plain, grouped, and grouped by
        // customer. All post the SalesByItemSummaryFilter unchanged, so the grouping comes from
        // which endpoint is called, not from a filter field.
        return await _httpClient.PostStream("BuildSalesByItemSummaryExcelReport", filter);
    }

    public async Task<Stream> BuildSalesByItemSummaryGroupedExcelReport(SalesByItemSummaryFilter filter)
    {
        return await _httpClient.PostStream("BuildSalesByItemSummaryGroupedExcelReport", filter);
    }

    public async Task<Stream> BuildSalesByItemSummaryGroupedByCustomerExcelReport(SalesByItemSummaryFilter filter)
    {
        return await _httpClient.PostStream("BuildSalesByItemSummaryGroupedByCustomerExcelReport", filter);
    }

    public async Task<Stream> BuildSalesByItemDetailExcelReport(CustomerSalesRepItemDetailFilter filter)
    {
        return await _httpClient.PostStream("BuildSalesByItemDetailExcelReport", filter);
    }

    public async Task<Stream> BuildSalesByRepSummaryExcelReport(CustomerSalesRepSummaryFilter filter)
    {
        return await _httpClient.PostStream("BuildSalesByRepSummaryExcelReport", filter);
    }

    public async Task<Stream> BuildSalesByRepDetailExcelReport(CustomerSalesRepItemDetailFilter filter)
    {
        return await _httpClient.PostStream("BuildSalesByRepDetailExcelReport", filter);
    }

    public async Task<Stream> BuildCustomerBalanceSummaryExcelReport(CustomerBalanceReportFilter filter)
    {
        return await _httpClient.PostStream("BuildCustomerBalanceSummaryExcelReport", filter);
    }

    public async Task<Stream> BuildCustomerBalanceDetailExcelReport(CustomerBalanceDetailFilter filter)
    {
        // The balance summary export posts CustomerBalanceReportFilter. This detail export posts
        // CustomerBalanceDetailFilter, the filter of the detail rows, totals and mismatch checks
        // further down.
        return await _httpClient.PostStream("BuildCustomerBalanceDetailExcelReport", filter);
    }

    public async Task<Stream> BuildItemDetailByPAndLExcelReport(CustomerSalesRepItemDetailFilter filter)
    {
        return await _httpClient.PostStream("BuildItemDetailByPAndLExcelReport", filter);
    }

    public async Task<IList<CustomerSalesRepSummaryPaymentsListItemDto>> Search(
        CustomerSalesRepPaymentsSummaryFilter filter)
    {
        // The payments-by-sales-rep rows and their totals use endpoint names that begin
        // LoadPaymentsByCustomerSalesRep. The filter here is the payments filter, not the sales
        // filter of the related sales report.
        return (await _httpClient.PostList<CustomerSalesRepPaymentsSummaryFilter, CustomerSalesRepSummaryPaymentsListItemDto>(
            "LoadPaymentsByCustomerSalesRepSummary", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    // Summary payment totals come back as CustomerSalesRepSummaryPaymentsTotalDto, with a singular
    // Total, while the detail totals below use a Totals type.
    public async Task<CustomerSalesRepSummaryPaymentsTotalDto> LoadPaymentsByCustomerSalesRepSummaryReportTotals(CustomerSalesRepPaymentsSummaryFilter filter)
    {
        return await _httpClient.Post<CustomerSalesRepPaymentsSummaryFilter, CustomerSalesRepSummaryPaymentsTotalDto>(
            "LoadPaymentsByCustomerSalesRepSummaryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<IList<CustomerSalesRepDetailPaymentsListItemDto>> Search(
        CustomerSalesRepPaymentsDetailFilter filter)
    {
        return (await _httpClient.PostList<CustomerSalesRepPaymentsDetailFilter, CustomerSalesRepDetailPaymentsListItemDto>(
            "LoadPaymentsByCustomerSalesRepDetail", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<CustomerSalesRepDetailPaymentsTotalsDto> LoadPaymentsByCustomerSalesRepDetailReportTotals(CustomerSalesRepPaymentsDetailFilter filter)
    {
        return await _httpClient.Post<CustomerSalesRepPaymentsDetailFilter, CustomerSalesRepDetailPaymentsTotalsDto>(
            "LoadPaymentsByCustomerSalesRepDetailReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildPaymentsByCustomerSummaryExcelReport(CustomerSalesRepPaymentsSummaryFilter filter)
    {
        // The customer and rep summary exports post the same CustomerSalesRepPaymentsSummaryFilter
        // to different endpoints, so the grouping that comes back depends only on the endpoint.
        // The detail pair below works the same way.
        return await _httpClient.PostStream("BuildPaymentsByCustomerSummaryExcelReport", filter);
    }

    public async Task<Stream> BuildPaymentsByCustomerDetailExcelReport(CustomerSalesRepPaymentsDetailFilter filter)
    {
        return await _httpClient.PostStream("BuildPaymentsByCustomerDetailExcelReport", filter);
    }

    public async Task<Stream> BuildPaymentsByRepSummaryExcelReport(CustomerSalesRepPaymentsSummaryFilter filter)
    {
        return await _httpClient.PostStream("BuildPaymentsByRepSummaryExcelReport", filter);
    }

    public async Task<Stream> BuildPaymentsByRepDetailExcelReport(CustomerSalesRepPaymentsDetailFilter filter)
    {
        // ExportPaymentDetailsToCsvByRep near the end returns this workbook unchanged.
        return await _httpClient.PostStream("BuildPaymentsByRepDetailExcelReport", filter);
    }

    public async Task<IList<DailySalesSummaryListItemDto>> Search(DailySalesSummaryFilter filter)
    {
        return (await _httpClient.PostList<DailySalesSummaryFilter, DailySalesSummaryListItemDto>(
            "LoadDailySalesSummaryReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    // Daily sales summary totals are a single decimal, not a DTO, so the caller gets one number
    // for the whole filter.
    public async Task<decimal> LoadDailySalesSummaryReportTotals(DailySalesSummaryFilter filter)
    {
        return await _httpClient.Post<DailySalesSummaryFilter, decimal>(
            "LoadDailySalesSummaryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildDailySalesSummaryExcelReport(DailySalesSummaryFilter filter)
    {
        // ExportXlsDailySalesSummary near the end wraps this stream in an ExportedFile.
        return await _httpClient.PostStream("BuildDailySalesSummaryExcelReport", filter);
    }

    public async Task<Stream> BuildSalesSummaryExcelReport(SalesSummaryReportFilter filter)
    {
        // ExportSalesSummaryReport near the end returns this workbook.
        return await _httpClient.PostStream("BuildSalesSummaryExcelReport", filter);
    }

    public async Task<IList<ARSummaryInfoDto>> Search(ARSummaryFilter filter)
    {
        // The rows are copied with ToList, unlike most searches, which return the wrapper's List
        // directly.
        return  (await _httpClient.PostList<ARSummaryFilter, ARSummaryInfoDto>(
            "LoadARSummaryReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    // The grouped AR request uses the filter's general GetCancellationToken instead of the search
    // or counter token. Cancelling a search does not necessarily stop it.
    public async Task<IList<ARSummaryInfoDto>> LoadARSummaryReportGroup(ARSummaryFilter filter)
    {
        return  (await _httpClient.PostList<ARSummaryFilter, ARSummaryInfoDto>(
            "LoadARSummaryReportGroup", filter, false, filter.GetCancellationToken())).List.ToList();
    }

    public async Task<ARSummaryInfoDtoTotals> LoadARSummaryReportTotals(ARSummaryFilter filter)
    {
        // LoadARSummaryTotals near the end sets a caller's cancellation source as the counter
        // token and then calls here.
        return await _httpClient.Post<ARSummaryFilter, ARSummaryInfoDtoTotals>(
            "LoadARSummaryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildARAgingSummaryExcelReport(ARSummaryFilter filter)
    {
        return await _httpClient.PostStream("BuildARAgingSummaryExcelReport", filter);
    }

    public async Task<IList<SalesByItemDictionariesSummaryListItemDto>> Search(SalesByItemDictionariesSummaryFilter filter)
    {
        return (await _httpClient.PostList<SalesByItemDictionariesSummaryFilter, SalesByItemDictionariesSummaryListItemDto>(
            "LoadSalesByItemDictionariesSummary",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<SalesByItemDictionariesSummaryTotals> LoadSalesByItemDictionariesSummaryTotals(SalesByItemDictionariesSummaryFilter filter)
    {
        return await _httpClient.Post<SalesByItemDictionariesSummaryFilter, SalesByItemDictionariesSummaryTotals>(
            "LoadSalesByItemDictionariesSummaryTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildSalesByItemDictionariesSummaryExcelReport(SalesByItemDictionariesSummaryFilter filter)
    {
        // Two methods near the end read this export.
        // ExportExcelSalesByItemDictionariesSummaryReport uses a clone with StringIds set, and
        // LoadSalesByItemDictionariesSummaryReport uses the filter as given.
        return await _httpClient.PostStream("BuildSalesByItemDictionariesSummaryExcelReport", filter);
    }

    /// <summary>
    /// Same export, limited to the given row keys, which travel in the StringIds of a copy of the
    /// filter; the caller's filter is not changed.
    /// </summary>
    public async Task<Stream> ExportExcelSalesByItemDictionariesSummaryReport(SalesByItemDictionariesSummaryFilter filter, IList<string> ids)
    {
        // Setting StringIds on the caller's filter instead would make every later search, totals
        // and export call with that filter post the same keys.
        var exportFilter = OMS.Shared.Common.Extensions.ObjectExtensions.DeepClone(filter);
        // ids replaces any StringIds the clone held; a null list is assigned as null.
        exportFilter.StringIds = ids;
        return await BuildSalesByItemDictionariesSummaryExcelReport(exportFilter);
    }

    public async Task<IList<PaymentDailySummaryListItemDto>> Search(
        PaymentDailySummaryFilter filter)
    {
        return (await _httpClient.PostList<PaymentDailySummaryFilter, PaymentDailySummaryListItemDto>(
            "LoadPaymentDailySummaryReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<decimal> LoadDailyPaymentSummaryReportTotals(PaymentDailySummaryFilter filter)
    {
        // The endpoint is LoadPaymentDailySummaryReportTotals, while the method name says
        // DailyPayment. LoadPaymentDailySummaryTotals near the end calls this after setting a
        // counter source.
        return await _httpClient.Post<PaymentDailySummaryFilter, decimal>(
            "LoadPaymentDailySummaryReportTotals",
            filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildDailyPaymentSummaryExcelReport(PaymentDailySummaryFilter filter)
    {
        // The export name also puts the words in a different order (DailyPaymentSummary) from the
        // rows endpoint LoadPaymentDailySummaryReport.
        return await _httpClient.PostStream("BuildDailyPaymentSummaryExcelReport", filter);
    }

    public async Task<IList<PaymentsByPaymentTypeListItemDto>> Search(
        PaymentsByPaymentTypeReportFilter filter)
    {
        return (await _httpClient.PostList<PaymentsByPaymentTypeReportFilter, PaymentsByPaymentTypeListItemDto>(
            "LoadPaymentsByPaymentTypeReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<decimal> LoadPaymentsByPaymentTypeReportTotals(PaymentsByPaymentTypeReportFilter filter)
    {
        return await _httpClient.Post<PaymentsByPaymentTypeReportFilter, decimal>(
            "LoadPaymentsByPaymentTypeReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildPaymentsByPaymentTypeExcelReport(PaymentsByPaymentTypeReportFilter filter)
    {
        return await _httpClient.PostStream("BuildPaymentsByPaymentTypeExcelReport", filter);
    }

    public async Task<Stream> BuildPaymentsGroupedByPaymentTypeExcelReport(PaymentsByPaymentTypeReportFilter filter)
    {
        // The plain and grouped payment-type exports post the same filter and differ here only in
        // endpoint.
        return await _httpClient.PostStream("BuildPaymentsGroupedByPaymentTypeExcelReport", filter);
    }

    public async Task<IList<BillsByVendorSummaryListItemDto>> Search(
        BillsByVendorSummaryFilter filter)
    {
        return (await _httpClient.PostList<BillsByVendorSummaryFilter, BillsByVendorSummaryListItemDto>(
            "LoadBillsByVendorSummaryReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<BillsByVendorReportTotalsDto> LoadBillsByVendorSummaryReportTotals(BillsByVendorSummaryFilter filter)
    {
        return await _httpClient.Post<BillsByVendorSummaryFilter, BillsByVendorReportTotalsDto>(
            "LoadBillsByVendorSummaryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildBillsByVendorSummaryExcelReport(BillsByVendorSummaryFilter filter)
    {
        return await _httpClient.PostStream("BuildBillsByVendorSummaryExcelReport", filter);
    }

    public async Task<IList<BillsByVendorDetailListItemDto>> Search(
        BillsByVendorDetailFilter filter)
    {
        return (await _httpClient.PostList<BillsByVendorDetailFilter, BillsByVendorDetailListItemDto>(
            "LoadBillsByVendorDetailReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    // Bills by vendor summary and detail return different totals types,
    // BillsByVendorReportTotalsDto and BillsByVendorDetailTotalsDto, so code that shows totals for
    // one cannot take the other's result.
    public async Task<BillsByVendorDetailTotalsDto> LoadBillsByVendorDetailReportTotals(BillsByVendorDetailFilter filter)
    {
        return await _httpClient.Post<BillsByVendorDetailFilter, BillsByVendorDetailTotalsDto>(
            "LoadBillsByVendorDetailReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildBillsByVendorDetailExcelReport(BillsByVendorDetailFilter filter)
    {
        return await _httpClient.PostStream("BuildBillsByVendorDetailExcelReport", filter);
    }

    public async Task<IList<PaymentByVendorSummaryListItemDto>> Search(
        PaymentByVendorSummaryFilter filter)
    {
        return (await _httpClient.PostList<PaymentByVendorSummaryFilter, PaymentByVendorSummaryListItemDto>(
            "LoadPaymentsByVendorSummaryReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    // Vendor payment totals are single decimals for both summary and detail. The rows endpoints
    // say Payments while the filter types say Payment.
    public async Task<decimal> LoadPaymentsByVendorSummaryReportTotals(PaymentByVendorSummaryFilter filter)
    {
        return await _httpClient.Post<PaymentByVendorSummaryFilter, decimal>(
            "LoadPaymentsByVendorSummaryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildPaymentsByVendorSummaryExcelReport(PaymentByVendorSummaryFilter filter)
    {
        return await _httpClient.PostStream("BuildPaymentsByVendorSummaryExcelReport", filter);
    }

    public async Task<IList<PaymentByVendorDetailListItemDto>> Search(
        PaymentByVendorDetailFilter filter)
    {
        return (await _httpClient.PostList<PaymentByVendorDetailFilter, PaymentByVendorDetailListItemDto>(
            "LoadPaymentsByVendorDetailReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<decimal> LoadPaymentsByVendorDetailReportTotals(PaymentByVendorDetailFilter filter)
    {
        return await _httpClient.Post<PaymentByVendorDetailFilter, decimal>(
            "LoadPaymentsByVendorDetailReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildPaymentsByVendorDetailExcelReport(PaymentByVendorDetailFilter filter)
    {
        // Export(PaymentByVendorDetailFilter) near the end returns this workbook unchanged.
        return await _httpClient.PostStream("BuildPaymentsByVendorDetailExcelReport", filter);
    }

    public async Task<IList<PaymentDailySummaryVendorListItemDto>> Search(
        PaymentDailySummaryVendorFilter filter)
    {
        // The rows endpoint LoadPaymentDailyVendorSummaryReport puts Vendor after Daily, while the
        // filter and row types put it at the end.
        return (await _httpClient.PostList<PaymentDailySummaryVendorFilter, PaymentDailySummaryVendorListItemDto>(
            "LoadPaymentDailyVendorSummaryReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<decimal> LoadPaymentDailyVendorSummaryReportTotals(PaymentDailySummaryVendorFilter filter)
    {
        return await _httpClient.Post<PaymentDailySummaryVendorFilter, decimal>(
            "LoadPaymentDailyVendorSummaryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildPaymentDailyVendorSummaryExcelReport(PaymentDailySummaryVendorFilter filter)
    {
        return await _httpClient.PostStream("BuildPaymentDailyVendorSummaryExcelReport", filter);
    }

    public async Task<IList<ItemReceiptSummaryListItemDto>> Search(
        ItemReceiptSummaryFilter filter)
    {
        // The endpoints say ItemReceipts, plural, while the filter and row types say ItemReceipt.
        return (await _httpClient.PostList<ItemReceiptSummaryFilter, ItemReceiptSummaryListItemDto>(
            "LoadItemReceiptsSummaryReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<ItemReceiptsSummaryReportTotalsDto> LoadItemReceiptsSummaryReportTotals(ItemReceiptSummaryFilter filter)
    {
        return await _httpClient.Post<ItemReceiptSummaryFilter, ItemReceiptsSummaryReportTotalsDto>(
            "LoadItemReceiptsSummaryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildItemReceiptsSummaryExcelReport(ItemReceiptSummaryFilter filter)
    {
        return await _httpClient.PostStream("BuildItemReceiptsSummaryExcelReport", filter);
    }

    public async Task<IList<ItemReceiptDetailListItemDto>> Search(
        ItemReceiptDetailFilter filter)
    {
        return (await _httpClient.PostList<ItemReceiptDetailFilter, ItemReceiptDetailListItemDto>(
            "LoadItemReceiptsDetailReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    // Receipt detail totals are a single decimal, while the summary totals just above come back as
    // ItemReceiptsSummaryReportTotalsDto.
    public async Task<decimal> LoadItemReceiptsDetailReportTotals(ItemReceiptDetailFilter filter)
    {
        return await _httpClient.Post<ItemReceiptDetailFilter, decimal>(
            "LoadItemReceiptsDetailReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildItemReceiptsDetailExcelReport(ItemReceiptDetailFilter filter)
    {
        return await _httpClient.PostStream("BuildItemReceiptsDetailExcelReport", filter);
    }

    public async Task<IList<SltSummaryListItemDto>> Search(SltSummaryReportFilter filter)
    {
        // The Slt summary and detail reports have rows and an export only. Nothing here reads
        // their counter tokens.
        return (await _httpClient.PostList<SltSummaryReportFilter, SltSummaryListItemDto>(
            "LoadSltSummaryReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<Stream> BuildSltSummaryExcelReport(SltSummaryReportFilter filter)
    {
        return await _httpClient.PostStream("BuildSltSummaryExcelReport", filter);
    }

    public async Task<IList<SltDetailListItemDto>> Search(SltDetailReportFilter filter)
    {
        return (await _httpClient.PostList<SltDetailReportFilter, SltDetailListItemDto>(
            "LoadSltDetailReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<Stream> BuildSltDetailExcelReport(SltDetailReportFilter filter)
    {
        return await _httpClient.PostStream("BuildSltDetailExcelReport", filter);
    }

    public async Task<IList<DraftOpenPOReportListItemDto>> Search(DraftOpenPOReportFilter filter)
    {
        return (await _httpClient.PostList<DraftOpenPOReportFilter, DraftOpenPOReportListItemDto>(
            "LoadDraftOpenPOReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<DraftOpenPOReportTotalsDto> LoadDraftOpenPOReportTotals(DraftOpenPOReportFilter filter)
    {
        return await _httpClient.Post<DraftOpenPOReportFilter, DraftOpenPOReportTotalsDto>(
            "LoadDraftOpenPOReportTotals",
            filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildDraftOpenPOExcelReport(DraftOpenPOReportFilter filter)
    {
        return await _httpClient.PostStream("BuildDraftOpenPOExcelReport", filter);
    }

    public async Task<IList<PORequestReportListItemDto>> Search(PORequestReportFilter filter)
    {
        return (await _httpClient.PostList<PORequestReportFilter, PORequestReportListItemDto>(
            "LoadPORequestReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<PORequestReportTotalsDto> LoadPORequestReportTotals(PORequestReportFilter filter)
    {
        return await _httpClient.Post<PORequestReportFilter, PORequestReportTotalsDto>(
            "LoadPORequestReportTotals",
            filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    // ExportExcel(ids, filter) near the end posts a deep clone of the filter, with Ids set, to
    // this endpoint.
    public async Task<Stream> BuildPORequestExcelReport(PORequestReportFilter filter)
    {
        return await _httpClient.PostStream("BuildPORequestExcelReport", filter);
    }

    public async Task<IList<DraftOpenSOReportListItemDto>> Search(DraftOpenSOReportFilter filter)
    {
        return (await _httpClient.PostList<DraftOpenSOReportFilter, DraftOpenSOReportListItemDto>(
            "LoadDraftOpenSOReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<DraftOpenSOReportTotalsDto> LoadDraftOpenSOReportTotals(DraftOpenSOReportFilter filter)
    {
        return await _httpClient.Post<DraftOpenSOReportFilter, DraftOpenSOReportTotalsDto>(
            "LoadDraftOpenSOReportTotals",
            filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildDraftOpenSaleOrdersExcelReport(DraftOpenSOReportFilter filter)
    {
        // The export says DraftOpenSaleOrders while the rows and totals say DraftOpenSO.
        // GetDraftOpenSORExcel near the end copies this workbook into a stream.
        return await _httpClient.PostStream("BuildDraftOpenSaleOrdersExcelReport", filter);
    }

    // No totals or export method exists here for delete logs; only rows are loaded.
    public async Task<IList<OrderDeleteLogsReportListItemDto>> Search(
        OrderDeleteLogsReportFilter filter)
    {
        return (await _httpClient.PostList<OrderDeleteLogsReportFilter, OrderDeleteLogsReportListItemDto>("LoadOrderDeleteLogsReport", filter, false,
            filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<IList<QbCustomerTransactionListDto>> Search(
        QbCustomerTransactionReportFilter filter)
    {
        // Qb transaction searches copy their rows with ToList, like the AR summary search.
        return  (await _httpClient.PostList<QbCustomerTransactionReportFilter, QbCustomerTransactionListDto>("LoadQbCustomerTransactionReport", filter, false,
                filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    public async Task<IList<QbVendorTransactionReportListDto>> Search(
        QbVendorTransactionReportFilter filter)
    {
        return  (await _httpClient.PostList<QbVendorTransactionReportFilter, QbVendorTransactionReportListDto>("LoadQbVendorTransactionReport", filter, false,
                filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    public async Task<Stream> BuildQbVendorTransactionExcelReport(QbVendorTransactionReportFilter filter)
    {
        // The Qb vendor and customer transaction exports each post their own filter type.
        // Export(QbVendorTransactionReportFilter, ...) near the end returns the vendor one
        // unchanged.
        return await _httpClient.PostStream("BuildQbVendorTransactionExcelReport", filter);
    }

    public async Task<Stream> BuildQbCustomerTransactionExcelReport(QbCustomerTransactionReportFilter filter)
    {
        return await _httpClient.PostStream("BuildQbCustomerTransactionExcelReport", filter);
    }

    // The endpoint name begins with Search, not Load. It is kept as the server exposes it.
    public async Task<IList<DailyTransactionReportListItemDto>> Search(DailyTransactionReportFilter filter)
    {
        return (await _httpClient.PostList<DailyTransactionReportFilter, DailyTransactionReportListItemDto>(
            "SearchDailyTransactionReports", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<Stream> BuildQbCustomerExcelReport(QbCustomerReportFilter filter)
    {
        // GetQbCustomerReportExcel just below sends a copy of the filter, with Ids set, to this
        // endpoint.
        return await _httpClient.PostStream("BuildQbCustomerExcelReport", filter);
    }

    /// <summary>
    /// Excel export of the QB customer report (BuildQbCustomerExcelReport) for the given rows; the
    /// current filter is sent with the ids, so an empty id list exports what the filter finds.
    /// </summary>
    public async Task<Stream> GetQbCustomerReportExcel(IList<long> ids, QbCustomerReportFilter filter)
    {
        // Ids is set on the result of filter.Copy(), and that result, not the caller's filter, is
        // what gets posted.
        var exportFilter = filter.Copy();
        exportFilter.Ids = ids;
        return await BuildQbCustomerExcelReport(exportFilter);
    }

    public Task<Stream> BuildDailyTransactionExcelReport(DailyTransactionFilter filter)
    {
        // DailyTransactionFilter is posted by seven requests: the daily transactions rows, the
        // daily sales totals overload, this export, the daily store summary and sales by store
        // exports, and their two totals calls.
        return _httpClient.PostStream("BuildDailyTransactionExcelReport", filter);
    }

    public async Task<IList<InventoryDetailsReportListItemDto>> Search(
        InventoryDetailsReportFilter filter)
    {
        // Inventory details have rows and an export only. The export below returns the task from
        // PostStream without awaiting it.
        return (await _httpClient.PostList<InventoryDetailsReportFilter, InventoryDetailsReportListItemDto>(
            "LoadInventoryDetailsReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public Task<Stream> BuildInventoryDetailsExcelReport(InventoryDetailsReportFilter filter)
    {
        return _httpClient.PostStream("BuildInventoryDetailsExcelReport", filter);
    }

    public async Task<IList<PurchaseOrderItemsReportListItemDto>> Search(
        PurchaseOrderItemsReportFilter filter)
    {
        // Purchase order item rows follow the same pattern: rows under the search token and an
        // export that takes no token.
        return (await _httpClient.PostList<PurchaseOrderItemsReportFilter, PurchaseOrderItemsReportListItemDto>(
            "LoadPurchaseOrderItemsReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public Task<Stream> BuildPurchaseOrderItemsExcelReport(PurchaseOrderItemsReportFilter filter)
    {
        return _httpClient.PostStream("BuildPurchaseOrderItemsExcelReport", filter);
    }

    public async Task<IList<InventoryValuationSummaryListItemDto>> Search(
        InventoryValuationReportFilter filter)
    {
        return (await _httpClient.PostList<InventoryValuationReportFilter, InventoryValuationSummaryListItemDto>("LoadInventoryValuationSummaryReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<InventoryValuationReportTotals> LoadInventoryValuationSummaryReportTotals(InventoryValuationReportFilter filter)
    {
        // InventoryValuationReportTotals is also returned by LoadInventoryValuationDetailTotals
        // for the detail filter, so summary and detail totals share one shape.
        return await _httpClient.Post<InventoryValuationReportFilter, InventoryValuationReportTotals>("LoadInventoryValuationSummaryReportTotals",
            filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public Task<Stream> BuildInventoryValuationSummaryExcelReport(InventoryValuationReportFilter filter)
    {
        return _httpClient.PostStream("BuildInventoryValuationSummaryExcelReport", filter);
    }

    public async Task<IList<StoreValuationReportDto>> Search(
        StoreValuationReportFilter filter)
    {
        // The store valuation rows endpoint is LoadStoreValuationSummaryReport, with one Store.
        // The totals method name below has a second Store that its endpoint does not.
        return (await _httpClient.PostList<StoreValuationReportFilter, StoreValuationReportDto>("LoadStoreValuationSummaryReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<StoreValuationReportTotalsDto> LoadStoreValuationStoreSummaryReportTotals(StoreValuationReportFilter filter)
    {
        return await _httpClient.Post<StoreValuationReportFilter, StoreValuationReportTotalsDto>("LoadStoreValuationSummaryReportTotals",
            filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public Task<Stream> BuildStoreValuationSummaryExcelReport(StoreValuationReportFilter filter)
    {
        return _httpClient.PostStream("BuildStoreValuationSummaryExcelReport", filter);
    }

    /// <summary>
    /// The store valuation summary Excel export as bytes (the file of BuildStoreValuationSummaryExcelReport).
    /// </summary>
    public async Task<byte[]> ExportStoreValuationStoreSummaryReport(StoreValuationReportFilter filter)
    {
        // await using disposes the server stream when the method ends, after its bytes have been
        // copied out.
        await using var source = await BuildStoreValuationSummaryExcelReport(filter);
        // The whole workbook is buffered in memory. For a 2 MB file, the MemoryStream holds 2 MB
        // and ToArray returns a second 2 MB array before the buffer is released.
        using var buffer = new MemoryStream();
        await source.CopyToAsync(buffer);
        // ToArray copies the whole buffer whatever the current position, so no rewind is needed
        // after CopyToAsync leaves the position at the end.
        return buffer.ToArray();
    }

    public async Task<IList<InventoryValuationDetailListItemDto>> Search(
        InventoryValuationDetailReportFilter filter)
    {
        return (await _httpClient.PostList<InventoryValuationDetailReportFilter, InventoryValuationDetailListItemDto>("LoadInventoryValuationDetailReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<InventoryValuationReportTotals> LoadInventoryValuationDetailTotals(InventoryValuationDetailReportFilter filter)
    {
        return await _httpClient.Post<InventoryValuationDetailReportFilter, InventoryValuationReportTotals>("LoadInventoryValuationDetailTotals",
            filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public Task<Stream> BuildInventoryValuationDetailExcelReport(InventoryValuationDetailReportFilter filter)
    {
        return _httpClient.PostStream("BuildInventoryValuationDetailExcelReport", filter);
    }

    public async Task<IList<NegativeInventoryReportListItemDto>> Search(
        NegativeInventoryReportFilter filter)
    {
        // Negative inventory has rows and an export only. The rows come from the wrapper's List
        // without copying.
        return (await _httpClient.PostList<NegativeInventoryReportFilter, NegativeInventoryReportListItemDto>("LoadNegativeInventoryReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public Task<Stream> BuildNegativeInventoryExcelReport(NegativeInventoryReportFilter filter)
    {
        return _httpClient.PostStream("BuildNegativeInventoryExcelReport", filter);
    }

    public async Task<IList<CustomerBalanceDetailReportItemDto>>
        Search(CustomerBalanceDetailFilter filter)
    {
        // Customer balance detail rows are copied with ToList, as are the two mismatch lists and
        // the recalculation result below.
        return (await _httpClient.PostList<CustomerBalanceDetailFilter, CustomerBalanceDetailReportItemDto>("LoadCustomerBalanceDetailReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    public async Task<CustomerTransactionBalancesDto> LoadCustomerBalanceDetailReportTotals(CustomerBalanceDetailFilter filter)
    {
        // The totals come back as CustomerTransactionBalancesDto and are read under the counter
        // token, not the search token that the mismatch calls share with the rows.
        return await _httpClient.Post<CustomerBalanceDetailFilter, CustomerTransactionBalancesDto>(
            "LoadCustomerBalanceDetailReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    // Mismatch checks share the search token with the balance detail rows, so a new search aborts
    // them too.
    public async Task<IList<CustomerBalanceMismatchDto>> LoadCustomerBalanceMismatches(CustomerBalanceDetailFilter filter)
    {
        return (await _httpClient.PostList<CustomerBalanceDetailFilter, CustomerBalanceMismatchDto>("LoadCustomerBalanceMismatches",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    public async Task<IList<CustomerBalanceDocumentMismatchDto>> LoadCustomerBalanceDocumentMismatches(CustomerBalanceDetailFilter filter)
    {
        // Document mismatches come from their own endpoint and DTO, separate from
        // LoadCustomerBalanceMismatches, although both post the same filter. Getting both takes
        // two requests.
        return (await _httpClient.PostList<CustomerBalanceDetailFilter, CustomerBalanceDocumentMismatchDto>("LoadCustomerBalanceDocumentMismatches",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    // This runs a recalculation on the server, not just a read, and it returns the mismatches left
    // afterwards. It is cancelled through the search token like a plain search. A request
    // cancelled mid-way may still have been applied on the server.
    public async Task<IList<CustomerBalanceMismatchDto>> RecalculateAndCheckCustomerBalance(CustomerBalanceDetailFilter filter)
    {
        return (await _httpClient.PostList<CustomerBalanceDetailFilter, CustomerBalanceMismatchDto>(
            "RecalculateAndCheckCustomerBalance", filter, false,
            filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    public async Task<IList<APSummaryReportDto>>
        Search(APSummaryFilter filter)
    {
        return (await _httpClient.PostList<APSummaryFilter, APSummaryReportDto>(
            "LoadAPSummaryReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<APSummaryReportTotals> LoadAPSummaryReportTotals(APSummaryFilter filter)
    {
        return await _httpClient.Post<APSummaryFilter, APSummaryReportTotals>(
            "LoadAPSummaryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public Task<Stream> BuildAccountPayableAgingSummaryExcelReport(APSummaryFilter filter)
    {
        // The export is named AccountPayableAging while the rows and totals say APSummary. All
        // three post APSummaryFilter.
        return _httpClient.PostStream("BuildAccountPayableAgingSummaryExcelReport", filter);
    }

    // This works on the vendor filter's counter token. No matching row search for VendorFilter is
    // in this class.
    public async Task<decimal> LoadVendorBalanceSummaryReportTotals(VendorFilter filter)
    {
        return await _httpClient.Post<VendorFilter, decimal>(
            "LoadVendorBalanceSummaryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildVendorBalanceSummaryExcelReport(VendorFilter filter)
    {
        // The summary export posts VendorFilter. The detail export just below posts
        // VendorTransactionFilter, the filter of the vendor balance detail rows and totals further
        // down.
        return await _httpClient.PostStream("BuildVendorBalanceSummaryExcelReport", filter);
    }

    public Task<Stream> BuildVendorBalanceDetailExcelReport(VendorTransactionFilter filter)
    {
        return _httpClient.PostStream("BuildVendorBalanceDetailExcelReport", filter);
    }

    public async Task<IList<InventoryAgingSummaryReportItemDto>>
        Search(InventoryAgingSummaryReportFilter filter)
    {
        return (await _httpClient.PostList<InventoryAgingSummaryReportFilter, InventoryAgingSummaryReportItemDto>(
            "LoadInventoryAgingSummaryReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<InventoryAgingReportTotalsDto> LoadInventoryAgingSummaryTotals(InventoryAgingSummaryReportFilter filter)
    {
        return await _httpClient.Post<InventoryAgingSummaryReportFilter, InventoryAgingReportTotalsDto>(
            "LoadInventoryAgingSummaryTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public Task<Stream> BuildInventoryAgingSummaryExcelReport(InventoryAgingSummaryReportFilter filter)
    {
        return _httpClient.PostStream("BuildInventoryAgingSummaryExcelReport", filter);
    }

    public async Task<IList<InventoryAgingDetailReportItemDto>>
        Search(InventoryAgingDetailReportFilter filter)
    {
        return (await _httpClient.PostList<InventoryAgingDetailReportFilter, InventoryAgingDetailReportItemDto>("LoadInventoryAgingDetailReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<InventoryAgingReportTotalsDto> LoadInventoryAgingDetailTotals(InventoryAgingDetailReportFilter filter)
    {
        // Aging summary and detail totals both return InventoryAgingReportTotalsDto, each from its
        // own endpoint and with its own filter type.
        return await _httpClient.Post<InventoryAgingDetailReportFilter, InventoryAgingReportTotalsDto>(
            "LoadInventoryAgingDetailTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public Task<Stream> BuildInventoryAgingDetailExcelReport(InventoryAgingDetailReportFilter filter)
    {
        return _httpClient.PostStream("BuildInventoryAgingDetailExcelReport", filter);
    }

    public async Task<IList<VendorBalanceDetailReportItemDto>> Search(
        VendorTransactionFilter filter)
    {
        // These vendor balance detail rows pair with BuildVendorBalanceDetailExcelReport above;
        // both post VendorTransactionFilter.
        return (await _httpClient.PostList<VendorTransactionFilter, VendorBalanceDetailReportItemDto>(
            "LoadVendorBalanceDetailReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<VendorBalanceDetailReportTotals> LoadVendorBalanceDetailReportTotals(VendorTransactionFilter filter)
    {
        return await _httpClient.Post<VendorTransactionFilter, VendorBalanceDetailReportTotals>(
            "LoadVendorBalanceDetailReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    // The customer transaction filter is mapped to the server contract first. Only the mapped
    // object is posted, so fields the mapper drops never reach the export.
    public async Task<Stream> BuildCustomerTransactionListExcelReport(CustomerTransactionFilterModel filter)
    {
        var csFilter = _customerMapper.MapFilter(filter);

        return await _httpClient.PostStream("BuildCustomerTransactionListExcelReport", csFilter);
    }

    public async Task<IList<InventoryCostManagementItemDto>>
        Search(InventoryCostManagementReportFilter filter)
    {
        // Cost management has rows and an export only. Like the other inventory reports, the rows
        // are returned without copying.
        return (await _httpClient.PostList<InventoryCostManagementReportFilter, InventoryCostManagementItemDto>(
            "LoadInventoryCostManagementReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<Stream> BuildInventoryCostManagementExcelReport(InventoryCostManagementReportFilter filter)
    {
        return await _httpClient.PostStream("BuildInventoryCostManagementExcelReport", filter);
    }

    // The close-register data source is built from the DTO alone, with no filter and no
    // cancellation.
    public async Task<CashRegisterDataSourceRow> CreateCloseCashRegisterDataSource(CloseCashRegisterDto model)
    {
        return await _httpClient.Post<CloseCashRegisterDto, CashRegisterDataSourceRow>(
            "CreateCloseCashRegisterDataSource", model);
    }

    public async Task<IList<QbChartOfAccountReportListDto>> Search(
        QbChartOfAccountReportFilter filter)
    {
        return  (await _httpClient.PostList<QbChartOfAccountReportFilter, QbChartOfAccountReportListDto>("LoadQbChartOfAccountReport", filter, false,
                filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    public async Task<Stream> BuildQbChartOfAccountExcelReport(QbChartOfAccountReportFilter filter)
    {
        return await _httpClient.PostStream("BuildQbChartOfAccountExcelReport", filter);
    }

    public async Task<IList<QbItemReportListDto>> Search(QbItemReportFilter filter)
    {
        return  (await _httpClient.PostList<QbItemReportFilter, QbItemReportListDto>("LoadQbItemReport", filter, false,
            filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    public async Task<Stream> BuildQbItemReport(QbItemReportFilter filter)
    {
        // Unlike most exports, the endpoint name BuildQbItemReport has no Excel in it, yet it goes
        // through PostStream and returns a file like the rest.
        return await _httpClient.PostStream("BuildQbItemReport", filter);
    }

    public async Task<IList<QbCustomerListDto>> Search(QbCustomerReportFilter filter)
    {
        return  (await _httpClient.PostList<QbCustomerReportFilter, QbCustomerListDto>("LoadQbCustomerReport", filter, false,
                filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    public async Task<IList<QbVendorListDto>> Search(QbVendorReportFilter filter)
    {
        return  (await _httpClient.PostList<QbVendorReportFilter, QbVendorListDto>("LoadQbVendorReport", filter, false,
                filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    public async Task<Stream> BuildQbVendorExcelReport(QbVendorReportFilter filter)
    {
        // CallController near the end routes any Stream request whose model is a
        // QbVendorReportFilter here, whatever controller and action it was given.
        return await _httpClient.PostStream("BuildQbVendorExcelReport", filter);
    }

    public async Task<IList<DailyTransactionListItemDto>> Search(
        DailyTransactionFilter filter)
    {
        // The rows endpoint is LoadDailyTransactions, which differs from
        // SearchDailyTransactionReports, the endpoint of the DailyTransactionReportFilter overload
        // above.
        return (await _httpClient.PostList<DailyTransactionFilter, DailyTransactionListItemDto>(
            "LoadDailyTransactions",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<IList<VoucherHistoryListItemDto>> Search(VoucherHistoryFilter filter)
    {
        return (await _httpClient.PostList<VoucherHistoryFilter, VoucherHistoryListItemDto>(
            "LoadVoucherHistoryReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<VoucherHistoryReportTotalsDto> LoadVoucherHistoryReportTotals(VoucherHistoryFilter filter)
    {
        return await _httpClient.Post<VoucherHistoryFilter, VoucherHistoryReportTotalsDto>(
            "LoadVoucherHistoryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildVoucherHistoryExcelReport(VoucherHistoryFilter filter)
    {
        return await _httpClient.PostStream("BuildVoucherHistoryExcelReport", filter);
    }

    // Ids are wrapped in IdsModel because the endpoint expects an object body, not a bare array.
    public async Task<IList<ProductionAssemblyLabelDataSourceRow>> CreateProductionAssemblyLabelsDataSources(IList<long> itemIds)
    {
        return (await _httpClient.PostList<IdsModel, ProductionAssemblyLabelDataSourceRow>(
            "CreateProductionAssemblyLabelsDataSources", new IdsModel { Ids = itemIds })).List.ToList();
    }

    public async Task<IList<ProductionAssemblyLabelDataSourceRow>> CreateProductionMarkerLabelSheetDataSources(ProductionMarkerLabelSheetRequestModel model)
    {
        // The marker label sheet returns the same ProductionAssemblyLabelDataSourceRow type as the
        // assembly labels above, copied into a new list. Its request model is posted as given.
        return (await _httpClient.PostList<ProductionMarkerLabelSheetRequestModel, ProductionAssemblyLabelDataSourceRow>(
            "CreateProductionMarkerLabelSheetDataSources", model)).List.ToList();
    }

    // The purchase-order and item-receipt variants return label rows paired with quantities
    // instead of plain label rows.
    public async Task<IList<ProductionAssemblyLabelQtyDataSourcesModel>> CreateProductionAssemblyLabelsByPurchaseOrderIdsDataSources(IList<long> purchaseOrderIds)
    {
        return (await _httpClient.PostList<IdsModel, ProductionAssemblyLabelQtyDataSourcesModel>(
            "CreateProductionAssemblyLabelsByPurchaseOrderIdsDataSources", new IdsModel { Ids = purchaseOrderIds })).List.ToList();
    }

    public async Task<IList<ProductionAssemblyLabelQtyDataSourcesModel>> CreateProductionAssemblyLabelsByItemReceiptIdsDataSources(IList<long> itemReceiptIds)
    {
        return (await _httpClient.PostList<IdsModel, ProductionAssemblyLabelQtyDataSourcesModel>(
            "CreateProductionAssemblyLabelsByItemReceiptIdsDataSources", new IdsModel { Ids = itemReceiptIds })).List.ToList();
    }

    // The local time zone's standard name is sent as text, so the server groups the period by that
    // zone. PeriodBefore carries the number of earlier periods to compare. The standard name is
    // sent even while daylight time is in effect.
    public async Task<Stream> BuildRevenueBlockInfoDetailExcelReport(DashboardBlockParamsModel param, int period)
    {
        var model = new DashboardGroupBlockParamDetailModel
        {
            Param = param,
            TimeZone = TimeZoneHelper.LocalTimeZone.StandardName,
            PeriodBefore = period
        };

        return await _httpClient.PostStream("BuildRevenueBlockInfoDetailExcelReport", model);
    }

    public async Task<Stream> BuildTransactionsForDepositExcelReport(DepositFilter filter)
    {
        // The deposit transactions export is the only call here that takes a DepositFilter.
        return await _httpClient.PostStream("BuildTransactionsForDepositExcelReport", filter);
    }

    public async Task<Stream> BuildDailyStoreSummaryExcelReport(DailyTransactionFilter filter)
    {
        return await _httpClient.PostStream("BuildDailyStoreSummaryExcelReport", filter);
    }

    public async Task<Stream> BuildSalesByStoreSummaryExcelReport(DailyTransactionFilter filter)
    {
        return await _httpClient.PostStream("BuildSalesByStoreSummaryExcelReport", filter);
    }

    public async Task<Stream> GetDailyStoreSalesOverviewExcelFile(DailySoldByStoreOverviewExportRequest request)
    {
        // Takes a dedicated export request object, not the DailyTransactionFilter that the
        // neighbouring store exports post.
        return await _httpClient.PostStream("GetDailyStoreSalesOverviewExcelFile", request);
    }

    public async Task<SalesByStoreSummaryTotals> LoadSalesByStoreSummaryTotals(DailyTransactionFilter filter)
    {
        // Sales by store totals and the daily store totals further down read the counter token of
        // the same DailyTransactionFilter, so cancelling that source stops both.
        return await _httpClient.Post<DailyTransactionFilter, SalesByStoreSummaryTotals>
            ("LoadSalesByStoreSummaryTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    // The awaited result is kept in a local before returning List. The behaviour is the same as
    // the inline form used elsewhere.
    public async Task<IList<InventoryItemScanLogReportListItemDto>>
        Search(InventoryItemScanLogReportFilter filter)
    {
        var items = await _httpClient.PostList<InventoryItemScanLogReportFilter, InventoryItemScanLogReportListItemDto>(
            "LoadInventoryItemScanLogReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None);
        return items.List;
    }

    public Task<Stream> BuildItemScanLogExcelReportAsync(InventoryItemScanLogReportFilter filter)
    {
        // The endpoint drops both Async and the Inventory prefix: BuildItemScanLogExcelReport.
        return _httpClient.PostStream("BuildItemScanLogExcelReport", filter);
    }

    public async Task<InventoryItemScanLogReportTotals> LoadInventoryItemScanLogReportTotalAsync(InventoryItemScanLogReportFilter filter)
    {
        // The endpoint and the method both say Total, singular, and the call returns one
        // InventoryItemScanLogReportTotals object.
        return await _httpClient.Post<InventoryItemScanLogReportFilter, InventoryItemScanLogReportTotals>(
            "LoadInventoryItemScanLogReportTotal", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<IList<ExpirationDateReportItemDto>> Search(
        ExpirationDateReportFilter filter)
    {
        var items = await _httpClient.PostList<ExpirationDateReportFilter, ExpirationDateReportItemDto>(
            "LoadExpirationDateReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None);
        return items.List;
    }

    public Task<Stream> BuildExpirationDateReportExcelReportAsync(ExpirationDateReportFilter filter)
    {
        // ExportExpirationDateReportToDocument near the end reaches a third endpoint with the same
        // filter, adding a column list and a PDF flag.
        return _httpClient.PostStream("BuildExpirationDateReportExcelReport", filter);
    }

    // PDF and Excel come from separate endpoints with the same filter.
    public Task<Stream> BuildExpirationDateReportPdfReportAsync(ExpirationDateReportFilter filter)
    {
        return _httpClient.PostStream("BuildExpirationDateReportPdfReport", filter);
    }

    public async Task<DailyStoreSummaryTotals> LoadDailyStoreSummaryTotals(DailyTransactionFilter filter)
    {
        return await _httpClient.Post<DailyTransactionFilter, DailyStoreSummaryTotals>("LoadDailyStoreSummaryTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<IList<MerchantLogReportListItemDto>>
        Search(MerchantLogReportFilter filter)
    {
        var items = await _httpClient.PostList<MerchantLogReportFilter, MerchantLogReportListItemDto>("LoadMerchantLogReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None);
        return items.List;
    }

    public async Task<MerchantLogReportTotals> LoadMerchantLogReportTotalAsync(MerchantLogReportFilter filter)
    {
        return await _httpClient.Post<MerchantLogReportFilter, MerchantLogReportTotals>(
            "LoadMerchantLogReportTotal", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    // No cancellation token is passed here, unlike the other totals calls. A superseded request
    // for these totals runs to completion.
    public async Task<MerchantOnlineTransactionsReportTotals> LoadMerchantOnlineTransactionsReportTotalAsync(MerchantOnlineTransactionsReportFilter filter)
    {
        return await _httpClient.Post<MerchantOnlineTransactionsReportFilter, MerchantOnlineTransactionsReportTotals>(
            "LoadMerchantOnlineTransactionsReportTotal", filter);
    }

    public Task<Stream> BuildMerchantLogExcelReportAsync(MerchantLogReportFilter filter)
    {
        // LoadMerchatnLogReportAsync near the end returns this same workbook.
        return _httpClient.PostStream("BuildMerchantLogExcelReport", filter);
    }

    public async Task<TaxReportTotalsDto> LoadTaxReportTotalsAsync(TaxReportFilter filter)
    {
        // Tax totals read the counter token of the same TaxReportFilter that
        // Search(TaxReportFilter) reads for rows, so the two requests can be cancelled separately.
        return await _httpClient.Post<TaxReportFilter, TaxReportTotalsDto>(
            "LoadTaxReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    // The response body is awaited and discarded, so only a failure from the client reaches the
    // caller. The caller supplies the token directly instead of through a filter.
    public async Task ReportCheckerCompare(ReportCheckerComparisonRequestDto requestDto,
        CancellationToken cancellationToken)
    {
        await _httpClient.Post<ReportCheckerComparisonRequestDto, ApiResponseModel>(
            "ReportChecker/Compare", requestDto, false, cancellationToken);
    }

    public async Task ReportCheckerCompareDayByDay(
        ReportCheckerComparisonRequestDto requestDto,
        CancellationToken cancellationToken)
    {
        // Both checker calls share the ReportChecker path prefix and differ only in the final
        // segment. The caller's token applies to each as given.
        await _httpClient.Post<ReportCheckerComparisonRequestDto, ApiResponseModel>(
            "ReportChecker/CompareDayByDay", requestDto, false, cancellationToken);
    }

    // Two ISearchService interfaces share BillProfitAndLossFilter and differ only in return type.
    // C# cannot overload on return type, so both Search methods are explicit and can only be
    // reached through the interface.
    async Task<IList<BillProfitAndLossSummaryDto>>
        ISearchService<BillProfitAndLossSummaryDto, BillProfitAndLossFilter>.Search(BillProfitAndLossFilter filter)
    {
        return (await _httpClient.PostList<BillProfitAndLossFilter, BillProfitAndLossSummaryDto>(
            "LoadBillProfitAndLossSummary", filter, false,
            filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    async Task<IList<BillProfitAndLossDetailDto>>
        ISearchService<BillProfitAndLossDetailDto, BillProfitAndLossFilter>.Search(BillProfitAndLossFilter filter)
    {
        // Which of the two profit and loss searches runs depends on the ISearchService type the
        // caller holds. Both copy their rows with ToList and read the search token.
        return (await _httpClient.PostList<BillProfitAndLossFilter, BillProfitAndLossDetailDto>(
            "LoadBillProfitAndLossDetail", filter, false,
            filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    public async Task<BillProfitAndLossTotalDto> LoadBillProfitAndLossTotalsAsync(BillProfitAndLossFilter filter)
    {
        // One totals method serves the BillProfitAndLossFilter that both the summary and detail
        // searches take.
        return await _httpClient.Post<BillProfitAndLossFilter, BillProfitAndLossTotalDto>(
            "LoadBillProfitAndLossTotals",
            filter,
            false,
            filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public Task<Stream> BuildBillProfitAndLossSummaryExcelReportAsync(BillProfitAndLossFilter filter)
    {
        return _httpClient.PostStream("BuildBillProfitAndLossSummaryExcelReport", filter);
    }

    public Task<Stream> BuildBillProfitAndLossDetailExcelReportAsync(BillProfitAndLossFilter filter)
    {
        return _httpClient.PostStream("BuildBillProfitAndLossDetailExcelReport", filter);
    }

    // The same rule applies as for bill profit and loss. Summary and detail share
    // PurchaseOrderProfitAndLossFilter, so each Search is an explicit interface member.
    async Task<IList<PurchaseOrderProfitAndLossSummaryDto>>
        ISearchService<PurchaseOrderProfitAndLossSummaryDto, PurchaseOrderProfitAndLossFilter>.Search(PurchaseOrderProfitAndLossFilter filter)
    {
        return (await _httpClient.PostList<PurchaseOrderProfitAndLossFilter, PurchaseOrderProfitAndLossSummaryDto>
            ("LoadPurchaseOrderProfitAndLossSummary", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    async Task<IList<PurchaseOrderProfitAndLossDetailDto>>
        ISearchService<PurchaseOrderProfitAndLossDetailDto, PurchaseOrderProfitAndLossFilter>.Search(PurchaseOrderProfitAndLossFilter filter)
    {
        return (await _httpClient.PostList<PurchaseOrderProfitAndLossFilter, PurchaseOrderProfitAndLossDetailDto>(
            "LoadPurchaseOrderProfitAndLossDetail", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    public async Task<PurchaseOrderProfitAndLossTotalDto> LoadPurchaseOrderProfitAndLossTotalsAsync(PurchaseOrderProfitAndLossFilter filter)
    {
        return await _httpClient.Post<PurchaseOrderProfitAndLossFilter, PurchaseOrderProfitAndLossTotalDto>(
              "LoadPurchaseOrderProfitAndLossTotals",
              filter,
              false,
              filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public Task<Stream> BuildPurchaseOrderProfitAndLossSummaryExcelReportAsync(PurchaseOrderProfitAndLossFilter filter)
    {
        // Purchase order profit and loss has three file forms here: summary and detail below, and
        // BuildPurchaseOrderProfitAndLossExcelReport near the top, which adds a grouping and an
        // item detail flag to the same filter.
        return _httpClient.PostStream("BuildPurchaseOrderProfitAndLossSummaryExcelReport", filter);
    }

    public Task<Stream> BuildPurchaseOrderProfitAndLossDetailExcelReportAsync(PurchaseOrderProfitAndLossFilter filter)
    {
        return _httpClient.PostStream("BuildPurchaseOrderProfitAndLossDetailExcelReport", filter);
    }

    public async Task<IList<PaymentByCustomerDetailListItemDto>>
        Search(PaymentByCustomerDetailFilter filter)
    {
        return (await _httpClient.PostList<PaymentByCustomerDetailFilter, PaymentByCustomerDetailListItemDto>("LoadPaymentByCustomerDetailReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<PaymentByCustomerDetailTotalsDto> LoadPaymentByCustomerDetailReportTotalAsync(PaymentByCustomerDetailFilter filter)
    {
        // The endpoint says ReportTotal, singular, like the method.
        return await _httpClient.Post<PaymentByCustomerDetailFilter, PaymentByCustomerDetailTotalsDto>(
            "LoadPaymentByCustomerDetailReportTotal", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildPaymentByCustomerDetailReportExcelReportAsync(PaymentByCustomerDetailFilter filter)
    {
        return await _httpClient.PostStream("BuildPaymentByCustomerDetailReportExcelReport", filter);
    }

    public async Task<IList<PaymentsSummaryListItemDto>> Search(
        PaymentsSummaryFilter filter)
    {
        return (await _httpClient.PostList<PaymentsSummaryFilter, PaymentsSummaryListItemDto>("LoadPaymentsSummaryReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<PaymentsSummaryReportTotalsDto> LoadPaymentsSummaryReportTotalsAsync(PaymentsSummaryFilter filter)
    {
        return await _httpClient.Post<PaymentsSummaryFilter, PaymentsSummaryReportTotalsDto>(
            "LoadPaymentsSummaryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildPaymentsSummaryReportExcelReportAsync(PaymentsSummaryFilter filter)
    {
        // ExportPaymentSummaryReportToStreamAsync near the end copies this workbook into a stream.
        // ExportMultiplePaymentSummaryReport posts a list of payment ids to a different endpoint
        // instead of a filter.
        return await _httpClient.PostStream("BuildPaymentsSummaryReportExcelReport", filter);
    }

    public async Task<PayOutDataSourceRow> CreatePayOutDataSource(PayOutDto model)
    {
        // The pay-out data source is built from the DTO alone, with no filter and no cancellation.
        return await _httpClient.Post<PayOutDto, PayOutDataSourceRow>(
            "CreatePayOutDataSource", model);
    }

    // This takes no filter and no token, so it cannot be cancelled.
    public async Task<DictionaryReportSettingsDto> LoadDictionaryReportSettings()
    {
        return await _httpClient.Get<DictionaryReportSettingsDto>("LoadDictionaryReportSettings");
    }

    public async Task<IList<SaleOrderAndInvoicePaymentDifferenceListItemDto>>
        Search(SaleOrderAndInvoicePaymentDifferenceFilter filter)
    {
        return (await _httpClient.PostList<SaleOrderAndInvoicePaymentDifferenceFilter, SaleOrderAndInvoicePaymentDifferenceListItemDto>(
            "LoadSaleOrderAndInvoicePaymentDifferenceReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<Stream> BuildSaleOrderAndInvoicePaymentDifferenceExcelReport(SaleOrderAndInvoicePaymentDifferenceFilter filter)
    {
        // GenerateCustomReportExcelStream near the end casts its filter to this type and calls
        // here.
        return await _httpClient.PostStream("BuildSaleOrderAndInvoicePaymentDifferenceExcelReport", filter);
    }

    // ReportUIdFilter wraps the archive filter. The export is keyed by that wrapper, not by a
    // plain ReportFilter.
    public async Task<Stream> CreateArchiveItemsListExcelReport(ReportUIdFilter<ArchiveItemFilter> filter)
    {
        return await _httpClient.PostStream("CreateArchiveItemsListExcelReport", filter);
    }

    public async Task<IList<MerchantOnlineTransactionsReportListItemDto>>
        Search(MerchantOnlineTransactionsReportFilter filter)
    {
        var items = await _httpClient.PostList<MerchantOnlineTransactionsReportFilter, MerchantOnlineTransactionsReportListItemDto>(
             "LoadMerchantOnlineTransactionsReport", filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None);
        return items.List;
    }

    public Task<Stream> BuildMerchantOnlineTransactionsExcelReportAsync(MerchantOnlineTransactionsReportFilter filter)
    {
        return _httpClient.PostStream("BuildMerchantOnlineTransactionsExcelReport", filter);
    }

    public Task<Stream> BuildCustomerItemsExcelReport(CustomerItemsBuildReportContract contract)
    {
        // The customer items export takes a contract object rather than a filter and returns the
        // PostStream task without awaiting it.
        return _httpClient.PostStream("BuildCustomerItemsExcelReport", contract);
    }

    public async Task<IList<EmailLogsListItemDto>> Search(EmailLogsFilter filter)
    {
        return (await _httpClient.PostList<EmailLogsFilter, EmailLogsListItemDto>("LoadEmailLogsReport", filter,
            false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public Task<Stream> BuildEmailLogsExcelReport(EmailLogsFilter filter)
    {
        return _httpClient.PostStream("BuildEmailLogsExcelReport", filter);
    }

    // Ids go in an object initializer, while the constructor form IdsModel(ids) is used above.
    // Both send the ids in the Ids property.
    public async Task<Stream> BuildLocationsAsDefaultExcelReport(IList<long> ids)
    {
        return await _httpClient.PostStream("BuildLocationsAsDefaultExcelReport",
            new IdsModel() { Ids = ids });
    }

    public async Task<IList<DailySalesOrdersReportDto>>
        Search(DailySalesOrdersFilter filter)
    {
        return (await _httpClient.PostList<DailySalesOrdersFilter, DailySalesOrdersReportDto>("LoadDailySalesOrdersReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<DailySalesOrdersReportTotals> LoadDailySalesOrdersReportTotalsAsync(DailySalesOrdersFilter filter)
    {
        return await _httpClient.Post<DailySalesOrdersFilter, DailySalesOrdersReportTotals>("LoadDailySalesOrdersReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildSalesDashboardExcelReport(DashboardSalesFilterModel filter)
    {
        return await _httpClient.PostStream("BuildSalesDashboardExcelReport", filter);
    }

    // The dashboard data source, Excel and PDF all take the same filter model. They are three
    // separate requests and are not cached between calls.
    public async Task<SalesDashboardDataSourceRow> BuildSalesDashboardDataSource(DashboardSalesFilterModel filter)
    {
        return await _httpClient.Post<DashboardSalesFilterModel, SalesDashboardDataSourceRow>("BuildSalesDashboardDataSource", filter);
    }

    public async Task<Stream> BuildSalesDashboardPdfReport(DashboardSalesFilterModel filter)
    {
        return await _httpClient.PostStream("BuildSalesDashboardPdfReport", filter);
    }

    public async Task<IList<ReceivingByVendorSummaryListItemDto>>
        Search(ReceivingByVendorSummaryReportFilter filter)
    {
        // The four receiving reports (by vendor and by item, each in summary and detail form)
        // follow one pattern. Each has rows under the search token, a totals DTO of its own under
        // the counter token, and an export, all posting that report's filter type.
        return (await _httpClient.PostList<ReceivingByVendorSummaryReportFilter, ReceivingByVendorSummaryListItemDto>(
            "LoadReceivingByVendorSummaryReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<ReceivingByVendorSummaryTotalsDto> LoadReceivingByVendorSummaryReportTotals(ReceivingByVendorSummaryReportFilter filter)
    {
        return await _httpClient.Post<ReceivingByVendorSummaryReportFilter, ReceivingByVendorSummaryTotalsDto>(
            "LoadReceivingByVendorSummaryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildReceivingByVendorSummaryExcelReport(ReceivingByVendorSummaryReportFilter filter)
    {
        return await _httpClient.PostStream("BuildReceivingByVendorSummaryExcelReport", filter);
    }

    public async Task<IList<ReceivingByVendorDetailListItemDto>>
        Search(ReceivingByVendorDetailReportFilter filter)
    {
        return (await _httpClient.PostList<ReceivingByVendorDetailReportFilter, ReceivingByVendorDetailListItemDto>(
            "LoadReceivingByVendorDetailReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<ReceivingByVendorDetailTotalsDto> LoadReceivingByVendorDetailReportTotals(ReceivingByVendorDetailReportFilter filter)
    {
        return await _httpClient.Post<ReceivingByVendorDetailReportFilter, ReceivingByVendorDetailTotalsDto>(
            "LoadReceivingByVendorDetailReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildReceivingByVendorDetailExcelReport(ReceivingByVendorDetailReportFilter filter)
    {
        return await _httpClient.PostStream("BuildReceivingByVendorDetailExcelReport", filter);
    }

    public async Task<IList<ReceivingByItemSummaryListItemDto>>
        Search(ReceivingByItemSummaryReportFilter filter)
    {
        return (await _httpClient.PostList<ReceivingByItemSummaryReportFilter, ReceivingByItemSummaryListItemDto>(
            "LoadReceivingByItemSummaryReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<ReceivingByItemSummaryTotalsDto> LoadReceivingByItemSummaryReportTotals(ReceivingByItemSummaryReportFilter filter)
    {
        return await _httpClient.Post<ReceivingByItemSummaryReportFilter, ReceivingByItemSummaryTotalsDto>(
            "LoadReceivingByItemSummaryReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildReceivingByItemSummaryExcelReport(ReceivingByItemSummaryReportFilter filter)
    {
        return await _httpClient.PostStream("BuildReceivingByItemSummaryExcelReport", filter);
    }

    public async Task<IList<ReceivingByItemDetailListItemDto>>
        Search(ReceivingByItemDetailReportFilter filter)
    {
        return (await _httpClient.PostList<ReceivingByItemDetailReportFilter, ReceivingByItemDetailListItemDto>(
            "LoadReceivingByItemDetailReport",
            filter, false, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;
    }

    public async Task<ReceivingByItemDetailTotalsDto> LoadReceivingByItemDetailReportTotals(ReceivingByItemDetailReportFilter filter)
    {
        return await _httpClient.Post<ReceivingByItemDetailReportFilter, ReceivingByItemDetailTotalsDto>(
            "LoadReceivingByItemDetailReportTotals", filter, false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<Stream> BuildReceivingByItemDetailExcelReport(ReceivingByItemDetailReportFilter filter)
    {
        return await _httpClient.PostStream("BuildReceivingByItemDetailExcelReport", filter);
    }

    public async Task<SpecSheetMergeReportDataSourceRow> BuildSpecSheetReportDataSource(SpecSheetReportModel reportRequestModel)
    {
        // The spec sheet data source and the spec sheet file below post the same
        // SpecSheetReportModel to different endpoints as two independent requests.
        return await _httpClient.Post<SpecSheetReportModel, SpecSheetMergeReportDataSourceRow>(
            "BuildSpecSheetReportDataSource",
            reportRequestModel);
    }

    public async Task<Stream> BuildSpecSheetReport(SpecSheetReportModel reportRequestModel)
    {
        return await _httpClient.PostStream("BuildSpecSheetReport",
            reportRequestModel);
    }

    public async Task<ShippingRouteMergedReportDataSourceRow> BuildShippingRouteReportDataSources(BuildShippingRouteReportInputModel model)
    {
        // The shipping route data sources and the file below likewise share one input model,
        // posted to two endpoints.
        return await _httpClient.Post<BuildShippingRouteReportInputModel, ShippingRouteMergedReportDataSourceRow>(
            "BuildShippingRouteReportDataSources", model);
    }

    public async Task<Stream> CreateShippingRouteReportByIds(BuildShippingRouteReportInputModel model)
    {
        return await _httpClient.PostStream("CreateShippingRouteReportByIds", model);
    }

    public async Task<IList<JournalCostCheckItemDto>>
        Search(JournalCostCheckReportFilter filter)
    {
        // Journal cost check rows are copied with ToList. FixJournalCostCheck and
        // CleanJournalOrphans below post a JournalCostCheckFixModel instead of the filter and
        // return a bool.
        return (await _httpClient.PostList<JournalCostCheckReportFilter, JournalCostCheckItemDto>(
            "LoadJournalCostCheckReport", filter, false,
            filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    public async Task<Stream> BuildJournalCostCheckExcelReport(JournalCostCheckReportFilter filter)
    {
        return await _httpClient.PostStream("BuildJournalCostCheckExcelReport", filter);
    }

    // The server returns true or false for the fix. These write operations take no cancellation
    // token and, once sent, cannot be cancelled from here.
    public async Task<bool> FixJournalCostCheck(JournalCostCheckFixModel model)
    {
        return await _httpClient.Post<JournalCostCheckFixModel, bool>("FixJournalCostCheck", model);
    }

    /// <summary>
    /// The journal orphan clean-up for the given documents.
    /// </summary>
    public Task<bool> RemoveOrphanedJournalEntryPosts(IEnumerable<long> ids)
    {
        // ids.ToList() enumerates the sequence once, here, so a deferred query runs before the
        // request is built, and a null ids throws ArgumentNullException before anything is posted.
        // Only DocumentIds is set, so EntityType keeps the model's default, unlike the landed cost
        // helpers near the end.
        return CleanJournalOrphans(new JournalCostCheckFixModel { DocumentIds = ids.ToList() });
    }

    // Orphan cleanup shares the fix model with FixJournalCostCheck. Its result is a plain bool,
    // while the landed-cost variants return a result DTO.
    public async Task<bool> CleanJournalOrphans(JournalCostCheckFixModel model)
    {
        return await _httpClient.Post<JournalCostCheckFixModel, bool>("CleanJournalOrphans", model);
    }

    // ─── LANDED COST JOURNAL REPORT ───────────────────────────────────────────

    public async Task<IList<LandedCostJournalItemDto>> Search(
        LandedCostJournalReportFilter filter)
    {
        // Landed cost journal rows are copied with ToList. DownloadFile near the end returns the
        // export below unchanged.
        return (await _httpClient.PostList<LandedCostJournalReportFilter, LandedCostJournalItemDto>(
            "LoadLandedCostJournalReport", filter, false,
            filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    public async Task<Stream> BuildLandedCostJournalExcelReport(LandedCostJournalReportFilter filter)
    {
        return await _httpClient.PostStream("BuildLandedCostJournalExcelReport", filter);
    }

    // The warning is returned as a raw string. An empty or null value is passed on unchanged.
    public async Task<string> LoadJournalCheckerMissingSyncServiceWarning()
    {
        return await _httpClient.Get<string>("LoadJournalCheckerMissingSyncServiceWarning");
    }

    // ─── QB ASSET JOURNAL SYNC REPORT ─────────────────────────────────────────

    public async Task<IList<QbAssetJournalSyncItemDto>> Search(
        QbAssetJournalSyncReportFilter filter)
    {
        return (await _httpClient.PostList<QbAssetJournalSyncReportFilter, QbAssetJournalSyncItemDto>(
            "LoadQbAssetJournalSyncReport", filter, false,
            filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
    }

    public async Task<Stream> BuildQbAssetJournalSyncExcelReport(QbAssetJournalSyncReportFilter filter)
    {
        return await _httpClient.PostStream("BuildQbAssetJournalSyncExcelReport", filter);
    }

    // The QB asset variant also takes JournalCostCheckFixModel, so one model describes the
    // selection for all journal fix and cleanup endpoints.
    public async Task<bool> CleanQbAssetJournalOrphans(JournalCostCheckFixModel model)
    {
        return await _httpClient.Post<JournalCostCheckFixModel, bool>("CleanQbAssetJournalOrphans", model);
    }

    // Unlike the journal cost fix, this returns a result DTO instead of a bool.
    public async Task<JournalCostCheckFixResultDto> FixLandedCostJournal(JournalCostCheckFixModel model)
    {
        return await _httpClient.Post<JournalCostCheckFixModel, JournalCostCheckFixResultDto>(
            "FixLandedCostJournal", model);
    }

    public async Task<JournalCostCheckFixResultDto> CleanLandedCostJournalOrphans(JournalCostCheckFixModel model)
    {
        // Returns the same JournalCostCheckFixResultDto as FixLandedCostJournal. CleanOrphans near
        // the end builds the model for this call from ids and an entity type.
        return await _httpClient.Post<JournalCostCheckFixModel, JournalCostCheckFixResultDto>(
            "CleanLandedCostJournalOrphans", model);
    }

    // Call forms read by the dashboard: the same endpoints as the filter-only methods above, with
    // the caller's cancellation source set on the filter first.
    public Task<ARSummaryInfoDtoTotals> LoadARSummaryTotals(ARSummaryFilter filter, CancellationTokenSource cancellationTokenSource)
    {
        // The caller's source is stored on the filter as its counter source, which is how
        // LoadARSummaryReportTotals finds the token. The filter keeps that source after this
        // returns, so later totals calls with the same filter use it too.
        filter.SetCounterCancellationToken(cancellationTokenSource);
        return LoadARSummaryReportTotals(filter);
    }

    public Task<IList<PaymentDailySummaryListItemDto>> LoadPaymentDailySummaryList(PaymentDailySummaryFilter filter, CancellationTokenSource cancellationTokenSource)
    {
        // The search source is set here, not the counter source, because Search reads
        // GetSearchCancellationToken. Setting the other one would leave this request outside the
        // caller's control.
        filter.SetSearchCancellationToken(cancellationTokenSource);
        // Search(filter) binds by the filter's static type to the PaymentDailySummaryFilter
        // overload, so this posts to LoadPaymentDailySummaryReport.
        return Search(filter);
    }

    public Task<decimal> LoadPaymentDailySummaryTotals(PaymentDailySummaryFilter filter, CancellationTokenSource cancellationTokenSource)
    {
        // The counter source is set because LoadDailyPaymentSummaryReportTotals reads
        // GetCounterCancellationToken. A caller can pass one source to both this and
        // LoadPaymentDailySummaryList, and cancelling it then stops both requests.
        filter.SetCounterCancellationToken(cancellationTokenSource);
        return LoadDailyPaymentSummaryReportTotals(filter);
    }

    // Call forms read by the report screens, written on the endpoints above.

    /// <summary>
    /// Writes the payment-type totals workbook (BuildCustomerTransactionByPaymentTypeExcelReport)
    /// into the given stream.
    /// </summary>
    public async Task ExportSalesTransactionPaymentsReport(SalesTransactionsPaymentFilter filter, Stream output)
    {
        // The server stream is disposed when the method returns. output is left open with its
        // position after the workbook bytes, so reading it back needs a seek to 0 first.
        await using var report = await BuildCustomerTransactionByPaymentTypeExcelReport(filter);
        await report.CopyToAsync(output);
    }

    /// <summary>
    /// The merchant log workbook of the filter (BuildMerchantLogExcelReport). It covers every row
    /// the filter finds, ticked or not, so selectAll does not change it.
    /// </summary>
    public Task<Stream> LoadMerchatnLogReportAsync(MerchantLogReportFilter filter, bool selectAll)
    {
        return BuildMerchantLogExcelReportAsync(filter);
    }

    /// <summary>
    /// The purchase order requests workbook; with ids, only those requests are in it. The caller's
    /// filter is not changed.
    /// </summary>
    public Task<Stream> ExportExcel(IList<long> ids, PORequestReportFilter filter)
    {
        // Cloning keeps Ids off the caller's filter, so the next search or totals request with
        // that filter is not narrowed to these ids.
        var exportFilter = OMS.Shared.Common.Extensions.ObjectExtensions.DeepClone(filter);
        exportFilter.Ids = ids;
        return BuildPORequestExcelReport(exportFilter);
    }

    /// <summary>
    /// The report of a page as a picture: the parameters name the page ("PageType") and carry its
    /// filter ("Filter").
    /// </summary>
    public Task<Stream> SaveReportAsImageAsync(IDictionary<string, object> parameters)
    {
        // The dictionary is posted as the body as it is. Any other keys it holds are sent as well,
        // and nothing here checks that PageType or Filter are present.
        return _httpClient.PostStream("SaveReportAsImage", parameters);
    }


    /// <summary>
    /// The expiration date report as a PDF or a workbook with the given columns. The client sends
    /// the signed-in user's token with every request, so jwtToken is not sent again.
    /// </summary>
    public Task<Stream> ExportExpirationDateReportToDocument(string jwtToken, ExpirationDateReportFilter filter, bool isPdf, IList<string> columns)
    {
        // The anonymous body names its properties explicitly (Filter, IsPdf, Columns), so renaming
        // the parameters does not change the request, unlike the purchase order profit and loss
        // export near the top.
        return _httpClient.PostStream("ExportExpirationDateReportToDocument", new { Filter = filter, IsPdf = isPdf, Columns = columns });
    }

    /// <summary>
    /// Writes the draft and open sale orders workbook of the filter
    /// (BuildDraftOpenSaleOrdersExcelReport) into the given stream.
    /// </summary>
    public async Task GetDraftOpenSORExcel(DraftOpenSOReportFilter filter, bool includeData, Stream output, IList<string> columns)
    {
        // Only the server stream is disposed. output stays open for the caller, positioned after
        // the copied bytes.
        await using var report = await BuildDraftOpenSaleOrdersExcelReport(filter);
        await report.CopyToAsync(output);
    }

    /// <summary>
    /// The payments by rep detail report as a workbook (BuildPaymentsByRepDetailExcelReport).
    /// </summary>
    public Task<Stream> ExportPaymentDetailsToCsvByRep(CustomerSalesRepPaymentsDetailFilter filter)
    {
        return BuildPaymentsByRepDetailExcelReport(filter);
    }

    /// <summary>
    /// The payments by vendor detail workbook (BuildPaymentsByVendorDetailExcelReport).
    /// </summary>
    public Task<Stream> Export(PaymentByVendorDetailFilter filter)
    {
        return BuildPaymentsByVendorDetailExcelReport(filter);
    }

    /// <summary>
    /// The sale order and invoice payment difference workbook of the filter
    /// (BuildSaleOrderAndInvoicePaymentDifferenceExcelReport), the report that calls this.
    /// </summary>
    public Task<Stream> GenerateCustomReportExcelStream(string className, object filter, IList<string> columns,
        OMS.Shared.Common.DateRange.DateRangePreset dateRangeType, DateTime? dateFrom, DateTime? dateTo)
    {
        // The cast needs filter to be a SaleOrderAndInvoicePaymentDifferenceFilter or a derived
        // type. Any other object throws InvalidCastException before any request, while null passes
        // the cast and is handed on as null.
        return BuildSaleOrderAndInvoicePaymentDifferenceExcelReport((SaleOrderAndInvoicePaymentDifferenceFilter)filter);
    }

    /// <summary>
    /// The sales by item dictionaries summary as a file: the workbook of
    /// BuildSalesByItemDictionariesSummaryExcelReport, the only file form it is served in.
    /// </summary>
    public Task<Stream> LoadSalesByItemDictionariesSummaryReport(SalesByItemDictionariesSummaryFilter filter, bool asExcel)
    {
        return BuildSalesByItemDictionariesSummaryExcelReport(filter);
    }

    /// <summary>
    /// The daily sales summary workbook (BuildDailySalesSummaryExcelReport) as an exported file.
    /// </summary>
    public async Task<ExportedFile> ExportXlsDailySalesSummary(DailySalesSummaryFilter filter)
    {
        // This method neither reads nor disposes the stream; it passes the stream straight to the
        // ExportedFile constructor and returns that object.
        return new ExportedFile(await BuildDailySalesSummaryExcelReport(filter));
    }


    /// <summary>
    /// The sales transactions workbook of the filter with the given columns, in their order (the
    /// filter's VisibleColumns); the caller's filter is not changed.
    /// </summary>
    public Task<Stream> GetSalesTransactionsReportByColumns(IList<string> columns, SalesTransactionsFilter filter)
    {
        // Cloning keeps VisibleColumns off the caller's filter, so the filter the caller keeps
        // posting still carries its own column set.
        var exportFilter = OMS.Shared.Common.Extensions.ObjectExtensions.DeepClone(filter);
        // The caller's list is assigned by reference into the clone, so the list serialized is the
        // one passed in, in its given order.
        exportFilter.VisibleColumns = columns;
        return BuildSalesTransactionsExcelReport(exportFilter);
    }

    /// <summary>
    /// The sales summary workbook of the filter (BuildSalesSummaryExcelReport).
    /// </summary>
    public Task<Stream> ExportSalesSummaryReport(SalesSummaryReportFilter filter, OMS.Shared.Common.Enums.ExportExtension type)
    {
        return BuildSalesSummaryExcelReport(filter);
    }


    /// <summary>
    /// The sales by customer summary workbook of the filter (BuildSalesByCustomerSummaryExcelReport).
    /// </summary>
    public Task<Stream> ExportCustomerSalesRepSummaryReport(CustomerSalesRepSummaryFilter filter, IList<string> columns)
    {
        return BuildSalesByCustomerSummaryExcelReport(filter);
    }

    /// <summary>
    /// The sales by customer summary workbook of the filter, its sales grouped by the period type
    /// (BuildSalesByCustomerSummaryGroupedExcelReport); the caller's filter is not changed.
    /// </summary>
    public Task<Stream> ExportSalesByCutomerRepSummaryGroupByDateTypeReport(CustomerSalesRepSummaryFilter filter, OMS.Shared.Common.Enums.Dashboard.DashboardDateType dateType)
    {
        // Cloning keeps GroupByDateType off the caller's filter, so the grouped endpoint reads the
        // period type only from this copy.
        var exportFilter = OMS.Shared.Common.Extensions.ObjectExtensions.DeepClone(filter);
        exportFilter.GroupByDateType = dateType;
        return BuildSalesByCustomerSummaryGroupedExcelReport(exportFilter);
    }

    /// <summary>
    /// The sales by customer summary workbook of the filter, each customer's sales grouped by item.
    /// </summary>
    public Task<Stream> ExportCustomerSalesRepSummaryGroupedByItemReport(CustomerSalesRepSummaryFilter filter)
    {
        // Posts straight to ExportCustomerSalesRepSummaryGroupedByItemReport rather than through a
        // Build method, though it takes the same CustomerSalesRepSummaryFilter as the two summary
        // exports above.
        return _httpClient.PostStream("ExportCustomerSalesRepSummaryGroupedByItemReport", filter);
    }

    /// <summary>
    /// The vendor transactions sync workbook of the filter (BuildQbVendorTransactionExcelReport).
    /// </summary>
    public Task<Stream> Export(QbVendorTransactionReportFilter filter, ExposedItemDto[] columns)
    {
        return BuildQbVendorTransactionExcelReport(filter);
    }

    /// <summary>
    /// Calls an action of another report controller, under this client's root: a Stream result
    /// is the file the action returns, any other result is read from its JSON.
    /// </summary>
    public async Task<TResult> CallController<TResult>(string action, string controller, object model)
    {
        // The test is an exact type match. A TResult of Stream takes the file path, while
        // MemoryStream or any other Stream subtype falls through to the JSON path below.
        if (typeof(TResult) == typeof(Stream))
        {
            // The QB vendor list's workbook is the one its report builds (BuildQbVendorExcelReport).
            if (model is QbVendorReportFilter qbVendorFilter)
            {
                // The cast goes through object because Stream cannot be converted to a type
                // parameter directly. Inside this branch TResult is Stream, so the cast cannot
                // fail.
                return (TResult)(object)await BuildQbVendorExcelReport(qbVendorFilter);
            }

            // The path is the controller and the action joined by a slash. For example, controller
            // Items and action Export give Items/Export, read under this client's root.
            return (TResult)(object)await _httpClient.PostStream($"{controller}/{action}", model);
        }

        // Every other TResult, including string and value types, is read from the response of
        // Post, with the model typed as object.
        return await _httpClient.Post<object, TResult>($"{controller}/{action}", model);
    }

    /// <summary>
    /// The payments summary workbook of the given payments (id and type), sorted by the field.
    /// </summary>
    public Task<Stream> ExportMultiplePaymentSummaryReportAsync(IList<KeyValuePair<long, OMS.Shared.Common.Enums.BusinessObjectType>> ids, string sortField,
        OMS.Models.Shared.Enums.SortType sortType)
    {
        // The anonymous body names Ids, SortField and SortType explicitly. Each id travels with
        // its BusinessObjectType, so payments of different types can be exported in one request.
        return _httpClient.PostStream("ExportMultiplePaymentSummaryReport", new { Ids = ids, SortField = sortField, SortType = sortType });
    }

    /// <summary>
    /// Writes the payments summary workbook of the filter (BuildPaymentsSummaryReportExcelReport)
    /// into the stream; the report is served as a workbook only, whatever the type asked for.
    /// </summary>
    public async Task ExportPaymentSummaryReportToStreamAsync(Stream output, PaymentsSummaryFilter filter, OMS.Shared.Common.Enums.FileExtensionType type)
    {
        // As in the other stream helpers, the server stream is disposed here and output is left
        // open, positioned after the workbook.
        await using var report = await BuildPaymentsSummaryReportExcelReportAsync(filter);
        await report.CopyToAsync(output);
    }

    /// <summary>
    /// Fixes the landed cost journals of the documents of one type (FixLandedCostJournal).
    /// </summary>
    public Task<JournalCostCheckFixResultDto> FixLandedCostJournalEntries(IList<long> documentIds, OMS.Shared.Common.Enums.BusinessObjectType entityType)
    {
        // EntityType is set along with DocumentIds, so one call covers documents of one type only,
        // and ids of several types need one call per type.
        return FixLandedCostJournal(new JournalCostCheckFixModel { DocumentIds = documentIds, EntityType = entityType });
    }

    /// <summary>
    /// Cleans the orphaned landed cost journals of the documents of one type
    /// (CleanLandedCostJournalOrphans).
    /// </summary>
    public Task<JournalCostCheckFixResultDto> CleanOrphans(IList<long> documentIds, OMS.Shared.Common.Enums.BusinessObjectType entityType)
    {
        // Builds the same kind of model as FixLandedCostJournalEntries just above, for the orphan
        // cleanup endpoint.
        return CleanLandedCostJournalOrphans(new JournalCostCheckFixModel { DocumentIds = documentIds, EntityType = entityType });
    }

    /// <summary>
    /// The landed cost journal workbook of the filter (BuildLandedCostJournalExcelReport).
    /// </summary>
    public Task<Stream> DownloadFile(LandedCostJournalReportFilter filter)
    {
        return BuildLandedCostJournalExcelReport(filter);
    }


    /// <summary>
    /// The reports the current user may print for the document type.
    /// </summary>
    public async Task<IList<NameDto>> LoadAvailableReports(OMS.Shared.Common.Enums.BusinessObjectType objectType)
    {
        // The anonymous object's objectType is the parameter name the GET carries, so renaming the
        // method parameter changes the request. The returned list is copied with ToList.
        return (await _httpClient.GetList<object, NameDto>("LoadAvailableReports", new { objectType })).List.ToList();
    }
}
