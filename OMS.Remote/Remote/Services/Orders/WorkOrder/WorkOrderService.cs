/*
 * Forwards work order operations from the client to a remote HTTP API and turns some of the
 * answers into UI models. Every request goes through the one HttpApiClient, whose root segments
 * the constructor sets to "WorkOrder" before any call is made. WorkOrderMapper turns WorkOrderDto
 * results into WorkOrderModel and builds the save contract, and RecentTransactionMapper maps
 * related-transaction answers. Some methods only wrap others: Save calls SaveWorkOrder and then
 * Get, Delete calls DeleteWorkOrder, GetForAdd may call CreateByProductionLineRequest, and
 * ExportBomExcel calls ExportBomReport. Some list methods return null when the answer carries no
 * list, and others call ToList on it directly.
 */
using OMS.Core.Base;
using OMS.Domain.Base;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.RecentTransaction;
using OMS.Domain.Models.WorkOrder.ProductionLine;
using OMS.Domain.Models.WorkOrder.Scanning;
using OMS.Models.Schedule.Production;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.WorkOrder;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.WorkOrder;
using OMS.Models.Shared.Performer;
using OMS.Models.Shared.WorkOrder.Logs;
using OMS.Models.Shared.WorkOrder.Save;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using OMS.Reports.DataSources.Workorder;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.WorkOrder;
using System.IO;

namespace OMS.Remote.Services.Orders.WorkOrder;

/// <summary>
/// Two Search overloads are picked by filter type: a WorkOrderFilter searches work order list items
/// and a SearchFilterModel searches templates.
/// </summary>
public class WorkOrderService : ISearchService<WorkOrderListItemDto, WorkOrderFilter>,
	ISearchService<WorkOrderTemplateListItemDto, SearchFilterModel>
{
	/// <summary>
	/// Builds the save contract and maps work order DTOs back to models.
	/// </summary>
	private readonly WorkOrderMapper _workOrderMapper;
	private readonly HttpApiClient _httpClient;
	private readonly RecentTransactionMapper _recentTransactionMapper;

	public WorkOrderService(WorkOrderMapper workOrderMapper, HttpApiClient httpClient, RecentTransactionMapper recentTransactionMapper)
	{
		_workOrderMapper = workOrderMapper;
		_httpClient = httpClient;
		// The root is set on the client instance this service was given, so the relative names
		// used below ("SearchWorkOrders" and the rest) are resolved under it.
		_httpClient.SetRootSegments("WorkOrder");
		_recentTransactionMapper = recentTransactionMapper;
	}

	public async Task<IList<WorkOrderListItemDto>> LoadListItemsByIds(IList<long> ids)
	{
		// An empty id list returns an empty list without any server call.
		if (ids.Count == 0)
		{
			return [];
		}

		// Take is set to int.MaxValue so that paging does not drop any of the requested ids.
		var filter = new WorkOrderFilter { Ids = ids, Take = int.MaxValue };

		var response = await _httpClient.PostList<WorkOrderFilter, WorkOrderListItemDto>("SearchWorkOrders", filter);
		return response.List;
	}

	public async Task<IList<WorkOrderListItemDto>> Search(WorkOrderFilter filter)
	{
		var response = await _httpClient.PostList<WorkOrderFilter, WorkOrderListItemDto>("SearchWorkOrders", filter);
		return response.List;
	}

	public async Task<IList<WorkOrderTemplateListItemDto>> Search(SearchFilterModel filter)
	{
		// The filter's Search text is sent as the template Name, and its Skip and Take carry the
		// paging.
		var response = await _httpClient.PostList<NameFilter, WorkOrderTemplateListItemDto>(
				"SearchTemplates",
				new WorkOrderTemplateFilter
				{
					Name = filter.Search,
					Skip = filter.Skip,
					Take = filter.Take
				}
			);

		return response.List;
	}

	public async Task<IList<NameDto>> SearchShortTemplates(SearchFilterModel filter)
	{
		var response = await _httpClient.PostList<NameFilter, NameDto>("SearchShortTemplates", filter.GetNameFilter());
		return response.List;
	}

	public async Task<IList<NameModel>> LoadItemWorkOrders(long id)
	{
		// The id travels as an anonymous object, and the NameDto list is turned into NameModel
		// items by the mapper.
		var response = await _httpClient.GetList<object, NameDto>("LoadItemWorkOrders", new { id });
		return _workOrderMapper.Map(response.List.ToList());
	}

	public async Task<bool> DeleteWorkOrder(long? id)
	{
		return await _httpClient.Post<IdModel, bool>("DeleteWorkOrder", new IdModel { Id = id });
	}

	public async Task<bool> UnReserveWorkOrder(WorkOrderUnReserveModel model)
	{
		return await _httpClient.Post<WorkOrderUnReserveModel, bool>("UnReserveWorkOrder", model);
	}

	public async Task<WorkOrderModel> Get(long id)
	{
		var dto = await _httpClient.Get<object, WorkOrderDto>("GetWorkOrder", new { id });
		return _workOrderMapper.MapNewModel(dto);
	}

	public Task<WorkOrderUnReserveInfo> LoadWorkOrderUnReserveInfo(long id)
	{
		return _httpClient.Get<object, WorkOrderUnReserveInfo>("LoadWorkOrderUnReserveInfo", new { id });
	}

	/// <summary>
	/// The four flags and the ticket ids to remove go into the contract built by the mapper, and
	/// the server's result is returned unchanged.
	/// </summary>
	public async Task<SaveWorkOrderResult> SaveWorkOrder(WorkOrderModel model, bool close, bool needReserve, bool needReceive, bool recordBillOfMaterialConsummation, IList<long> ticketIdsForRemove = null)
	{
		var contract = _workOrderMapper.Map(model, close, needReserve, needReceive, recordBillOfMaterialConsummation, ticketIdsForRemove);
		var response = await _httpClient.Post<SaveWorkOrderContract, SaveWorkOrderResult>("SaveWorkOrder", contract);
		return response;
	}

	/// <summary>
	/// A new work order of the type, or the one the production line request makes when one is given.
	/// </summary>
	public async Task<WorkOrderModel> GetForAdd(WorkOrderGetForAddModel model)
	{
		// The pattern matches only a non-null request id, which then builds the order from that
		// production line request and skips the GetForAdd post.
		if (model.CopyFromProductionLineRequestId is { } requestId)
		{
			return await CreateByProductionLineRequest(requestId);
		}

		var dto = await _httpClient.Post<WorkOrderGetForAddModel, WorkOrderDto>("GetForAdd", model);
		return _workOrderMapper.MapNewModel(dto);
	}

	/// <summary>
	/// A new work order for the sale order line the seed names.
	/// </summary>
	public async Task<WorkOrderModel> GetForCreateFromSaleOrder(WorkOrderFromSaleOrderSeedModel seed)
	{
		var dto = await _httpClient.Post<WorkOrderFromSaleOrderSeedModel, WorkOrderDto>("GetForCreateFromSaleOrder", seed);
		return _workOrderMapper.MapNewModel(dto);
	}

	/// <summary>
	/// Saves the work order (with the tickets deleted from it) and answers with the order as it
	/// now stands, or with the reason the server refused it.
	/// </summary>
	public async Task<SaveWorkOrderResponse> Save(SaveWorkOrderModel model)
	{
		// Changes the caller's work order: its type is set from EntityType, and the request id is
		// copied only when the order has none yet.
		model.WorkOrder.WorkOrderType = model.EntityType;
		model.WorkOrder.ProductionLineRequestId ??= model.ProductionLineRequestId;

		try
		{
			// All four flags are false, so this save does not close, reserve, receive or record
			// bill of material consumption.
			var result = await SaveWorkOrder(model.WorkOrder, false, false, false, false, model.DeletedTickets);
			// A positive id reloads the order from the server, for example id 42 gives Get(42). A
			// null result or an id of 0 gives the passed order back as it was.
			return new SaveWorkOrderResponse
			{
				Model = result?.Id > 0 ? await Get(result.Id) : model.WorkOrder
			};
		}
		catch (OMS.Utils.Exceptions.RequestException exception)
		{
			// Only RequestException becomes an error response, and any other exception reaches the
			// caller.
			return new SaveWorkOrderResponse
			{
				ErrorMessage = exception.Message,
				Errors = exception.Errors
			};
		}
	}

	/// <summary>
	/// Deletes the work order and answers with it, or with the reason it was not deleted.
	/// </summary>
	public async Task<SaveWorkOrderResponse> Delete(WorkOrderModel model)
	{
		try
		{
			// A true answer echoes the passed model, and false gives a fixed message with no
			// Errors.
			return await DeleteWorkOrder(model.Id)
				? new SaveWorkOrderResponse { Model = model }
				: new SaveWorkOrderResponse { ErrorMessage = "The work order was not deleted." };
		}
		catch (OMS.Utils.Exceptions.RequestException exception)
		{
			return new SaveWorkOrderResponse
			{
				ErrorMessage = exception.Message,
				Errors = exception.Errors
			};
		}
	}

	/// <summary>
	/// Whether another work order already has the outside id; an empty id has none.
	/// </summary>
	public async Task<bool> CheckExistExternalId(long? id, string externalId)
	{
		// Null or empty external ids return false without a request.
		if (string.IsNullOrEmpty(externalId))
		{
			return false;
		}

		return await _httpClient.Get<object, bool>("CheckExistExternalId", new { id, externalId });
	}

	/// <summary>
	/// Reopens the work order into the given status.
	/// </summary>
	public async Task<bool> ReOpen(ReOpenWorkOrderModel model)
	{
		return await _httpClient.Post<ReOpenWorkOrderModel, bool>("ReOpenWorkOrder", model);
	}

	/// <summary>
	/// Changes a ticket with what was produced on it (and its status, when one is given).
	/// </summary>
	public Task<ApiResponseModel<ChangeWorkOrderTicketStatusResult>> ChangeTicketStatus(ChangeWorkOrderTicketStatusIn model)
	{
		// Posts the whole model to ChangeTicketStatus, the same endpoint the WorkOrderTicketDto
		// overload uses.
		return _httpClient.RunRequest<ChangeWorkOrderTicketStatusIn, ApiResponseModel<ChangeWorkOrderTicketStatusResult>>("ChangeTicketStatus", model, true, RequestType.Post);
	}

	/// <summary>
	/// Records the work order's inventory cost.
	/// </summary>
	public Task<RecordWorkOrderInventoryCostResult> RecordWorkOrderInventoryCost(long id)
	{
		// Wraps the id in a RecordWorkOrderInventoryCostModel and calls the model overload.
		return RecordWorkOrderInventoryCost(new RecordWorkOrderInventoryCostModel { Id = id });
	}

	/// <summary>
	/// The work order's bill of materials as an Excel file (the content of the answer).
	/// </summary>
	public async Task<System.Net.Http.HttpResponseMessage> ExportBomExcel(WorkOrderModel model)
	{
		// A null model.Id throws InvalidOperationException from Value before any request is sent.
		var stream = await ExportBomReport(model.Id!.Value);
		// A null stream becomes Stream.Null, so the content is empty rather than null.
		return new System.Net.Http.HttpResponseMessage
		{
			Content = new System.Net.Http.StreamContent(stream ?? Stream.Null)
		};
	}

	public async Task<IList<WorkOrderProductionFlowDto>> LoadWorkOrderProductionFlowsAsync(long id)
	{
		// Fetches the production flows of the work order by id and copies them into a list.
		return (await _httpClient.GetList<object, WorkOrderProductionFlowDto>("LoadWorkOrderProductionFlows", new { id })).List.ToList();
	}

	public async Task<string> GetTicketNumberByFlow(long id)
	{
		return await _httpClient.Get<object, string>("GetTicketNumberByFlow", new { id });
	}

	/// <summary>
	/// Builds an unsaved work order from the production line request, mapped the same way as a new
	/// model.
	/// </summary>
	public async Task<WorkOrderModel> CreateByProductionLineRequest(long id)
	{
		var dto = await _httpClient.Get<object, WorkOrderDto>("CreateByProductionLineRequest", new { id });
		return _workOrderMapper.MapNewModel(dto);
	}

	public async Task<ProductionLineRequestProductionInfo> LoadWorkOrderProductionInfo(long id)
	{
		return await _httpClient.Get<object, ProductionLineRequestProductionInfo>("LoadWorkOrderProductionInfo", new { id });
	}

	public Task<ApiResponseModel<ChangeWorkOrderTicketStatusResult>> ChangeTicketStatus(WorkOrderTicketDto ticket)
	{
		return _httpClient.RunRequest<WorkOrderTicketDto, ApiResponseModel<ChangeWorkOrderTicketStatusResult>>("ChangeTicketStatus", ticket, true, RequestType.Post);
	}

	public async Task<RelatedTransactionInfoModel> LoadWorkOrderRecentTransactionsGroupByOwner(long id)
	{
		// nameof makes the endpoint name the same as this method's name.
		var dto = await _httpClient.Get<object, RelatedTransactionInfoDto>(nameof(LoadWorkOrderRecentTransactionsGroupByOwner), new { id });
		return _recentTransactionMapper.Map(dto);
	}

	public async Task<RelatedTransactionInfoModel> LoadRelatedTransactionInfo(long id)
	{
		var dto = (await _httpClient.Get<object, RelatedTransactionInfoDto>("LoadRelatedTransactionInfo", new { id }));
		return _recentTransactionMapper.Map(dto);
	}

	public async Task<IList<WorkOrderTicketDataSourceRow>> BuildWorkOrderTicketsLabelDataSource(WorkOrderTicketsPrintLabelModel model)
	{
		// Yields null rather than an empty list when the answer has no list.
		return (await _httpClient.PostList<WorkOrderTicketsPrintLabelModel, WorkOrderTicketDataSourceRow>("BuildWorkOrderTicketsLabelDataSource", model)).List?.ToList();
	}
	public async Task<IList<WorkOrderTicketDataSourceRow>> BuildWorkOrderCompleteTicketsLabelDataSource(WorkOrderTicketsPrintLabelModel model)
	{
		return (await _httpClient.PostList<WorkOrderTicketsPrintLabelModel, WorkOrderTicketDataSourceRow>("BuildWorkOrderCompleteTicketsLabelDataSource", model)).List?.ToList();
	}

	public async Task<WorkOrderBillOfMaterialsDataSourceRow> BuildWorkOrderBomLabelDataSource(long? ticketId)
	{
		// A null ticket id gives an empty row and makes no request.
		if (ticketId == null)
		{
			return new WorkOrderBillOfMaterialsDataSourceRow();
		}

		// Delegates to the list overload with a one-item list. If no row comes back,
		// FirstOrDefault gives null, because the ! only silences the compiler warning.
		var result = await BuildWorkOrderBomLabelDataSource([ticketId!.Value]);
		return result.FirstOrDefault()!;
	}

	public async Task<IList<WorkOrderBillOfMaterialsDataSourceRow>> BuildWorkOrderBomLabelDataSource(IList<long> ticketIds)
	{
		// The ticket ids are sent in an IdsModel body.
		return (await _httpClient.PostList<IdsModel, WorkOrderBillOfMaterialsDataSourceRow>("BuildWorkOrderBillOfMaterialsLabelDataSource", new IdsModel { Ids = ticketIds })).List.ToList();
	}

	public async Task<WorkOrderBillOfMaterialsDataSourceRow> BuildDraftWorkOrderBomLabelDataSource(WorkOrderDraftTicketPrintLabelModel model)
	{
		// Builds the label row from a draft ticket model sent as the body.
		return await _httpClient.Post<WorkOrderDraftTicketPrintLabelModel, WorkOrderBillOfMaterialsDataSourceRow>("BuildDraftWorkOrderBillOfMaterialsLabelDataSource", model);
	}


	/// <summary>
	/// Uses the same ReOpenWorkOrder endpoint as ReOpen, but with only the id in the body.
	/// </summary>
	public async Task<bool> ReOpenWorkOrder(long id)
	{
		return await _httpClient.Post<IdModel, bool>("ReOpenWorkOrder", new IdModel { Id = id });
	}

	/// <summary>
	/// deliverToFinalDestination is false unless the caller asks for it.
	/// </summary>
	public async Task<QuickCompleteWorkOrderResult> QuickComplete(long id, bool deliverToFinalDestination = false)
	{
		return await _httpClient.Post<QuickCompleteWorkOrderRequestModel, QuickCompleteWorkOrderResult>("QuickComplete", new QuickCompleteWorkOrderRequestModel
		{
			Id = id,
			DeliverToFinalDestination = deliverToFinalDestination
		});
	}

	public async Task<QuickCompleteWorkOrderResult> ValidateQuickComplete(long id)
	{
		// Returns the same result type as QuickComplete, fetched with GET.
		return await _httpClient.Get<object, QuickCompleteWorkOrderResult>("ValidateQuickComplete", new { id });
	}

	/// <summary>
	/// The work orders, the given one among them, that are scheduled together with it without a
	/// bill of production.
	/// </summary>
	public async Task<IList<long>> GetWorkOrderIdsWithoutBPAsync(long id)
	{
		// The id is sent as a query value, and the list of ids is copied.
		return (await _httpClient.GetList<object, long>("GetWorkOrderIdsWithoutBP", new { id })).List.ToList();
	}

	/// <summary>
	/// The performers of the department that have the role.
	/// </summary>
	public async Task<IList<WorkOrderPerformerDto>> GetAvailablePerformersAsync(NameDto department, NameDto role)
	{
		// A null department or role sends a null id for it.
		return (await _httpClient.GetList<object, WorkOrderPerformerDto>("GetAvailablePerformers", new { departmentId = department?.Id, roleId = role?.Id })).List.ToList();
	}

	/// <summary>
	/// The performers recommended for the work order, limited as the filter says.
	/// </summary>
	public async Task<IList<RecommendedPerformerDto>> GetRecommendedPerformersAsync(long id, SearchFilterModel filter)
	{
		// Only the work order id and the filter's DepartmentId and Search are sent.
		return (await _httpClient.PostList<object, RecommendedPerformerDto>("GetRecommendedPerformers", new { id, filter.DepartmentId, filter.Search })).List.ToList();
	}

	public async Task<bool> ReAllocateTickets(long id)
	{
		return await _httpClient.Post<IdModel, bool>("ReAllocateTickets", new IdModel { Id = id });
	}

	public async Task<bool> ChangeTicketQty(long id, decimal ticketQty)
	{
		// The ticket quantity travels as Qty next to the id in a QtyModel.
		return await _httpClient.Post<QtyModel, bool>("ChangeTicketQty", new QtyModel { Id = id, Qty = ticketQty });
	}

	public async Task<IList<WorkOrderTicketLogDto>> SearchTicketLogs(WorkOrderTicketLogFilter filter)
	{
		// Yields null when the answer has no list.
		return (await _httpClient.PostList<WorkOrderTicketLogFilter, WorkOrderTicketLogDto>("SearchTicketLogs", filter)).List?.ToList();
	}

	public async Task<RecordWorkOrderInventoryCostResult> RecordWorkOrderInventoryCost(RecordWorkOrderInventoryCostModel model)
	{
		return await _httpClient.Post<RecordWorkOrderInventoryCostModel, RecordWorkOrderInventoryCostResult>("RecordWorkOrderInventoryCost", model);
	}

	public async Task<bool> AddLogToOrderAsync(long workOrderId, IList<long> scanLogIds)
	{
		// Pairs the work order id with the scan log ids to attach.
		var model = new WorkOrderAddLogContract { WorkOrderId = workOrderId, ScanLogIds = scanLogIds };
		return await _httpClient.Post<WorkOrderAddLogContract, bool>("AddLogToOrder", model);
	}

	public async Task<bool> Reserve(IList<IdQtyDto> itemsToAllocate)
	{
		// The list of id and quantity pairs is posted as the body itself.
		return await _httpClient.Post<IList<IdQtyDto>, bool>("Reserve", itemsToAllocate);
	}

	public async Task<bool> UnReserve(IList<long> itemIds)
	{
		return await _httpClient.Post<IList<long>, bool>("UnReserve", itemIds);
	}

	public async Task<bool> RecordBillOfMaterialConsummation(long itemId, decimal qty, IList<WorkOrderBillOfMaterialModel> billOfMaterials)
	{
		// Each bill of material line is mapped by the mapper before sending. A null
		// billOfMaterials list throws ArgumentNullException from Select.
		var model = new CopyWorkOrderBillOfMaterialToItemModel
		{
			ItemId = itemId,
			Qty = qty,
			BillOfMaterials = billOfMaterials.Select(_workOrderMapper.MapBillOfMaterial).ToList()
		};

		return await _httpClient.Post<CopyWorkOrderBillOfMaterialToItemModel, bool>("RecordBillOfMaterialConsummation", model);
	}

	public Task<bool> ScanWorkOrderAsync(ScanBomModel model)
	{
		// Builds a contract with exactly one scanned item. A null work order id throws from Value,
		// and a null ScannedQty is sent as 0.
		var contract = new WorkOrderScanContract
		{
			WorkOrderId = model.WorkOrder.Id!.Value,
			BillOfMaterials = new List<WorkOrderScanItemContract>
			{
				new()
				{
					ItemId = model.Item.Id!,
					ScannedQty = model.ScannedQty.GetValueOrDefault(),
					ProductionLot = model.LotNumber,
					ExceptionLog = model.ExceptionLog,
					SecondaryLog = model.SecondaryLog,
					SearchTerm = model.SecondaryLog,
					ManufacturerPartNumber = model.ManufacturerPartNumber,
					ImageId = model.ImageId
				}
			}
		};
		// The task is returned without awaiting, so request failures appear where the caller
		// awaits it.
		return _httpClient.Post<WorkOrderScanContract, bool>("ScanWorkOrder", contract);
	}

	public async Task<WorkOrderBillOfMaterialsQtyLogsDataSourceRow> BuildWorkOrderBomQtyLogsDataSource(long workOrderId, List<long> selectedLogIds)
	{
		// Sends the work order id together with only the chosen log ids.
		var model = new WorkOrderBillOfMaterialQtyLogsPrintModel
		{
			WorkOrderId = workOrderId,
			SelectedLogIds = selectedLogIds
		};

		return await _httpClient.Post<WorkOrderBillOfMaterialQtyLogsPrintModel, WorkOrderBillOfMaterialsQtyLogsDataSourceRow>("BuildWorkOrderBillOfMaterialsQtyLogsDataSource", model);
	}

	public async Task<Stream> ExportBomReport(long workOrderId)
	{
		// The id goes as a query value, and the stream comes back as the client returns it, which
		// ExportBomExcel may receive as null.
		var result = await _httpClient.GetStream("ExportWorkOrderBomReport", new { id = workOrderId });
		return result;
	}

	public async Task<UomWorkOrder> ConvertWorkOrder(ConvertUomParameter<UomWorkOrder> model)
	{
		// nameof makes the endpoint name "ConvertWorkOrder".
		return await _httpClient.Post<ConvertUomParameter<UomWorkOrder>, UomWorkOrder>(
			nameof(ConvertWorkOrder),
			model
			);
	}

	public async Task<UomWorkOrderBillOfMaterial> ConvertBillOfMaterial(ConvertUomParameter<UomWorkOrderBillOfMaterial> model)
	{
		// nameof makes the endpoint name "ConvertBillOfMaterial".
		return await _httpClient.Post<ConvertUomParameter<UomWorkOrderBillOfMaterial>, UomWorkOrderBillOfMaterial>(
			nameof(ConvertBillOfMaterial),
			model
			);
	}
}
