/*
 * Remote gateway for production scheduling under the Schedule root. It loads schedule items,
 * bill-of-material lines, assembly pick info, scheduling info and inventory availability for sets
 * of production request ids. It also posts reservations, scheduling, picking, read flags and
 * deletions back. The lines from LoadProductionRequestBillOfMaterials are the input that
 * ReserveInventory reshapes into contracts. The domain scheduling info from
 * LoadProductionLineRequestsSchedulingInfo is the type that ProcessWorkOrderScheduleItemsAsync
 * sends. Only that scheduling info passes through the injected mapper; every other result is
 * returned as received.
 */
using OMS.Core.Base;
using OMS.Remote.Mappers.Schedule;

namespace OMS.Remote.Services.Schedule.Common;

public class ScheduleService
{
    private readonly HttpApiClient _httpClient;
    private readonly ProductionSchedulingMapper _productionSchedulingMapper;

    public ScheduleService(HttpApiClient httpClient, ProductionSchedulingMapper productionSchedulingMapper)
    {
        _httpClient = httpClient;
        _productionSchedulingMapper = productionSchedulingMapper;
        // This changes the shared client instance, so every request this service sends goes out
        // under the Schedule root.
        _httpClient.SetRootSegments("Schedule");
    }

    public async Task<IList<OMS.Models.Schedule.Common.ScheduleItemDto>> LoadScheduleItems(IList<long> ids, bool isShipping)
    {
        // ids is copied into an array for the parameter object before the await, so later changes
        // to the caller's list do not reach this request.
        return (await _httpClient.PostList<OMS.Models.Schedule.Params.LoadScheduleItemsParam, OMS.Models.Schedule.Common.ScheduleItemDto>("LoadScheduleItems", new OMS.Models.Schedule.Params.LoadScheduleItemsParam
        {
            Ids = ids.ToArray(),
            IsShipping = isShipping
        })).List.ToList();
    }

    public async Task<IList<OMS.Models.Schedule.Common.ScheduleItemBillOfMaterialInfoDto>> LoadProductionRequestBillOfMaterials(IList<long> ids, long? warehouseId)
    {
        return (await _httpClient.PostList<OMS.Models.Schedule.Common.LoadRequestBillOfMaterialsModel, OMS.Models.Schedule.Common.ScheduleItemBillOfMaterialInfoDto>("LoadProductionRequestBillOfMaterials", new OMS.Models.Schedule.Common.LoadRequestBillOfMaterialsModel
        {
            Ids = ids.ToArray(),
            WarehouseId = warehouseId
        })).List.ToList();
    }

    public async Task<IList<OMS.Models.Schedule.Common.ScheduleItemBOMPickInfoDto>> LoadAssemblyOrderItemsByProductionRequests(IList<long> ids)
    {
        // This uses Post with a list result instead of PostList, so the response is deserialized
        // straight into the list and no envelope is unwrapped.
        return await _httpClient.Post<OMS.Models.Shared.Base.IdsModel, IList<OMS.Models.Schedule.Common.ScheduleItemBOMPickInfoDto>>("LoadAssemblyOrderItemsByProductionRequests", new OMS.Models.Shared.Base.IdsModel
        {
            Ids = ids.ToArray(),
        });
    }

    public async Task<bool> ReserveInventory(IList<OMS.Models.Schedule.Common.ScheduleItemBillOfMaterialInfoDto> models, long? warehouseId)
    {
        // Each bill-of-material line becomes one reserve item, with InventoryAvailability sent as
        // the reserve type. A missing Location gives a null LocationId. The first order, if any,
        // is recorded as the one that added the reservation; with no orders, AddedById is null and
        // AddedByType falls back to the enum's default value. AddedByPanel is the same fixed text
        // for every item.
        var items = models.Select(x => new OMS.Models.Schedule.Common.Contracts.ReserveInventoryItemContract
        {
            ProductionRequestsInfo = x.ProductionRequestsInfo,
            ReserveType = x.InventoryAvailability,
            ItemId = x.ItemId,
            AdjustmentQty = x.AdjustmentQty,
            AdjustmentCost = x.AdjustmentCost,
            LocationId = x.Location?.Id,
            UnitOfMeasureId = x.UnitOfMeasureId,
            AddedById = x.Orders.FirstOrDefault()?.Id,
            AddedByType = x.Orders.FirstOrDefault()?.BusinessObjectType ?? default,
            AddedByPanel = "Reserve Inventory panel on Production Scheduled list",
        }).ToList();

        // All items go into one contract with the warehouse id, so the whole reservation is sent
        // as a single request.
        var contract = new OMS.Models.Schedule.Common.Contracts.ReserveInventoryContract
        {
            Items = items,
            WarehouseId = warehouseId,
        };

        return await _httpClient.Post<OMS.Models.Schedule.Common.Contracts.ReserveInventoryContract, bool>("ReserveInventory", contract);
    }

    public async Task<IList<OMS.Models.Schedule.Common.SchedulingInfoDto>> LoadProductionRequestsSchedulingInfo(IList<long> ids)
    {
        return (await _httpClient.PostList<OMS.Models.Shared.Base.IdsModel, OMS.Models.Schedule.Common.SchedulingInfoDto>("LoadProductionRequestsSchedulingInfo", new OMS.Models.Shared.Base.IdsModel
        {
            Ids = ids.ToArray()
        })).List.ToList();
    }

    public async Task<IList<OMS.Domain.Models.Schedule.Production.ProductionLineSchedulingInfoModel>> LoadProductionLineRequestsSchedulingInfo(IList<long> ids)
    {
        // Each DTO in the envelope is converted through the mapper's Map method group, keeping the
        // server's order.
        return (await _httpClient.PostList<OMS.Models.Shared.Base.IdsModel, OMS.Models.Schedule.Common.ProductionLineSchedulingInfoDto>("LoadProductionLineRequestsSchedulingInfo", new OMS.Models.Shared.Base.IdsModel
        {
            Ids = ids.ToArray()
        })).List.Select(_productionSchedulingMapper.Map).ToList();
    }

    /// <summary>
    /// Schedules the scheduling line for the work order over its production flows (each flow with
    /// the quantity scheduled on it).
    /// </summary>
    public async Task<bool> ProcessWorkOrderScheduleItemsAsync(long workOrderId,
        OMS.Domain.Models.Schedule.Production.ProductionLineSchedulingInfoModel schedulingInfo,
        IList<OMS.Models.Shared.WorkOrder.WorkOrderProductionFlowDto> productionFlows)
    {
        // The endpoint name drops the method's Async suffix, and the three arguments travel
        // together in one model.
        return await _httpClient.Post<OMS.Domain.Models.Schedule.Production.ProcessWorkOrderScheduleItemsModel, bool>("ProcessWorkOrderScheduleItems",
            new OMS.Domain.Models.Schedule.Production.ProcessWorkOrderScheduleItemsModel
            {
                WorkOrderId = workOrderId,
                SchedulingInfo = schedulingInfo,
                ProductionFlows = productionFlows
            });
    }

    public async Task<bool> PickAssemblyOrderItems(IList<long> ids)
    {
        return await _httpClient.Post<OMS.Models.Shared.Base.IdsModel, bool>("PickAssemblyOrderItems", new OMS.Models.Shared.Base.IdsModel
        {
            Ids = ids.ToArray()
        });
    }

    public async Task<bool> MarkAsRead(IList<long> ids)
    {
        // MarkAsRead and MarkAsUnRead post the same ids model and differ only in the endpoint.
        return await _httpClient.Post<OMS.Models.Shared.Base.IdsModel, bool>("MarkAsRead", new OMS.Models.Shared.Base.IdsModel
        {
            Ids = ids.ToArray()
        });
    }

    public async Task<bool> MarkAsUnRead(IList<long> ids)
    {
        return await _httpClient.Post<OMS.Models.Shared.Base.IdsModel, bool>("MarkAsUnRead", new OMS.Models.Shared.Base.IdsModel
        {
            Ids = ids.ToArray()
        });
    }

    public async Task<IList<OMS.Models.Shared.ProductionRequest.ProductionRequestInventoryAvailabilityModel>> LoadInventoryAvailability(IList<OMS.Models.Schedule.Production.Contracts.LoadProductionRequestInventoryAvailabilityModel> models)
    {
        return (await _httpClient.PostList<IList<OMS.Models.Schedule.Production.Contracts.LoadProductionRequestInventoryAvailabilityModel>, OMS.Models.Shared.ProductionRequest.ProductionRequestInventoryAvailabilityModel>("LoadInventoryAvailability", models)).List.ToList();
    }

    public async Task<IList<OMS.Models.Schedule.Common.ItemSubstitutedBillOfMaterialDto>> LoadSubstitutedBillOfMaterials(OMS.Models.Schedule.Production.Contracts.LoadSubstitutedBillOfMaterialsModel model)
    {
        return (await _httpClient.PostList<OMS.Models.Schedule.Production.Contracts.LoadSubstitutedBillOfMaterialsModel, OMS.Models.Schedule.Common.ItemSubstitutedBillOfMaterialDto>("LoadSubstitutedBillOfMaterials", model)).List.ToList();
    }

    public async Task<bool> DeleteProductionRequests(IList<long> ids)
    {
        // Unlike the other id calls here, the caller's list goes into the model as is instead of
        // being copied to an array.
        return await _httpClient.Post<OMS.Models.Shared.Base.IdsModel, bool>("DeleteProductionRequests", new OMS.Models.Shared.Base.IdsModel { Ids = ids });
    }

    public async Task<bool> DeleteProductionLineRequests(IList<long> ids)
    {
        return await _httpClient.Post<OMS.Models.Shared.Base.IdsModel, bool>("DeleteProductionLineRequests", new OMS.Models.Shared.Base.IdsModel { Ids = ids });
    }
}
