/*
 * Forwards consignment report queries to a remote API under the ItemConsignmentReport root, with
 * one remote endpoint per report section. Each section's filter type selects, by overload, a
 * Search that posts the filter and copies the returned list, and a LoadTotals that posts the same
 * filter for a single totals object. The class implements ISearchService once per filter type, so
 * a caller holding that interface for a given filter reaches the matching overload. The two report
 * builders return raw streams from PostStream instead of parsed lists. The one HttpApiClient is
 * configured in the constructor and used by every method.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Filter.ConsignmentReport;
using OMS.Models.Shared.Item.Item.ConsignmentReport;
using OMS.Remote.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Item
{
    public class ItemConsignmentReportService :
		ISearchService<ConsignmentReportDto, ConsignmentReportBillsFilter>,
		ISearchService<ConsignmentReportDto, ConsignmentReportVendorCreditsFilter>,
		ISearchService<ConsignmentReportDto, ConsignmentReportCustomerReturnsFilter>,
		ISearchService<ConsignmentReportDto, ConsignmentReportBillsLinkedExpenseFilter>,
		ISearchService<ConsignmentReportDto, ConsignmentReportAdjustmentsFilter>,
		ISearchService<ConsignmentReportDto, ConsignmentReportVendorLinkedExpensesFilter>,
        ISearchService<ConsignmentReportDto,ConsignmentReportItemReceiptsFilter>,
        ISearchService<ConsignmentReportDto, ConsignmentReportVendorConsignmentFilter>,
        ISearchService<ConsignmentReportSalesItemModel,ConsignmentReportSalesFilter>
	{
        /// <summary>
        /// Client for every request in this class; its root segments are set once, in the
        /// constructor.
        /// </summary>
        private readonly HttpApiClient _httpClient;

        public ItemConsignmentReportService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            // This runs in the constructor, so it happens before any method below sends its
            // endpoint name through this client.
            _httpClient.SetRootSegments("ItemConsignmentReport");
        }

		/// <summary>
		/// Sold quantities of the given items by period, one row per name.
		/// </summary>
		public async Task<IList<OMS.Models.Shared.Item.Item.ItemSoldQtyInfoDto>> GetItemSoldQty(ConsignmentReportFilterModel filter)
		{
			// PostList returns a wrapper, and its List is copied with ToList, so the caller gets a
			// new list it can change.
			var data = await _httpClient.PostList<ConsignmentReportFilterModel, OMS.Models.Shared.Item.Item.ItemSoldQtyInfoDto>("GetItemSoldQty", filter);
			return data.List.ToList();
		}

		public async Task<IList<ConsignmentReportDto>> Search(ConsignmentReportBillsFilter filter)
		{
			// Bills is the one section whose request is typed with its own filter class. The other
			// sections below type the request as ConsignmentReportFilterModel.
			var data = await _httpClient.PostList<ConsignmentReportBillsFilter, ConsignmentReportDto>("GetReportBills", filter);
			return data.List.ToList();
		}

		public async Task<ConsignmentReportTotalsDto> LoadTotals(ConsignmentReportBillsFilter filter)
		{
			// Takes the same filter type as the Search above, so one filter value can drive both
			// the rows and their totals.
			return await _httpClient.Post<ConsignmentReportBillsFilter, ConsignmentReportTotalsDto>("LoadReportBillsTotals", filter);
		}

		public async Task<IList<ConsignmentReportDto>> Search(ConsignmentReportVendorCreditsFilter filter)
		{
			// The specific filter is passed where ConsignmentReportFilterModel is expected. This
			// compiles only because the filter converts to that type, and the same holds for every
			// section below that uses it.
			var data = await _httpClient.PostList<ConsignmentReportFilterModel, ConsignmentReportDto>("GetReportVendorCredits", filter);
			return data.List.ToList();
		}

		public async Task<ConsignmentReportTotalsDto> LoadTotals(ConsignmentReportVendorCreditsFilter filter)
		{
			return await _httpClient.Post<ConsignmentReportFilterModel, ConsignmentReportTotalsDto>("LoadReportVendorCreditsTotals", filter);
		}

		public async Task<IList<ConsignmentReportDto>> Search(ConsignmentReportCustomerReturnsFilter filter)
		{
			var data = await _httpClient.PostList<ConsignmentReportFilterModel, ConsignmentReportDto>("GetReportCustomerReturns", filter);
			return data.List.ToList();
		}

		public async Task<ConsignmentReportTotalsDto> LoadTotals(ConsignmentReportCustomerReturnsFilter filter)
		{
			return await _httpClient.Post<ConsignmentReportFilterModel, ConsignmentReportTotalsDto>("LoadReportCustomerReturnsTotals", filter);
		}

		public async Task<IList<ConsignmentReportDto>> Search(ConsignmentReportBillsLinkedExpenseFilter filter)
		{
			// Bills-linked expenses go to GetReportLinkedExpenses, while the vendor-linked variant
			// below uses GetReportVendorLinkedExpenses.
			var data = await _httpClient.PostList<ConsignmentReportFilterModel, ConsignmentReportDto>("GetReportLinkedExpenses", filter);
			return data.List.ToList();
		}

		public async Task<ConsignmentReportTotalsDto> LoadTotals(ConsignmentReportBillsLinkedExpenseFilter filter)
		{
			return await _httpClient.Post<ConsignmentReportFilterModel, ConsignmentReportTotalsDto>("LoadReportLinkedExpensesTotals", filter);
		}

        public async Task<IList<ConsignmentReportDto>> Search(ConsignmentReportVendorLinkedExpensesFilter filter)
		{
			var data = await _httpClient.PostList<ConsignmentReportFilterModel, ConsignmentReportDto>("GetReportVendorLinkedExpenses", filter);
			return data.List.ToList();
		}

		public async Task<ConsignmentReportTotalsDto> LoadTotals(ConsignmentReportVendorLinkedExpensesFilter filter)
		{
			return await _httpClient.Post<ConsignmentReportFilterModel, ConsignmentReportTotalsDto>("LoadReportVendorLinkedExpensesTotals", filter);
		}

		public async Task<IList<ConsignmentReportDto>> Search(ConsignmentReportAdjustmentsFilter filter)
		{
			// The Adjustments filter is sent to the GetReportInventoryAdjustments endpoint, so the
			// filter name and the endpoint name differ here.
			var data = await _httpClient.PostList<ConsignmentReportFilterModel, ConsignmentReportDto>("GetReportInventoryAdjustments", filter);
			return data.List.ToList();
		}

		public async Task<ConsignmentReportTotalsDto> LoadTotals(ConsignmentReportAdjustmentsFilter filter)
		{
			return await _httpClient.Post<ConsignmentReportFilterModel, ConsignmentReportTotalsDto>("LoadReportInventoryAdjustmentsTotals", filter);
		}

		/// <summary>
		/// Sends the same request, with the same types, as the sales Search overload further down,
		/// but under a distinct method name.
		/// </summary>
		public async Task<IList<ConsignmentReportSalesItemModel>> SearchReportSales(ConsignmentReportSalesFilter filter)
		{
			var data = await _httpClient.PostList<ConsignmentReportSalesFilter, ConsignmentReportSalesItemModel>("GetReportSales", filter);
			return data.List.ToList();
		}

        public async Task<IList<ConsignmentReportDto>> Search(ConsignmentReportItemReceiptsFilter filter)
        {
            var data = await _httpClient.PostList<ConsignmentReportFilterModel, ConsignmentReportDto>("GetReportItemReceipts", filter);
            return data.List.ToList();
        }

		public async Task<ConsignmentReportTotalsDto> LoadTotals(ConsignmentReportItemReceiptsFilter filter)
		{
			return await _httpClient.Post<ConsignmentReportFilterModel, ConsignmentReportTotalsDto>("LoadReportItemReceiptsTotals", filter);
		}

		public async Task<IList<ConsignmentReportDto>> Search(ConsignmentReportVendorConsignmentFilter filter)
		{
            var data = await _httpClient.PostList<ConsignmentReportFilterModel, ConsignmentReportDto>("GetReportVendorConsignments", filter);
            return data.List.ToList();
        }

		public async Task<ConsignmentReportTotalsDto> LoadTotals(ConsignmentReportVendorConsignmentFilter filter)
		{
			return await _httpClient.Post<ConsignmentReportFilterModel, ConsignmentReportTotalsDto>("LoadReportVendorConsignmentsTotals", filter);
		}

		/// <summary>
		/// Returns the response body as a Stream from PostStream instead of a parsed DTO. The
		/// filter is passed without explicit generic arguments.
		/// </summary>
		public async Task<Stream> BuildExportReport(ConsignmentReportExportFilter filter)
		{
			return await _httpClient.PostStream("BuildExportReport", filter);
		}

		/// <summary>
		/// Sales rows use ConsignmentReportSalesItemModel, not ConsignmentReportDto, so this is the
		/// only ISearchService implementation here with a different result type.
		/// </summary>
		public async Task<IList<ConsignmentReportSalesItemModel>> Search(ConsignmentReportSalesFilter filter)
		{
			var data = await _httpClient.PostList<ConsignmentReportSalesFilter, ConsignmentReportSalesItemModel>("GetReportSales", filter);
			return data.List.ToList();
		}

		public async Task<Stream> BuildItemSoldHistoryExcelReport(OMS.Models.Shared.Item.Report.ItemSoldHistoryReportModel model)
		{
			// Sends the sold-history model and hands back the raw response stream, in the same way
			// as BuildExportReport.
			return await _httpClient.PostStream("BuildItemSoldHistoryExcelReport", model);
		}
	}
}
