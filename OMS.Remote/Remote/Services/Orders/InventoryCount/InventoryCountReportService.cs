/*
 * Requests inventory-count reports from the server, built either from an order and items the
 * client holds or from stored order ids. The stream methods return the rendered report, and the
 * data-source methods return the rows a report is built from. Every request carries the client's
 * UTC offset from TimeZoneHelper alongside the content.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryCount.Edit;
using OMS.Models.Shared.Reports;
using OMS.Reports.DataSources.InventoryCountReport;
using OMS.Shared.Common.Helpers;

namespace OMS.Remote.Services.Orders.InventoryCount
{
	public class InventoryCountReportService
	{
		private readonly HttpApiClient _httpClient;

		public InventoryCountReportService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			_httpClient.SetRootSegments("Reports", "InventoryCountReports");
		}

		/// <summary>
		/// This overload sends the order model and items as they are held on the client; the ids
		/// overload below leaves the server to load the orders itself.
		/// </summary>
		public async Task<Stream> CreateReport(
			InventoryCountOrderDto model, IList<InventoryCountOrderItemDto> items)
		{
			return await _httpClient.PostStream(
				"CreateReport",
				new ReportRequestModel<InventoryCountOrderDto, InventoryCountOrderItemDto>
				{
					Model = model,
					Items = items,
					TimeZoneOffset = TimeZoneHelper.UtcOffset
				});
		}

		public async Task<Stream> CreateReport(IList<long> ids)
		{
			return await _httpClient.PostStream(
				"CreateReportByIds",
				new ReportRequestByIdsModel()
				{
					Ids = ids,
					TimeZoneOffset = TimeZoneHelper.UtcOffset
				});
		}

		public async Task<InventoryCountDataSourceRow> CreateDataSource(
			InventoryCountOrderDto model, IList<InventoryCountOrderItemDto> items)
		{
			var request = new ReportRequestModel<InventoryCountOrderDto, InventoryCountOrderItemDto>()
			{
				Model = model,
				Items = items,
				TimeZoneOffset = TimeZoneHelper.UtcOffset
			};

			var result = await _httpClient
				.Post<ReportRequestModel<InventoryCountOrderDto, InventoryCountOrderItemDto>, InventoryCountDataSourceRow>(
					"CreateDataSource", request);

			return result;
		}

		/// <summary>
		/// Sends the same ids request as CreateReport(ids), but posts to the data-source action and
		/// returns rows instead of a stream.
		/// </summary>
		public async Task<IList<InventoryCountDataSourceRow>> CreateDataSources(IList<long> ids)
		{
			var request = new ReportRequestByIdsModel()
			{
				Ids = ids,
				TimeZoneOffset = TimeZoneHelper.UtcOffset
			};

			var result = await _httpClient
				.PostList<ReportRequestByIdsModel, InventoryCountDataSourceRow>(
					"CreateDataSourceByIds", request);

			// ToList copies the server's list into a new List before returning it.
			return result.List.ToList();
		}

		/// <summary>
		/// Takes a List rather than an IList, unlike the other methods, and posts the same request
		/// shape as CreateReport to the Excel action.
		/// </summary>
		public async Task<Stream> CreateExcelReport(
			InventoryCountOrderDto model, List<InventoryCountOrderItemDto> items)
		{
			var request = new ReportRequestModel<InventoryCountOrderDto, InventoryCountOrderItemDto>()
			{
				Model = model,
				Items = items,
				TimeZoneOffset = TimeZoneHelper.UtcOffset
			};

			var result = await _httpClient
				.PostStream("CreateInventoryCountExcelReport", request);

			return result;
		}
	}
}
