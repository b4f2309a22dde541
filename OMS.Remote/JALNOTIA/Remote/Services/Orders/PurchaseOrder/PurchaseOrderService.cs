/*
 * Client-side gateway for purchase orders. Most public methods pack their arguments into a request
 * model or an anonymous object and send it through the injected HttpApiClient, whose root segments
 * the constructor sets to PurchaseOrder. The reply is then converted by one of the injected
 * mappers or returned as is. Every full order goes through the private MapModel, which adds
 * vendor, truck type, lines, expenses, hold info and contact cards to the base mapping and then
 * chooses the shipping address. The three save paths (SaveAndProcess, SaveDraft and
 * UpdateNotClosedPurchaseOrder) map header, lines and expenses the same way before posting.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.RecentTransaction;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.OrderAllocationInfo.Params;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder.Save;
using OMS.Models.Shared.PurchaseOrder.Suggest;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.PurchaseOrder;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums.PurchaseOrder;
using System.Collections.ObjectModel;

namespace OMS.Remote.Services.Orders.PurchaseOrder;

/// <summary>
/// Two search contracts are served by Search overloads chosen by filter type: PurchaseOrderFilter
/// yields list items from Search, OpenPurchaseOrderFilter yields open-order items from
/// SearchOpenOrders.
/// </summary>
public class PurchaseOrderService : ISearchService<PurchaseOrderListItemModel, PurchaseOrderFilter>, 
    ISearchService<OpenPurchaseOrderListItemModel, OpenPurchaseOrderFilter>, OMS.Remote.Services.Interfaces.IOrderAllocationService
{
    /// <summary>
    /// Shared by every call; the endpoint names passed below are relative to the root segments the
    /// constructor sets on it.
    /// </summary>
    private readonly HttpApiClient _httpClient;

    /// <summary>
    /// Turns related-document and related-transaction dtos into models for LoadRelatedDocuments and
    /// LoadRelatedTransactionInfo.
    /// </summary>
    private readonly RecentTransactionMapper _recentTransactionMapper;

    /// <summary>
    /// Maps the order header both ways, and also acknowledgement logs, hold-on info, list items,
    /// short orders and suggestion settings.
    /// </summary>
    private readonly PurchaseOrderMapper _purchaseOrderMapper;

    /// <summary>
    /// Maps lines both ways: short models to contracts for the saves, dtos back for loads and for
    /// lines created from requests.
    /// </summary>
    private readonly PurchaseOrderItemMapper _purchaseOrderItemMapper;

    /// <summary>
    /// Maps expense lists for the saves and single expenses through MapExpense when a full order is
    /// loaded.
    /// </summary>
    private readonly PurchaseOrderExpenseMapper _purchaseOrderExpenseMapper;

    /// <summary>
    /// Converts notes both ways for LoadPurchaseOrderNotes and SavePurchaseOrderNotes.
    /// </summary>
    private readonly OrderNoteMapper _orderNoteMapper;
    
    /// <summary>
    /// Stores the mappers and the client, then sets the client's root segments to PurchaseOrder, so
    /// every endpoint name used later depends on this call having run.
    /// </summary>
    public PurchaseOrderService(PurchaseOrderMapper purchaseOrderMapper, PurchaseOrderItemMapper purchaseOrderItemMapper, HttpApiClient httpClient, RecentTransactionMapper recentTransactionMapper, OrderNoteMapper orderNoteMapper, PurchaseOrderExpenseMapper purchaseOrderExpenseMapper)
	{
        _recentTransactionMapper = recentTransactionMapper;
        _purchaseOrderMapper = purchaseOrderMapper;
        _purchaseOrderItemMapper = purchaseOrderItemMapper;
        _orderNoteMapper = orderNoteMapper;
        _purchaseOrderExpenseMapper = purchaseOrderExpenseMapper;
        _httpClient = httpClient;
        _httpClient.SetRootSegments("PurchaseOrder");
    }

	public async Task<PurchaseOrderModel> GetNewEmptyOrderInfo()
	{
		// nameof ties the endpoint name to the method name, so renaming a method that uses nameof
		// changes the endpoint it calls; the blank template then goes through MapModel like any
		// loaded order.
		var result = await _httpClient.Get<Models.Shared.PurchaseOrder.PurchaseOrderDto>(nameof(GetNewEmptyOrderInfo));
		return MapModel(result);
    }

    public async Task<bool> ApproveOrder(ApprovePurchaseOrderModel model)
	{
		// Posts to the literal endpoint Approve, not the method name; the bool reply is returned
		// unchanged.
		var result = await _httpClient.Post<ApprovePurchaseOrderModel,bool>("Approve",model);
		return result;
	}

	public async Task<long> CompleteServicePurchaseOrder(long purchaseOrderId, bool needCreateBill)
	{
		// Both arguments are packed into one CompletePurchaseOrderModel body, and the long reply
		// is returned unchanged.
		var result = await _httpClient.Post<Models.Shared.PurchaseOrder.CompletePurchaseOrderModel, long>(nameof(CompleteServicePurchaseOrder),new Models.Shared.PurchaseOrder.CompletePurchaseOrderModel()
		{
			PurchaseOrderId	= purchaseOrderId,
			NeedCreateBill = needCreateBill
		});
		return result;
	}

	public async Task<bool> RejectOrder(long purchaseOrderId, string message)
	{
		// OrderMessageModel carries the order id and the rejection text; the message is sent
		// exactly as given, null or empty included.
		var result = await _httpClient.Post<Models.Shared.OrderMessageModel, bool>("Reject", new Models.Shared.OrderMessageModel()
		{
			OrderId = purchaseOrderId,
			Message = message
		});
		return result;
	}

	public async Task<Domain.Models.AcknowledgementLogModel?> LastAcknowledgementLog(long purchaseOrderId)
	{
		// The id travels as the anonymous object's purchaseOrderId property, so the property name
		// must stay as written.
		var result = await _httpClient.Get<object, Models.Shared.AcknowledgementLogDto?>("LastAcknowledgementLog",new {purchaseOrderId});

		Domain.Models.AcknowledgementLogModel? model = null;
		// A null reply is kept as null rather than mapped, so callers must handle an order with no
		// acknowledgement log.
		if (result != null)
		{
			model = _purchaseOrderMapper.MapAcknowledgementLog(result);
		}

		return model;
	}
	
	public async Task<bool> DeleteDraft(Models.Shared.ActionModel model)
	{
		// DeleteDraft, VoidOrder, CloseOrder and ConvertToDraft share the same ActionModel body
		// and differ only in endpoint name and reply type.
		return await _httpClient.Post<Models.Shared.ActionModel, bool>("DeleteDraft", model);
	}

	public async Task<PurchaseOrderActionsResult> VoidOrder(Models.Shared.ActionModel model)
	{
		return await _httpClient.Post<Models.Shared.ActionModel, PurchaseOrderActionsResult>("VoidOrder", model);
	}

	public async Task<PurchaseOrderActionsResult> CloseOrder(Models.Shared.ActionModel model)
	{
		return await _httpClient.Post<Models.Shared.ActionModel, PurchaseOrderActionsResult>("CloseOrder", model);
	}

	public async Task<PurchaseOrderActionsResult> ConvertToDraft(Models.Shared.ActionModel model)
	{
		return await _httpClient.Post<Models.Shared.ActionModel, PurchaseOrderActionsResult>("ConvertToDraft", model);
	}

	public async Task<RecentTransactionItemModel[]> LoadRelatedDocuments(long id)
	{
		var dto = await _httpClient.Get<object, IList<Models.Shared.RecentTransaction.RecentTransactionItemDto>>("LoadRelatedDocuments",new {id});
		// Each dto is mapped one by one into an array; Select on a null reply would throw, so this
		// relies on the server sending a list, even an empty one.
		var result = dto.Select(x => _recentTransactionMapper.Map(x)).ToArray();
		return result;
	}

    public async Task<PurchaseOrderModel> Get(long id, OrderLoadType loadType = default)
	{
		// loadType is the enum's default value when the caller omits it; the reply goes to
		// MapModel, which reads its properties and so needs a non-null dto.
		var result = await _httpClient.Get<object, Models.Shared.PurchaseOrder.PurchaseOrderDto>(nameof(Get), new {id, loadType});

		return MapModel(result);
	}

	/// <summary>
	/// The orders with the given ids, each mapped as Get maps one.
	/// </summary>
	public async Task<IList<PurchaseOrderModel>> GetListById(IList<long> ids)
	{
		// Ids go in a body rather than as a query value; Select keeps the order of the server's
		// list.
		var result = await _httpClient.PostList<Models.Shared.Base.IdsModel, Models.Shared.PurchaseOrder.PurchaseOrderDto>(nameof(GetListById), new Models.Shared.Base.IdsModel { Ids = ids });

		return result.List.Select(MapModel).ToList();
	}

	public async Task<PurchaseOrderModel> GetNewMergedOrder(long? vendorId, IList<long> orderIds)
	{
		var model = new Models.Shared.PurchaseOrder.GetNewMergedOrderModel()
		{
			VendorId = vendorId,
			OrderIds = orderIds
		};

		// vendorId may be null; the reply is mapped like a loaded order, so the shipping-address
		// rule in MapModel applies to the merged order too.
		var dto = await _httpClient.Post<Models.Shared.PurchaseOrder.GetNewMergedOrderModel, Models.Shared.PurchaseOrder.PurchaseOrderDto>(nameof(GetNewMergedOrder), model);

		return MapModel(dto);
	}
	
	public async Task<SavePurchaseOrderResult> SaveAndProcess(PurchaseOrderModel model, IList<PurchaseOrderItemShortModel> items, IList<PurchaseOrderExpenseModel> expenses, long[] mergedDrafts, bool createProductionRequest, bool saveItemDescriptionsToVendor, bool linkItemsToVendor)
	{
		// Builds the same body as SaveDraft, but with the production-request and save-descriptions
		// flags instead of actions and validation state; linkItemsToVendor only steers the header
		// mapping.
		var dto = new SavePurchaseOrderModel()
		{
			PurchaseOrder = _purchaseOrderMapper.Map(model, linkItemsToVendor), 
			Items = this._purchaseOrderItemMapper.MapList(items).ToList(),
			Expenses = _purchaseOrderExpenseMapper.MapList(expenses),
			MergedDraftIds = mergedDrafts,
			CreateProductionRequest = createProductionRequest,
			SaveItemDescriptionsToVendor = saveItemDescriptionsToVendor
		};
		var result = await _httpClient.Post<SavePurchaseOrderModel, SavePurchaseOrderResult>(nameof(SaveAndProcess), dto);

		return result;
	}
	
	public async Task<bool> SaveDraft(PurchaseOrderModel model, IList<PurchaseOrderItemShortModel> items, IList<PurchaseOrderExpenseModel> expenses, long[] mergedDrafts, bool? hasValidationErrors, bool linkItemsToVendor, IList<Models.Shared.ActionModel>? actions = null)
	{
		// hasValidationErrors is passed through as given, null included, so the server can tell
		// "not checked" from "checked and clean".
		var dto = new SavePurchaseOrderModel()
		{
			PurchaseOrder = _purchaseOrderMapper.Map(model, linkItemsToVendor), 
			Items = this._purchaseOrderItemMapper.MapList(items).ToList(),
			Expenses = _purchaseOrderExpenseMapper.MapList(expenses),
			MergedDraftIds = mergedDrafts,
			ActionModels = actions??new List<Models.Shared.ActionModel>(),
			HasValidationErrors = hasValidationErrors
		};

		var result = await _httpClient.Post<SavePurchaseOrderModel, bool>(nameof(SaveDraft), dto);

		return result;
	}

	public async Task<IList<PurchaseOrderListItemModel>> CreatePoDraftFromRequests(long[] requestIds, bool isDeleted, bool skipTruckType, bool groupByCustomer = false, bool markRequestsAsUsed = false, bool combineReplacementPos = false)
	{
		// The three optional flags default to false; all six values are copied into one body.
		Models.Shared.PurchaseOrder.Save.CreatePoDraftFromRequestsModel model = new()
		{
			Ids = requestIds,
			IsDeleted = isDeleted,
			SkipTruckType = skipTruckType,
			GroupByCustomer = groupByCustomer,
			MarkRequestsAsUsed = markRequestsAsUsed,
			CombineReplacementPos = combineReplacementPos
		};

		var result = await _httpClient.PostList<Models.Shared.PurchaseOrder.Save.CreatePoDraftFromRequestsModel, Models.Shared.PurchaseOrder.PurchaseOrderListItemDto>(nameof(CreatePoDraftFromRequests), model);

		// The method group makes the compiler pick the header mapper's Map overload that accepts
		// PurchaseOrderListItemDto.
		return result.List.Select(_purchaseOrderMapper.Map).ToList();
	}

	public async Task<bool> IsReplacementPurchaseOrderRequestsSplitMixed(long[] requestIds)
	{
		// The array is wrapped in an IdsModel body and the bool reply is returned unchanged.
		var result = await _httpClient.Post<Models.Shared.Base.IdsModel, bool>(nameof(IsReplacementPurchaseOrderRequestsSplitMixed), new Models.Shared.Base.IdsModel(){Ids = requestIds});
		
		return result;
	}

	public async Task<IList<PurchaseOrderListItemModel>> Search(PurchaseOrderFilter filter)
	{
		// Posts the filter to Search and maps each list item, keeping the server's order.
		var result = await _httpClient.PostList<Models.Shared.Filter.PurchaseOrder.PurchaseOrderFilter, Models.Shared.PurchaseOrder.PurchaseOrderListItemDto>("Search", filter);

		return result.List.Select(_purchaseOrderMapper.Map).ToList();
	}

	public async Task<Models.Shared.PurchaseOrder.PurchaseOrderCounters> LoadCounters(PurchaseOrderFilter filter)
	{
		// When the filter's GetCounterCancellationToken returns null, the ?. and ?? fall back to
		// default, a CancellationToken that never cancels.
		var result = await _httpClient.Post<PurchaseOrderFilter, Models.Shared.PurchaseOrder.PurchaseOrderCounters>("LoadCounters", filter, cancellationToken: filter.GetCounterCancellationToken()?.Token??default);

		return result;
	}

	public async Task<bool> VendorPoNumberUnique(long? purchaseOrderId, long vendorId, string poNumber)
	{
		// purchaseOrderId may be null; all three values travel in one anonymous object whose
		// property names come from the parameters.
		var result = await _httpClient.Get<object, bool>(nameof(VendorPoNumberUnique) ,new {purchaseOrderId, vendorId, poNumber});
		return result;
	}

	public async Task<PurchaseOrderActionsResult> UpdateNotClosedPurchaseOrder(PurchaseOrderModel model, IList<PurchaseOrderItemShortModel> items,IList<PurchaseOrderExpenseModel> expenses, IList<Models.Shared.ActionModel> actions, long[] mergedDrafts, bool linkItemsToVendor)
	{
		// actions is copied item by item into a new list and then into an array, so later changes
		// to the caller's list do not reach the body; a null actions throws at the foreach.
		var actionModels = new List<Models.Shared.ActionModel>();
		foreach (var action in actions)
		{
			actionModels.Add(action);
		}

		var updatePoModel = new UpdatePurchaseOrderModel()
		{
			PurchaseOrder = _purchaseOrderMapper.MapNotClosed(model, linkItemsToVendor), 
			Items = this._purchaseOrderItemMapper.MapList(items).ToList(),
			Expenses = _purchaseOrderExpenseMapper.MapList(expenses),
			ActionModels = actionModels.ToArray(),
			MergedOrderIds = mergedDrafts
		};

		var result = await _httpClient.Post<UpdatePurchaseOrderModel, PurchaseOrderActionsResult>(nameof(UpdateNotClosedPurchaseOrder), updatePoModel);

		return result;
	}

	public async Task<IList<Models.Shared.Base.NameDto>> SearchPurchaseOrdersByName(Models.Shared.Base.Filter.NameFilter filter, bool onlyOpen = false)
	{
		// Copies name and paging from the NameFilter, adds onlyOpen and delegates to the overload
		// below. For example, Name "PO-1", Skip 0, Take 20 and onlyOpen true give a
		// ShortPurchaseOrdersFilter holding those four values.
		var filterDto = new Models.Shared.Filter.PurchaseOrder.ShortPurchaseOrdersFilter
		{
			Name = filter.Name,
			Skip = filter.Skip,
			Take = filter.Take,
			OnlyOpen = onlyOpen
		};

		return await SearchPurchaseOrdersByName(filterDto);
	}
	public async Task<IList<Models.Shared.Base.NameDto>> SearchPurchaseOrdersByName(ShortPurchaseOrdersFilter filter)
	{
		// The server's name dtos are returned as a new list, without mapping.
		var result = await _httpClient.PostList<Models.Shared.Filter.PurchaseOrder.ShortPurchaseOrdersFilter,Models.Shared.Base.NameDto>("SearchPurchaseOrdersByName", filter);
		return result.List.ToList();
	}

	public async Task<RelatedTransactionInfoModel?> LoadRelatedTransactionInfo(long id)
	{
		// The reply is passed straight to the recent-transaction mapper's Map overload for
		// RelatedTransactionInfoDto.
		var result = await _httpClient.Get<object, Models.Shared.RecentTransaction.RelatedTransactionInfoDto>("LoadRelatedTransactionInfo", new { id});

		return _recentTransactionMapper.Map(result);
	}

	public async Task<bool> Ship(IList<long> orderIds)
	{
		// orderIds is copied with ToList, so the body holds its own list.
		return await _httpClient.Post<Models.Shared.Base.IdsModel,bool>("Ship", new Models.Shared.Base.IdsModel(){Ids = orderIds.ToList()});
	}

	public async Task<IList<Models.Shared.ConnectedObjectDto>> LoadConnectedObjects(long id, OMS.Shared.Common.Enums.ActionsManager.ActionType action)
	{
		// The single id is wrapped in a one-element list because the request model takes many ids;
		// the reply's List is returned as is, unmapped.
		var model = new Models.Shared.Actions.LoadConnectedObjectsModel();
		model.Ids = new List<long>(){id};
		model.Action = action;
        return (await _httpClient.PostList<Models.Shared.Actions.LoadConnectedObjectsModel, Models.Shared.ConnectedObjectDto>("LoadConnectedObjects", model)).List;
	}
	public async Task<IList<OpenPurchaseOrderListItemModel>> Search(OpenPurchaseOrderFilter filter)
	{
		// Open orders are searched on the SearchOpenOrders endpoint, not on Search; the mapper
		// overload is chosen by the OpenPurchaseOrderListItemDto type.
		var result = await _httpClient.PostList<Models.Shared.Filter.PurchaseOrder.OpenPurchaseOrderFilter, Models.Shared.PurchaseOrder.OpenPurchaseOrderListItemDto>("SearchOpenOrders", filter);

		return result.List.Select(_purchaseOrderMapper.Map).ToList();
	}


	public async Task<bool> Override(Models.Shared.HoldedOrderAdminOverrideInfoDto model)
	{
		// Sends the full override details unchanged; PurchaseOrderOverride, by contrast, sends
		// only an id and returns error text.
		return await _httpClient.Post<Models.Shared.HoldedOrderAdminOverrideInfoDto, bool>("Override", model);
	}
	public async Task<CustomerHoldOnInfoModel> GetCustomerHoldOnInfo(long purchaseOrderId)
	{
		var result = await _httpClient.Get<object, Models.Shared.Customer.CustomerHoldOnInfoDto>(nameof(GetCustomerHoldOnInfo), new { purchaseOrderId });

		// Uses MapHoldOnInfo, the same mapping MapModel applies to the hold info inside a full
		// order.
		return this._purchaseOrderMapper.MapHoldOnInfo(result);
	}

	public VendorContactCardShortModel Map(OMS.Models.Shared.Vendor.ContactCard.VendorContactCardShortDto dto)
	{
		// Flattens the dto's group id and name into a nested NameModel, and MapModel applies it to
		// every contact card. A dto with VendorContactGroupId 3 and VendorContactGroupName "Sales"
		// gets Group { Id = 3, Name = "Sales" }.
		return new VendorContactCardShortModel()
		{
			Id = dto.Id,
			ContactName = dto.ContactName, 
			Email = dto.Email,
			Title = dto.Title,
			Group = new OMS.Domain.Base.NameModel()
			{
				Id = dto.VendorContactGroupId,
				Name = dto.VendorContactGroupName
			}
		};
	}
	public async Task<IList<PurchaseOrderShortModel>> GetExistPurchaseOrdersBySaleOrderItemIdAsync(long saleOrderItemId)
	{
		// The Async suffix is not part of the endpoint name; the short dtos come back mapped into
		// an array.
		var result = await _httpClient.GetList<object, Models.Shared.PurchaseOrder.PurchaseOrderShortDto>("GetExistPurchaseOrdersBySaleOrderItemId", new {saleOrderItemId});

		return result.List.Select(this._purchaseOrderMapper.Map).ToArray();
	}

	public async Task<IList<SuggestPurchaseOrderDto>> CalculateSuggestPurchaseOrderItemsAsync(SuggestPurchaseOrderSettingsModel settingsModel)
	{
		// The header mapper turns the settings into a SuggestPurchaseOrderFilter before posting;
		// the suggestion dtos come back unmapped.
		var suggestDto = _purchaseOrderMapper.Map(settingsModel);
		var dtos = await _httpClient.PostList<Models.Shared.Filter.PurchaseOrder.SuggestPurchaseOrderFilter, Models.Shared.PurchaseOrder.Suggest.SuggestPurchaseOrderDto>("CalculateSuggestPurchaseOrderItems", suggestDto);

		return dtos.List.ToList();
	}

	public async Task<IList<PurchaseOrderItemShortModel>> CreatePurchaseOrderItemsFromRequestAsync(long purchaseOrderId, long[] requestIds, PurchaseOrderItemShortModel? purchaseOrderItem = null, LinkPORequestToPOMethod method = default)
	{
		PurchaseOrderItemShortContract? contract = null;
		// A line template is mapped only when one is given; otherwise PurchaseOrderItem stays null
		// in the body. method is the enum's default value when omitted.
		if (purchaseOrderItem != null)
		{
			contract = _purchaseOrderItemMapper.Map(purchaseOrderItem);
		}

		var dto = new OMS.Models.Shared.PurchaseOrder.Save.CreatePurchaseOrderItemsFromRequestModel()
		{
			Ids = requestIds,
			PurchaseOrderId = purchaseOrderId,
			PurchaseOrderItem = contract,
			Method = method,
		};
		
		var model = await _httpClient.PostList<OMS.Models.Shared.PurchaseOrder.Save.CreatePurchaseOrderItemsFromRequestModel, OMS.Models.Shared.PurchaseOrder.PurchaseOrderItemDto>("CreatePurchaseOrderItemsFromRequest", dto);

		// Created lines are mapped with the same item-mapper Map used for the lines in MapModel.
		return model.List.Select(this._purchaseOrderItemMapper.Map).ToArray();
	}

	public async Task<string> GetWebLink(long id, string userEmail)
	{
		// The user's e-mail travels with the order id, and the link text is returned unchanged.
		var result = await _httpClient.Get<object, string>("GetWebLink", new {id, userEmail});

		return result;
	}

	public async Task<IList<long>> ApproveDraftPurchaseOrdersBySaleOrder(long? saleOrderId)
	{
		// Posts to ProcessDraftPurchaseOrdersBySaleOrder with the body property id, which may be
		// null; the returned ids are copied into a new list.
		var model = await _httpClient.PostList<object, long>("ProcessDraftPurchaseOrdersBySaleOrder", new {id = saleOrderId});

		return model.List.ToList();
	}

	public async Task<IList<PurchaseOrderShortDto>> LoadShortOrdersByIds(IList<long> purchaseOrderIds)
	{
		// The short dtos are returned unmapped, unlike
		// GetExistPurchaseOrdersBySaleOrderItemIdAsync, which maps them.
		var model = await _httpClient.PostList<Models.Shared.Base.IdsModel,PurchaseOrderShortDto>(nameof(LoadShortOrdersByIds), new Models.Shared.Base.IdsModel(){Ids = purchaseOrderIds});

		return model.List.ToList();
	}

	public async Task<IList<Models.Shared.Messaging.OrderRelatedStateDto>> LoadRelatedOrderStates(IList<long> ids)
	{
		// The reply's List is returned directly, without a copy.
		return (await _httpClient.PostList<Models.Shared.Base.IdsModel, Models.Shared.Messaging.OrderRelatedStateDto>("LoadRelatedOrderStates", new Models.Shared.Base.IdsModel() { Ids = ids })).List;
	}
	
	public async Task<IList<long>> LoadDraftPurchaseOrdersBySaleOrder(long? saleOrderId)
	{
		// Sends the same {id} body shape as ApproveDraftPurchaseOrdersBySaleOrder, but to this
		// method's own endpoint.
		var model = await _httpClient.PostList<object, long>(nameof(LoadDraftPurchaseOrdersBySaleOrder), new {id = saleOrderId});

		return model.List.ToList();
	}

	public async Task<IList<OrderAllocationInfoGroupDto>> LoadOrderAllocationInfo(LoadOrderAllocationInfoParam param)
	{
		// The parameter is posted as is, and the allocation groups come back unmapped in a new
		// list.
		var model = await _httpClient.PostList<LoadOrderAllocationInfoParam, OrderAllocationInfoGroupDto>(nameof(LoadOrderAllocationInfo), param);

		return model.List.ToList();
	}

	public async Task<long?> LoadDraftReceiptIdByPurchaseOrderId(long id)
	{
		// The nullable id reply is passed through unchanged.
		return await _httpClient.Get<object, long?>(nameof(LoadDraftReceiptIdByPurchaseOrderId), new {id});
	}

	
	public async Task<IList<Models.Shared.PurchaseOrder.PurchaseOrderPaymentTermOrderDto>> LoadPaymentTermOrders(long purchaseOrderId)
	{
		// Uses GetList, so the order id travels as the anonymous object's purchaseOrderId
		// property.
		var dtos = await _httpClient.GetList<object, Models.Shared.PurchaseOrder.PurchaseOrderPaymentTermOrderDto>(nameof(LoadPaymentTermOrders), new { purchaseOrderId });

		return dtos.List.ToList();
	}

	public async Task<long?> CreatePurchaseOrderByBill(long? billId)
	{
		// billId may be null; it travels in an IdModel, and the nullable reply is returned
		// unchanged.
		return await _httpClient.Post<Models.Shared.Base.IdModel, long?>(nameof(CreatePurchaseOrderByBill), new Models.Shared.Base.IdModel() {Id = billId});
	}

	/// <summary>
	/// The name ends in Dto, but it takes and returns only ids. The server does the copy.
	/// </summary>
	/// <summary>
	/// The order's lines that can be linked to container loads and the sale orders related to them,
	/// in one request.
	/// </summary>
	public async Task<(IEnumerable<Domain.Models.PurchaseOrders.LinkToClt.PurchaseOrderLinkToCltItemModel>, IEnumerable<Domain.Models.PurchaseOrders.RelatedSaleOrderDetailedPanelList.RelatedSaleOrderModel>)> GetLinkToCltItems(long purchaseOrderId)
	{
		var result = await _httpClient.Post<Models.Shared.Base.IdModel, Domain.Models.PurchaseOrders.LinkToClt.PurchaseOrderLinkToCltItemsResult>(nameof(GetLinkToCltItems), new Models.Shared.Base.IdModel() {Id = purchaseOrderId});
		// A null reply, or a null part of it, becomes an empty list, so callers always get two
		// non-null sequences.
		return (result?.Items ?? new List<Domain.Models.PurchaseOrders.LinkToClt.PurchaseOrderLinkToCltItemModel>(),
			result?.RelatedSaleOrders ?? new List<Domain.Models.PurchaseOrders.RelatedSaleOrderDetailedPanelList.RelatedSaleOrderModel>());
	}

	/// <summary>
	/// The metal certificates on file that a line of the item can be allocated to.
	/// </summary>
	public async Task<IList<Models.Shared.PurchaseOrder.MetalCertificateItemDto>> GetAvailableMetalCertificateItems(long itemId)
	{
		// A null reply becomes an empty list.
		return await _httpClient.Post<Models.Shared.Base.IdModel, IList<Models.Shared.PurchaseOrder.MetalCertificateItemDto>>(nameof(GetAvailableMetalCertificateItems), new Models.Shared.Base.IdModel() {Id = itemId})
		       ?? new List<Models.Shared.PurchaseOrder.MetalCertificateItemDto>();
	}

	/// <summary>
	/// The PO attributes a new order starts with.
	/// </summary>
	public async Task<IList<Models.Shared.PurchaseOrder.PurchaseOrderPoAttributeItemShortModel>> GetDefaultPoAttributes(Models.Shared.Base.IdModel model)
	{
		// The caller's IdModel is posted unchanged; a null reply becomes an empty list.
		return await _httpClient.Post<Models.Shared.Base.IdModel, IList<Models.Shared.PurchaseOrder.PurchaseOrderPoAttributeItemShortModel>>(nameof(GetDefaultPoAttributes), model)
		       ?? new List<Models.Shared.PurchaseOrder.PurchaseOrderPoAttributeItemShortModel>();
	}

	public async Task<long?> CopyPurchaseOrderDto(long? purchaseOrderId)
	{
		// The id goes in an IdModel, and the nullable long reply is returned unchanged.
		return await _httpClient.Post<Models.Shared.Base.IdModel,long?>(nameof(CopyPurchaseOrderDto), new Models.Shared.Base.IdModel(){Id = purchaseOrderId});
	}

	public async Task<long?> GetLinkedCopy(Models.Shared.Base.IdModelWithChild model)
	{
		// The model is posted as given, and the nullable long reply is returned unchanged.
		var result = await _httpClient.Post<Models.Shared.Base.IdModelWithChild, long?>(nameof(GetLinkedCopy), model);
		return result;
	}

	/// <summary>
	/// Used by every method that returns a full PurchaseOrderModel. The base mapping runs first,
	/// then the fields it leaves out are copied over. A nested list is replaced only when the dto
	/// carries one, so a null list keeps whatever the base Map set.
	/// </summary>
	private PurchaseOrderModel MapModel(Models.Shared.PurchaseOrder.PurchaseOrderDto contract)
	{
		var result = _purchaseOrderMapper.Map(contract);
        result.Vendor = contract.Vendor;
		result.TruckType = contract.TruckType;
        result.IsDeleted = contract.IsDeleted;

        if (contract.PurchaseOrderItems != null)
        {
            result.OrderItems = contract.PurchaseOrderItems.Select(_purchaseOrderItemMapper.Map).ToList();
        }

        if (contract.PurchaseOrderExpenses != null)
        {
            result.PurchaseOrderExpenses = contract.PurchaseOrderExpenses.Select(_purchaseOrderExpenseMapper.MapExpense).ToList();
        }

		// Runs even when the dto has no hold info; whatever MapHoldOnInfo returns for that case is
		// stored.
		result.CustomerHoldOnInfo = _purchaseOrderMapper.MapHoldOnInfo(contract.CustomerHoldOnInfo);

        if (contract.ContactCards != null)
        {
            result.ContactCards = contract.ContactCards.Select(Map).ToArray();
        }


        // Must come after the base mapping, which sets IsDropShip, CanChangeShipTo and Warehouse.
        // Drop-ship orders and orders whose ship-to cannot change keep the mapped address; any
        // other order gets the warehouse address, or null when there is no warehouse. For example,
        // IsDropShip false, CanChangeShipTo true and a Warehouse.Address A give A.
        result.ShippingAddress = result.IsDropShip || !result.CanChangeShipTo ? result.ShippingAddress : result.Warehouse?.Address;
		return result;
	}
	
	
	
	public async Task<TargetNoteModel> LoadPurchaseOrderNotes(long id)
	{
		// Null notes from the server become an empty collection; ObservableCollection raises
		// change events, so a bound view sees notes added later.
		var dto=await _httpClient.Get<object, OMS.Models.Shared.Notes.TargetNotesDto>(nameof(LoadPurchaseOrderNotes),new{id});
		return new TargetNoteModel()
		{
            Id = dto.Id,
			Notes = new ObservableCollection<OrderNoteModel>(dto.Notes?.Select(x => _orderNoteMapper.Map(x)).ToList() ?? new List<OrderNoteModel>()),
		};
	}
	
	public async Task<bool> SavePurchaseOrderNotes(TargetNoteModel model)
	{
		// A null Notes collection is sent as an empty list, and each note is mapped back to
		// OrderNoteDto.
		var dto=new OMS.Models.Shared.Notes.TargetNotesDto(){
		    Id = model.Id,
			Notes = model.Notes?.Select(this._orderNoteMapper.Map).ToList() ?? new List<OMS.Models.Shared.Notes.OrderNoteDto>()
		};
		return await _httpClient.Post<OMS.Models.Shared.Notes.TargetNotesDto, bool>(nameof(SavePurchaseOrderNotes), dto);
	}

	public async Task<IList<Models.Shared.ExcelModels.PurchaseOrderListExcelInfo>> BulkCreateByInfo(
		IList<Models.Shared.ExcelModels.PurchaseOrderListExcelInfo> infos)
	{
		// The rows themselves form the body, and the server answers with rows of the same type.
		var result = await _httpClient.PostList<IList<Models.Shared.ExcelModels.PurchaseOrderListExcelInfo>,
			PurchaseOrderListExcelInfo>("BulkCreateByInfo", infos);

		return result.List.ToList();
	}

	public async Task<IList<long>> BulkCreate(BulkCreatePurchaseOrdersProgressBarModel models)
	{
		// The ids in the reply are copied into a new list.
		var result = await _httpClient.PostList<BulkCreatePurchaseOrdersProgressBarModel, long>("BulkCreate", models);

		return result.List.ToList();
	}


	public async Task<CanReceiveResult> CanReceive(CanReceiveContract model)
	{
		// Posts the contract and returns the server's CanReceiveResult unchanged.
		var result = await _httpClient.Post<CanReceiveContract, Models.Shared.PurchaseOrder.CanReceiveResult>("CanReceive", model);

		return result;
	}

	public async Task<IList<Models.Shared.Base.NameDto>> GetLinkedSaleOrderExpensesWithDifferentCost(long id)
	{
		// The id goes in an IdModel body, and the name dtos come back unmapped.
		var result = await _httpClient.PostList<Models.Shared.Base.IdModel, Models.Shared.Base.NameDto>(nameof(GetLinkedSaleOrderExpensesWithDifferentCost), new Models.Shared.Base.IdModel()
		{
			Id = id
		});

		return result.List.ToList();
	}

	public async Task<bool> IsPurchaseOrderNumberUnique(string name, long? id)
	{
		// The name and the nullable id travel in one anonymous object, and the bool reply is
		// returned unchanged.
		return await _httpClient.Get<object, bool>(nameof(IsPurchaseOrderNumberUnique), new {name, id});
	}

	public async Task<IList<Models.Shared.Dictionaries.DocumentTag.DocumentTagCounterDto>> LoadTagCounters(
		PurchaseOrderFilter filter)
	{
		// Posts the same filter type as Search and LoadCounters, but without a cancellation token.
		return (await _httpClient
			.PostList<PurchaseOrderFilter, Models.Shared.Dictionaries.DocumentTag.DocumentTagCounterDto>(
				"LoadTagCounters", filter)).List;
	}

	public async Task<IList<Models.Shared.Base.NameCountDto>> LoadAttentionNeededReasonCounters(PurchaseOrderFilter filter)
	{
		// Like LoadTagCounters: the same filter, no cancellation token, and the reply's List is
		// returned as is.
		return (await _httpClient
			.PostList<PurchaseOrderFilter, Models.Shared.Base.NameCountDto>(
				"LoadAttentionNeededReasonCounters", filter)).List;
	}

	/// <summary>
	/// Moves the given lines (ChildIds) of the order (Id) into a new purchase order; the result
	/// names the new order.
	/// </summary>
	public async Task<PurchaseOrderActionsResult> SplitByItems(Models.Shared.Base.IdModelWithChild model)
	{
		return await _httpClient.Post<Models.Shared.Base.IdModelWithChild, PurchaseOrderActionsResult>(nameof(SplitByItems), model);
	}

	/// <summary>
	/// Stores the values of the order's custom fields and custom dictionaries.
	/// </summary>
	public async Task<bool> SaveCustomData(long purchaseOrderId, IList<Models.Shared.Dictionaries.CustomField.CustomFieldValueModel> customFields,
		IList<Models.Shared.Dictionaries.CustomDictionary.CustomDictionaryOrderValueModel> customDictionaries)
	{
		// The anonymous type takes its property names from the parameters, so renaming a parameter
		// changes the body sent.
		return await _httpClient.Post<object, bool>(nameof(SaveCustomData), new { purchaseOrderId, customFields, customDictionaries });
	}

	/// <summary>
	/// Moves the order's products shared with other orders (common products); the log tells how it
	/// went.
	/// </summary>
	public async Task<Domain.Models.ActionsManagerLogModel> TransferCommonProduct(long? purchaseOrderId)
	{
		// purchaseOrderId may be null and is sent as given.
		return await _httpClient.Post<object, Domain.Models.ActionsManagerLogModel>(nameof(TransferCommonProduct), new { purchaseOrderId });
	}

	/// <summary>
	/// The current quantity of each given order, by order id.
	/// </summary>
	public async Task<Dictionary<long, decimal>> GetQuantityByIds(IList<long> ids, bool includeDrafts)
	{
		// A null reply becomes an empty dictionary, so lookups never start from null.
		return await _httpClient.Post<object, Dictionary<long, decimal>>(nameof(GetQuantityByIds), new { ids, includeDrafts })
			?? new Dictionary<long, decimal>();
	}

	/// <summary>
	/// The order's quantities per item matrix changed since the given time.
	/// </summary>
	public async Task<Models.Shared.PurchaseOrder.Motion.PurchaseOrderMatrixQuantityDto> GetQuantityByMatrix(long id, DateTime from, bool includeDrafts)
	{
		// The time and the drafts flag travel with the id; a null reply becomes an empty dto.
		return await _httpClient.Get<object, Models.Shared.PurchaseOrder.Motion.PurchaseOrderMatrixQuantityDto>(nameof(GetQuantityByMatrix), new { id, from, includeDrafts })
			?? new Models.Shared.PurchaseOrder.Motion.PurchaseOrderMatrixQuantityDto();
	}

	/// <summary>
	/// The state of the server work a save started (its motion id) and what it moved so far.
	/// </summary>
	public async Task<Models.Shared.PurchaseOrder.Motion.PurchaseOrderMotionResultDto> GetMotionResult(string motionId)
	{
		// The motion id is sent as given.
		return await _httpClient.Get<object, Models.Shared.PurchaseOrder.Motion.PurchaseOrderMotionResultDto>(nameof(GetMotionResult), new { motionId });
	}

	/// <summary>
	/// Releases the hold of the order (an administrator's override); Execute sends it and gives
	/// back the server's error text, or null when the override went through.
	/// </summary>
	public ServerCall<string> PurchaseOrderOverride(long? id)
	{
		// The post is built inside the lambda, so nothing is sent when this method returns.
		return new ServerCall<string>(() => _httpClient.Post<object, string>(nameof(PurchaseOrderOverride), new { id }));
	}

	/// <summary>
	/// Prepares a loaded order for editing on the server (current prices, statuses and links) and
	/// gives back the order to edit.
	/// </summary>
	public async Task<ServerEntityResult<PurchaseOrderModel>> InitPurchaseByIdOrder(PurchaseOrderModel order)
	{
		// Only the order's id is sent. A null reply leaves the passed order unchanged in the
		// result; otherwise the reply is mapped by MapModel.
		var result = await _httpClient.Post<object, Models.Shared.PurchaseOrder.PurchaseOrderDto>(nameof(InitPurchaseByIdOrder), new { id = order.Id });

		return new ServerEntityResult<PurchaseOrderModel> { EntityResult = result != null ? MapModel(result) : order };
	}

	/// <summary>
	/// The extra charge of the order, if any.
	/// </summary>
	public async Task<Models.Shared.PurchaseOrder.PurchaseOrderChargeDto> GetChargeAmountByOrderId(long id)
	{
		return await _httpClient.Get<object, Models.Shared.PurchaseOrder.PurchaseOrderChargeDto>(nameof(GetChargeAmountByOrderId), new { id });
	}

	/// <summary>
	/// The sum of the order's charges.
	/// </summary>
	public async Task<decimal?> GetChargesSumByOrderId(long id)
	{
		return await _httpClient.Get<object, decimal?>(nameof(GetChargesSumByOrderId), new { id });
	}

	/// <summary>
	/// Whether the order can be closed now.
	/// </summary>
	public async Task<Models.Shared.PurchaseOrder.PurchaseOrderClosingStateDto> GetClosingStateById(long id)
	{
		return await _httpClient.Get<object, Models.Shared.PurchaseOrder.PurchaseOrderClosingStateDto>(nameof(GetClosingStateById), new { id });
	}

	/// <summary>
	/// Whether another user has the order open.
	/// </summary>
	public async Task<ServerModelResult<bool>> CheckConcurrencyControlForPurchaseOrder(long id)
	{
		// The bool reply is wrapped in a ServerModelResult.
		return new ServerModelResult<bool> { ModelResult = await _httpClient.Get<object, bool>(nameof(CheckConcurrencyControlForPurchaseOrder), new { id }) };
	}

	/// <summary>
	/// The addresses the order's e-mails were not sent to.
	/// </summary>
	public async Task<IList<Models.Shared.PurchaseOrder.EmailSkipLogDto>> GetEmailSkipLog(long? id)
	{
		// Uses GetList with an id that may be null; the dtos are copied into a new list.
		var result = await _httpClient.GetList<object, Models.Shared.PurchaseOrder.EmailSkipLogDto>(nameof(GetEmailSkipLog), new { id });

		return result.List.ToList();
	}
}
