/*
 * Requests allocation data for assembly orders, work orders and sale orders from the remote
 * "AllocationManager" API. Each method builds a filter object, posts it through the HttpApiClient
 * and unwraps the List of the response. Assembly and sale-order calls run the caller's models
 * through their mapper on the way out, and run the returned DTOs through it on the way back. The
 * work-order, existing-PO, incoming-PO and in-stock calls pass server types through unchanged. The
 * three PO-list calls map each row through the purchase-order mapper.
 */
using OMS.Core.Base;
using OMS.Domain.Models.AssemblyOrder;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.AllocationManager;
using OMS.Models.Shared.AssemblyOrder;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.AllocationManagement;
using OMS.Models.Shared.WorkOrder;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.PurchaseOrder;
using OMS.Remote.Mappers.SaleOrder;

namespace OMS.Remote.Services
{
    public class AllocationManagerService
    {
        /// <summary>
        /// Each mapper converts between UI models and wire DTOs, and each is used only by the
        /// methods of its own order type.
        /// </summary>
        private readonly PurchaseOrderMapper _purchaseOrderMapper;
        private readonly AssemblyOrderMapper _assemblyOrderMapper;
        private readonly SaleOrderItemMapper _saleOrderItemMapper;

        private readonly HttpApiClient _httpClient;
        public AllocationManagerService(PurchaseOrderMapper purchaseOrderMapper, AssemblyOrderMapper assemblyOrderMapper, SaleOrderItemMapper saleOrderItemMapper, HttpApiClient httpClient)
        {
            _purchaseOrderMapper = purchaseOrderMapper;
            _assemblyOrderMapper = assemblyOrderMapper;
            _saleOrderItemMapper = saleOrderItemMapper;
            _httpClient = httpClient;
            // All action names below are relative to this root, so it has to be set before the
            // first request.
            _httpClient.SetRootSegments("AllocationManager");
        }

        public async Task<IList<AssemblyOrderItemAllocationModel>> LoadAssemblyOrderAllocationInfo(IList<AssemblyOrderItemAllocationParamModel> models, long? warehouseId)
        {
            // The Map name is overloaded for both directions: here it turns parameter models into
            // the request ids, and after the call it turns the returned DTOs into allocation
            // models.
            var param = new AssemblyOrderAllocationInfo
            {
                Ids = _assemblyOrderMapper.Map(models).ToArray(),
                WarehouseId = warehouseId
            };
            var dtos = (await _httpClient.PostList<AssemblyOrderAllocationInfo, AssemblyOrderItemAllocationInfoDto>(
                "LoadAssemblyOrderAllocationInfo", param)).List.ToList();

            return _assemblyOrderMapper.Map(dtos);
        }

        public async Task<IList<WorkOrderBillOfMaterialAllocationInfoDto>> LoadWorkOrderAllocationInfo(IList<WorkOrderBillOfMaterialAllocationParam> models, long? warehouseId)
        {
            // Work-order parameters go out as given, and the DTOs come back without any mapping,
            // unlike the assembly and sale-order paths.
            var param = new WorkOrderAllocationInfo
            {
                Ids = models,
                WarehouseId = warehouseId
            };
            return (await _httpClient.PostList<WorkOrderAllocationInfo, WorkOrderBillOfMaterialAllocationInfoDto>(
                "LoadWorkOrderAllocationInfo", param)).List;
        }
        
        public async Task<IList<SaleOrderItemAllocationModel>> LoadSaleOrderAllocationInfo(IList<ShortSaleOrderItemTypeModel> models, long? warehouseId, long? allocationWarehouseId, bool checkOtherStores, long? skipPurchaseOrderId = null, long? customerId = null)
        {
            // This call shares SaleOrderAllocationInfo with LoadSaleOrderAllocationExistingPo.
            // Here CustomerId is filled and ExistingPoFilter is left unset, while that method does
            // the reverse.
            var param = new SaleOrderAllocationInfo
            {
                Ids = _saleOrderItemMapper.Map(models).ToArray(),
                WarehouseId = warehouseId,
                AllocationWarehouseId = allocationWarehouseId,
                CheckOtherStores = checkOtherStores,
                SkipPurchaseOrderId = skipPurchaseOrderId,
                CustomerId = customerId
            };
            var dtos = (await _httpClient.PostList<SaleOrderAllocationInfo, SaleOrderItemAllocationInfoDto>(
                "LoadSaleOrderAllocationInfo", param)).List.ToList();
            return _saleOrderItemMapper.Map(dtos);
        }

        public async Task<IList<SaleOrderAllocationManagementPurchaseOrderItemModel>> LoadSaleOrderAllocationExistingPo(IList<ShortSaleOrderItemTypeModel> models, 
            long? warehouseId,long? allocationWarehouseId, bool checkOtherStores, long? skipPurchaseOrderId = null, SaleOrderAllocationInfoExistingPoFilter existingPoFilter = null)
        {
            var param = new SaleOrderAllocationInfo
            {
                Ids = _saleOrderItemMapper.Map(models).ToArray(),
                WarehouseId = warehouseId,
                AllocationWarehouseId = allocationWarehouseId,
                CheckOtherStores = checkOtherStores,
                SkipPurchaseOrderId = skipPurchaseOrderId,
                ExistingPoFilter = existingPoFilter
            };
            // The response type is already the UI model, so the list is returned without going
            // through a mapper.
            var dtos = await _httpClient.PostList<SaleOrderAllocationInfo, SaleOrderAllocationManagementPurchaseOrderItemModel>(
                "LoadSaleOrderAllocationExistingPo", param);
            return dtos.List.ToList();
        }


        public async Task<IList<SaleOrderAllocationManagementPurchaseOrderItemModel>> LoadIncomingPoInfo(IList<ItemUomParamDto> idModels, long? warehouseId, long? skipPurchaseOrderId)
        {
            // The incoming-PO and in-stock lookups share AllocationInfoFilter but fill different
            // fields. This one sets SkipPurchaseOrderId, while LoadInventoryInStock sets
            // AllocationWarehouseId and CustomerId. Fields a method does not set keep their
            // defaults.
            var param = new AllocationInfoFilter
            {
                IdModels = idModels,
                WarehouseId = warehouseId,
                SkipPurchaseOrderId = skipPurchaseOrderId
            };
            var dtos = await _httpClient.PostList<AllocationInfoFilter, SaleOrderAllocationManagementPurchaseOrderItemModel>(
                "LoadIncomingPoInfo", param);
            return dtos.List.ToList();
        }

        public async Task<IList<SaleOrderAllocationManagementInStockItemModel>> LoadInventoryInStock(IList<ItemUomParamDto> idModels, long? warehouseId, long? allocationWarehouseId = null, long? customerId = null)
        {
            var param = new AllocationInfoFilter
            {
                IdModels = idModels,
                WarehouseId = warehouseId,
                AllocationWarehouseId = allocationWarehouseId,
                CustomerId = customerId
            };
            var dtos = await _httpClient.PostList<AllocationInfoFilter, SaleOrderAllocationManagementInStockItemModel>(
                "LoadInventoryInStock", param);

            return dtos.List.ToList();
        }

        public async Task<IList<AllocationManagerPONumberModel>> LoadPOList(LoadAllocationPoListFilter model)
        {
            var dtos = (await _httpClient.PostList<LoadAllocationPoListFilter, AllocationManagerPONumberDto>("LoadPOList", model)).List.ToList();
            // The method group maps one DTO per row, so the result has exactly as many entries as
            // the server returned. The reserved and available-incoming lists below follow the same
            // path with their own filter types and action names.
            return dtos.Select(_purchaseOrderMapper.Map).ToList();
        }

        public async Task<IList<AllocationManagerPONumberModel>> LoadReservedPOList(LoadAllocationReservedPoListFilter model)
        {
            var dtos = (await _httpClient.PostList<LoadAllocationReservedPoListFilter, AllocationManagerPONumberDto>("LoadReservedPOList", model)).List.ToList();
            return dtos.Select(_purchaseOrderMapper.Map).ToList();
        }

        public async Task<IList<AllocationManagerPONumberModel>> LoadAvailIncomingPOList(LoadAllocationAvailIncomingPoListFilter model)
        {
            var dtos = (await _httpClient.PostList<LoadAllocationAvailIncomingPoListFilter, AllocationManagerPONumberDto>("LoadAvailIncomingPOList", model)).List.ToList();
            return dtos.Select(_purchaseOrderMapper.Map).ToList();
        }
    }
}
