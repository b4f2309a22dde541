/*
 * Builds invoice reports and their data rows through a remote reports API under the
 * Reports/InvoiceReports root. Requests are formed in one of two ways: either a caller-supplied
 * invoice model and its items are mapped to DTOs with InvoiceMapper and sent in full, or only
 * invoice or sale order ids are sent. Rendered documents come back as a Stream, and data sources
 * come back as InvoiceDataSourceRow or SaleOrderReceiptDataSourceRow objects. Most requests also
 * carry the local UTC offset from TimeZoneHelper.
 */
using OMS.Domain.Models.Invoice;
using OMS.Models.Shared.Invoice;
using OMS.Remote.Mappers;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Helpers;
using System.Collections.Generic;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Invoice;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.Invoice;
using OMS.Reports.DataSources.SaleOrderReport;
using OMS.Shared.Common.Enums.Invoice;

namespace OMS.Remote.Services.Invoice
{
    public class InvoiceReportService
    {
        private readonly HttpApiClient _httpClient;
        private readonly InvoiceMapper _invoiceMapper;

        public InvoiceReportService(HttpApiClient httpClient, InvoiceMapper invoiceMapper)
        {
            _invoiceMapper = invoiceMapper;
            _httpClient = httpClient;
            _httpClient.SetRootSegments("Reports", "InvoiceReports");
        }

        /// <summary>
        /// Sends the in-memory invoice rather than ids, so unsaved changes are reflected. The sort
        /// field comes from the model's ItemSortFieldOverride, not from a parameter.
        /// </summary>
        public async Task<Stream> CreateReport(InvoiceModel model, IList<InvoiceItemModel> items, IList<InvoiceItemModel> expenses, bool printCurrency, bool sortItems)
        {
            var invoice = _invoiceMapper.MapToDto(model);
            // If expenses is null, Expenses on the DTO is null instead of an empty list. If items
            // is null, Select throws ArgumentNullException, so items is required.
            invoice.Expenses = expenses?.Select(x => _invoiceMapper.Map(x)).ToList();
            var request = new InvoiceReportRequestModel()
            {
                Model = invoice,
                Items = items.Select(x => _invoiceMapper.Map(x)).ToList(),
                PrintCurrency = printCurrency,
                TimeZoneOffset = TimeZoneHelper.UtcOffset,
                SortItems = sortItems,
                ItemSortField = model.ItemSortFieldOverride,
            };
            return await _httpClient.PostStream("CreateReport", request);
        }

        /// <summary>
        /// Only ids and flags are sent. checkPrintTwoInvoicesAndPackingSlipsSetting is passed
        /// through unchanged for the endpoint to use.
        /// </summary>
        public async Task<Stream> CreateReport(IList<long> ids, bool printCurrency, bool checkPrintTwoInvoicesAndPackingSlipsSetting, bool sortItems)
        {
            var request = new InvoiceReportRequestByIdsModel()
            {
                Ids = ids,
                PrintCurrency = printCurrency,
                CheckPrintTwoInvoicesAndPackingSlipsSetting = checkPrintTwoInvoicesAndPackingSlipsSetting,
                SortItems = sortItems,
                TimeZoneOffset = TimeZoneHelper.UtcOffset,
            };
            return await _httpClient.PostStream("CreateReportByIds", request);
        }

        /// <summary>
        /// Builds the same request as the model-based CreateReport, but posts it to
        /// "CreateDataSource" and returns the report's data row instead of a rendered stream. The
        /// same null rules for items and expenses apply here.
        /// </summary>
        public async Task<InvoiceDataSourceRow> CreateDataSource(InvoiceModel model, IList<InvoiceItemModel> items, IList<InvoiceItemModel> expenses, bool printCurrency, bool sortItems)
        {
            var invoice = _invoiceMapper.MapToDto(model);
            invoice.Expenses = expenses?.Select(x => _invoiceMapper.Map(x)).ToList();
            var request = new InvoiceReportRequestModel()
            {
                Model = invoice,
                Items = items.Select(x => _invoiceMapper.Map(x)).ToList(),
                PrintCurrency = printCurrency,
                SortItems = sortItems,
                TimeZoneOffset = TimeZoneHelper.UtcOffset,
                ItemSortField = model.ItemSortFieldOverride,
            };
            return await _httpClient.Post<InvoiceReportRequestModel, InvoiceDataSourceRow>("CreateDataSource", request);
        }

        public async Task<InvoiceDataSourceRow> CreateLastInvoiceDataSource()
        {
            return await _httpClient.Get<InvoiceDataSourceRow>("CreateLastInvoiceDataSource");
        }

        public async Task<InvoiceDataSourceRow> CreateInvoiceDataSourcesBySaleOrderId(long saleOrderId)
        {
            var request = new IdModel()
            {
                Id = saleOrderId,
            };
            var response = await _httpClient.Post<IdModel, InvoiceDataSourceRow>("CreateInvoiceDataSourcesBySaleOrderId", request);
            return response;
        }

        /// <summary>
        /// isPosDraft is sent as the request's IsPos flag. ToList returns a new list.
        /// </summary>
        public async Task<IList<InvoiceDataSourceRow>> CreateInvoiceDataSourcesBySaleOrderIds(List<long> saleOrderIds, bool isPosDraft = false)
        {
            var request = new ReportRequestByIdsModel()
            {
                Ids = saleOrderIds,
                IsPos = isPosDraft,
            };
            var response = await _httpClient.PostList<ReportRequestByIdsModel, InvoiceDataSourceRow>("CreateInvoiceDataSourcesBySaleOrderIds", request);
            return response.List.ToList();
        }
        /// <summary>
        /// The single sale order id is wrapped in a one-element list, because the request type
        /// carries a list of ids.
        /// </summary>
        public async Task<Stream> CreateInvoiceBySaleOrderId(long saleOrderId, bool isPosDraft)
        {
            var filter = new ReportRequestByIdsModel()
            {
                Ids = new List<long>() { saleOrderId },
                IsPos = isPosDraft,
            };

            return await _httpClient.PostStream("CreateInvoiceBySaleOrderId", filter);
        }

        /// <summary>
        /// An empty filter is posted, so the request carries no selection criteria.
        /// </summary>
        public async Task<Stream> CreateSaveLastInvoiceDocx()
        {
            return await _httpClient.PostStream("CreateLastInvoiceDocxReport", new InvoiceReportFilter()
            {
            });
        }

        /// <summary>
        /// Unlike CreateReport by ids, this sends an optional item sort field, which is null unless
        /// one is given.
        /// </summary>
        public async Task<IList<InvoiceDataSourceRow>> CreateDataSources(IList<long> ids, bool printCurrency, bool sortItems, InvoiceItemSortField? itemSortField = null)
        {
            var request = new InvoiceReportRequestByIdsModel()
            {
                Ids = ids,
                PrintCurrency = printCurrency,
                TimeZoneOffset = TimeZoneHelper.UtcOffset,
                SortItems = sortItems,
                ItemSortField = itemSortField,
            };

            var response = await _httpClient.PostList<ReportRequestByIdsModel, InvoiceDataSourceRow>("CreateDataSourceByIds", request);
            // Returns null if the response or its list is null, where the other list methods would
            // throw instead.
            return response?.List?.ToList();
        }

        public async Task<Stream> CreateInvoicesListExcelReport(InvoiceReportFilter filter)
        {
            return await _httpClient.PostStream("CreateInvoicesListExcelReport", filter);
        }

        /// <summary>
        /// The invoice id is wrapped in an IdModel, and the response is returned unchanged.
        /// </summary>
        public async Task<SaleOrderReceiptDataSourceRow> CreateSaleOrderReceiptDataSourceByInvoiceId(long invoiceId)
        {
            var request = new IdModel()
            {
                Id = invoiceId,
            };
            var response = await _httpClient.Post<IdModel, SaleOrderReceiptDataSourceRow>("CreateSaleOrderReceiptDataSourceByInvoiceId", request);
            return response;
        }
    }
}
