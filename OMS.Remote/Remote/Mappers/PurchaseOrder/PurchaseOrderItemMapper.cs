/*
 * Converts purchase order item data in both directions, between the DTOs and contracts used for
 * transport and the client-side models. The inbound Map builds a short model from a DTO and hands
 * notes and tags to the injected note and tag mappers. It converts descriptions with the
 * one-argument description Map and collapses the item's requests into per-warehouse-and-customer
 * totals. The outbound MapToDto and the contract Map go the other way, recursing into child items
 * and stamping every description with the owning item's vendor-description flag. A separate Map
 * turns the comma-separated source columns of a container-load candidate into a deduplicated
 * source list.
 */
using System.Collections.ObjectModel;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;
using OMS.Models.Shared.PurchaseOrder.Save;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Mappers.PurchaseOrder;

public class PurchaseOrderItemMapper
{
    /// <summary>
    /// Shared by the inbound direction, which passes a business object type, and the contract
    /// direction, which uses its one-argument overload; MapToDto builds its notes locally with
    /// MapForItem instead.
    /// </summary>
    private readonly OrderNoteMapper _orderNoteMapper;
    private readonly OrderTagMapper _orderTagMapper;

    public PurchaseOrderItemMapper(OrderNoteMapper orderNoteMapper, OrderTagMapper orderTagMapper)
    {
        _orderNoteMapper = orderNoteMapper;
        _orderTagMapper = orderTagMapper;
    }

    /// <summary>
    /// Scalar fields are copied one-to-one. Notes and Tags always become ObservableCollections,
    /// which are empty when the DTO lists are null. Brands, Categories, Descriptions,
    /// WarehouseInfos and SaleOrderItemIds instead stay null when their source is null.
    /// </summary>
    public PurchaseOrderItemShortModel Map(PurchaseOrderItemDto contract)
    {
        // SaleOrderItemIds keeps only requests that carry a sale order item id, so three requests
        // where one lacks it give a two-element list. Notes are tagged with the PurchaseOrderItem
        // business object type.
        var model = new PurchaseOrderItemShortModel
        {
            Id = contract.Id,
            Index = contract.Index,
            ItemId = contract.ItemId,
            Qty = contract.Qty,
            OriginalProcessedQty = contract.OriginalProcessedQty,
            ItemCost = contract.ItemCost,
            OriginalItemCost = contract.OriginalItemCost,
            Amount = contract.Amount,
            IsDropShip = contract.IsDropShip,
            CasePack = contract.CasePack,
            QtyCasePack = contract.QtyCasePack,
            CasePerPallet = contract.CasePerPallet,
            NumberOfPallets = contract.NumberOfPallets,
            ReceivedQty = contract.ReceivedQty,
            CancelledQty = contract.CancelledQty,
            SellerShippedQty = contract.SellerShippedQty,
            ReturnQty = contract.ReturnQty,
            QtyReservedToStock = contract.QtyReservedToStock,
            SLTCount = contract.SLTCount,
            ShippedQty = contract.ShippedQty,
            QuantityOnPurchaseOrders = contract.QuantityOnPurchaseOrders,
            TotalQuantityOnPurchaseOrders = contract.TotalQuantityOnPurchaseOrders,
            GroupId = contract.GroupId,
            OrderedInGroup = contract.OrderedInGroup,
            CartonCBMRule = contract.CartonCBMRule,
            UnitOfMeasure = contract.UnitOfMeasure,
            CaseUnitOfMeasures = contract.CaseUnitOfMeasures,
            Brands = contract.Brands?.ToList(),
            CltQty = contract.CltQty,
            Status = contract.Status,
            Item = contract.Item,
            OpenUserTasksCount = contract.OpenUserTasksCount,
            OrderItemGroupMode = contract.OrderItemGroupMode,
            IsAssemblyItemChild = contract.IsAssemblyItemChild,
            LandedCostDocuments = contract.LandedCostDocuments,
            BillLandedCostDocuments = contract.BillLandedCostDocuments,
            BillLandedCostPerItemAmount = contract.BillLandedCostPerItemAmount,
            BillLandedCostAmount = contract.BillLandedCostAmount,
            Categories = contract.Categories?.ToList(),
            Notes = new ObservableCollection<OrderNoteModel>(contract.Notes?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.PurchaseOrderItem)) ?? new List<OrderNoteModel>()),
            Descriptions = contract.Descriptions?.Select(Map).ToList(),
            WarehouseInfos = MapWarehousesInfos(contract.Requests),
            ProductionStatus = contract.ProductionStatus,
            Weight = contract.Weight,
            Tags = new ObservableCollection<TagModel>(contract.Tags?.Select(_orderTagMapper.Map) ?? new List<TagModel>()),
            EstTimeOfArrival = contract.EstTimeOfArrival,
            SaleOrderItemIds = contract.Requests?.Where(x => x.SaleOrderItemId.HasValue).Select(x => x.SaleOrderItemId!.Value).ToList(),
            CustomData = contract.CustomData,
            DynamicDictionaryArea = contract.DynamicDictionaryArea,
            IsSubtotal = contract.IsSubtotal,
            SubtotalAmount = contract.SubtotalAmount,
            SubtotalDescription = contract.SubtotalDescription,
            DimensionsGroup = contract.DimensionsGroup,
            IsDimensionGroupItem = contract.IsDimensionGroupItem,
            BasedOnPurchaseOrderItemId = contract.BasedOnPurchaseOrderItemId,
            AttentionNeededReason = contract.AttentionNeededReason,
            AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
            AttentionNeededUserName = contract.AttentionNeededUserName,
            AvailableQty = contract.AvailableQty
        };

        return model;
    }

    /// <summary>
    /// Amount falls back to 0 when null. Brands, Categories, Notes, Descriptions and ChildItems
    /// fall back to empty lists, but Tags stays null when the model has none. Counters such as
    /// CancelledQty, SellerShippedQty and SLTCount are not set on the DTO.
    /// </summary>
    public PurchaseOrderItemDto MapToDto(PurchaseOrderItemShortModel model)
    {
        // ChildItems recurse through this same method, so the whole item tree is converted.
        // UnitOfMeasureId is read from the nested UnitOfMeasure and is null when that is absent.
        var result = new PurchaseOrderItemDto
        {
            Id = model.Id,
            Index = model.Index,
            ItemId = model.ItemId,
            Qty = model.Qty,
            OriginalProcessedQty = model.OriginalProcessedQty,
            ItemCost = model.ItemCost,
            OriginalItemCost = model.OriginalItemCost,
            Amount = model.Amount ?? 0,
            IsDropShip = model.IsDropShip,
            ReceivedQty = model.ReceivedQty,
            ReturnQty = model.ReturnQty,
            QtyReservedToStock = model.QtyReservedToStock,
            ShippedQty = model.ShippedQty,
            GroupId = model.GroupId,
            CartonCBMRule = model.CartonCBMRule,
            OrderedInGroup = model.OrderedInGroup,
            UnitOfMeasure = model.UnitOfMeasure,
            CaseUnitOfMeasures = model.CaseUnitOfMeasures,
            CasePack = model.CasePack,
            QtyCasePack = model.QtyCasePack,
            CasePerPallet = model.CasePerPallet,
            NumberOfPallets = model.NumberOfPallets,
            Brands = model.Brands?.ToList() ?? new List<BrandDto>(),
            CltQty = model.CltQty,
            Status = model.Status,
            Item = model.Item,
            OpenUserTasksCount = model.OpenUserTasksCount,
            OrderItemGroupMode = model.OrderItemGroupMode,
            LandedCostDocuments = model.LandedCostDocuments,
            BillLandedCostDocuments = model.BillLandedCostDocuments,
            BillLandedCostAmount = model.BillLandedCostAmount,
            BillLandedCostPerItemAmount = model.BillLandedCostPerItemAmount,
            Categories = model.Categories?.ToList() ?? new List<NameDescriptionDto>(),
            Notes = model.Notes?.Select(MapForItem).ToList() ?? new List<OrderNoteDto>(),
            Descriptions = model.Descriptions?.Select(x => Map(x, model.IsVendorDescriptionSet)).ToList() ?? new List<OrderDescriptionDto>(),
            ChildItems = model.ChildItems?.Select(MapToDto).ToList() ?? new List<PurchaseOrderItemDto>(),
            UnitOfMeasureId = model.UnitOfMeasure?.Id,
            Weight = model.Weight,
            Tags = model.Tags?.Select(_orderTagMapper.Map).ToList(),
            EstTimeOfArrival = model.EstTimeOfArrival,
            CustomData = model.CustomData,
            DynamicDictionaryArea = model.DynamicDictionaryArea,
            IsSubtotal = model.IsSubtotal,
            SubtotalAmount = model.SubtotalAmount,
            SubtotalDescription = model.SubtotalDescription,
            DimensionsGroup = model.DimensionsGroup,
            IsDimensionGroupItem = model.IsDimensionGroupItem,
            BasedOnPurchaseOrderItemId = model.BasedOnPurchaseOrderItemId,
            AvailableQty = model.AvailableQty
        };

        return result;
    }

    /// <summary>
    /// ChartOfAccountId is read through model.ChartOfAccount without a null check, so a model
    /// without a chart of account makes this throw a NullReferenceException.
    /// </summary>
    public PurchaseOrderExpenseDto MapToDto(PurchaseOrderExpenseModel model)
    {
        return new PurchaseOrderExpenseDto
        {
            Id = model.Id,
            ShowOnPdf = model.ShowOnPdf,
            Amount = model.Amount,
            Bills = model.Bills,
            ChartOfAccount = model.ChartOfAccount,
            ChartOfAccountId = model.ChartOfAccount.Id,
            CreateLandedCost = model.CreateLandedCost,
            Memo = model.Memo,
            PurchaseOrderId = model.PurchaseOrderId,
            RowsCount = model.RowsCount
        };
    }

    /// <summary>
    ///     Map requests to warehouses infos groups by warehouse and customer
    /// </summary>
    /// <param name="requests"></param>
    /// <returns></returns>
    private IList<PurchaseOrderItemWarehousesInfo>? MapWarehousesInfos(IList<PurchaseOrderRequestShortModel>? requests)
    {
        // Returns null rather than an empty list, so the model's WarehouseInfos is null whenever
        // the item has no requests.
        if (requests == null || requests.Count == 0)
        {
            return null;
        }

        // The anonymous key compares nullable ids by value, so requests with neither warehouse nor
        // customer fall into one shared group. For example, (W1,C1,qty 5), (W1,C1,qty 3) and
        // (W1,none,qty 2) give two infos: qty 8 with two request ids, and qty 2 with one.
        // Warehouse and Customer come from the first request in each group. Every request must
        // have an Id, because Id!.Value throws InvalidOperationException on null.
        var groups = requests
            .GroupBy(x => new
            {
                WarehouseId = x.Warehouse?.Id,
                CustomerId = x.Customer?.Id
            })
            .Select(group => new PurchaseOrderItemWarehousesInfo
            {
                PurchaseOrderRequestIds = group.Select(x => x.Id!.Value).ToList(),
                Qty = group.Sum(x => x.Qty),
                Warehouse = group.FirstOrDefault()?.Warehouse,
                Customer = group.FirstOrDefault()?.Customer
            })
            .ToList();

        return groups;
    }

    /// <summary>
    /// Maps each model to a contract through Map(PurchaseOrderItemShortModel). That Map calls back
    /// here for child items, so nesting of any depth is flattened into nested contract arrays. The
    /// list itself must not be null.
    /// </summary>
    public IList<PurchaseOrderItemShortContract> MapList(IList<PurchaseOrderItemShortModel> items)
    {
        return items.Select(Map).ToList();
    }

    /// <summary>
    /// Sends only ids for referenced objects such as CartonCBMRule and UnitOfMeasure. Notes and
    /// tags go through the outbound overloads of the injected mappers. Null collections stay null
    /// rather than becoming empty arrays.
    /// </summary>
    public PurchaseOrderItemShortContract Map(PurchaseOrderItemShortModel item)
    {
        var contract = new PurchaseOrderItemShortContract
        {
            Id = item.Id,
            Index = item.Index,
            ItemId = item.ItemId,
            CartonCBMRuleId = item.CartonCBMRule?.Id,
            OrderedInGroup = item.OrderedInGroup,
            ItemCost = item.ItemCost,
            Qty = item.Qty,
            Notes = item.Notes?.Select(_orderNoteMapper.Map).ToArray(),
            Tags = item.Tags?.Select(_orderTagMapper.Map).ToArray(),
            UnitOfMeasureId = item.UnitOfMeasure?.Id,
            Descriptions = item.Descriptions?.Select(x => Map(x, item.IsVendorDescriptionSet)).ToArray(),
            Brands = item.Brands?.ToList(),
            Amount = item.Amount,
            CasePack = item.CasePack,
            QtyCasePack = item.QtyCasePack,
            CasePerPallet = item.CasePerPallet,
            NumberOfPallets = item.NumberOfPallets,
            Categories = item.Categories?.ToList(),
            WarehouseInfos = item.WarehouseInfos?.ToArray(),
            LinkToClt = item.LinkToClt,
            OrderItemGroupMode = item.OrderItemGroupMode,
            LandedCostDocuments = item.LandedCostDocuments,
            BasedOnPurchaseOrderItemId = item.BasedOnPurchaseOrderItemId,
            Weight = item.Weight,
            EstTimeOfArrival = item.EstTimeOfArrival,
            CustomData = item.CustomData,
            DynamicDictionaryArea = item.DynamicDictionaryArea,
            IsSubtotal = item.IsSubtotal,
            SubtotalDescription = item.SubtotalDescription,
            DimensionsGroup = item.DimensionsGroup,
            IsDimensionGroupItem = item.IsDimensionGroupItem,
            IsVendorDescriptionSet = item.IsVendorDescriptionSet,
            MergedItemIds = item.MergedItemIds,
            GroupId = item.GroupId,
        };

        // The null-conditional Count makes a null list compare as false, so ChildItems is assigned
        // only when there is at least one child and otherwise keeps the contract's default.
        if (item.ChildItems?.Count > 0)
        {
            contract.ChildItems = MapList(item.ChildItems).ToArray();
        }

        return contract;
    }

    /// <summary>
    /// The vendor flag comes from the owning item rather than the description, so every description
    /// of one item carries the same value. EntityType is always PurchaseOrderItem.
    /// </summary>
    public OrderDescriptionDto Map(OrderDescriptionModel model, bool isVendorDescriptionSet)
    {
        return new OrderDescriptionDto
        {
            Description = model.Text,
            Id = model.Id,
            DescriptionType = model.DescriptionType,
            IsVendorDescriptionSet = isVendorDescriptionSet,
            EntityType = BusinessObjectType.PurchaseOrderItem,
            ShowAsDefault = model.ShowAsDefault,
            Bold = model.Bold,
            Italic = model.Italic,
            Underlined = model.Underlined
        };
    }

    /// <summary>
    /// Maps Description back to Text and EntityType to Type. IsCustomerDescriptionSet is copied,
    /// but the DTO's vendor flag is not read here.
    /// </summary>
    public OrderDescriptionModel Map(OrderDescriptionDto model)
    {
        return new OrderDescriptionModel
        {
            Text = model.Description,
            Id = model.Id,
            DescriptionType = model.DescriptionType,
            Type = model.EntityType,
            IsCustomerDescriptionSet = model.IsCustomerDescriptionSet,
            ShowAsDefault = model.ShowAsDefault,
            Bold = model.Bold,
            Italic = model.Italic,
            Underlined = model.Underlined
        };
    }

    /// <summary>
    /// Notes produced on the MapToDto path get the PurchaseOrderItem entity type here. Only these
    /// fields are carried.
    /// </summary>
    private OrderNoteDto MapForItem(OrderNoteModel model)
    {
        return new OrderNoteDto
        {
            Text = model.Text,
            Id = model.Id,
            NoteReferenceType = model.NoteReferenceType,
            EntityType = BusinessObjectType.PurchaseOrderItem,
            Internal = model.Internal,
            ToCustomer = model.ToCustomer,
            ToVendor = model.ToVendor
        };
    }

    /// <summary>
    /// Notes on container-load candidates are tagged with the ContainerLoadOrder type, unlike the
    /// PurchaseOrderItem type used for regular items.
    /// </summary>
    public AvailableToLinkToContainerLoadPurchaseOrderItemModel Map(AvailableToLinkToContainerLoadPurchaseOrderItemDto dto)
    {
        var model = new AvailableToLinkToContainerLoadPurchaseOrderItemModel
        {
            Id = dto.Id,
            Item = dto.Item,
            PurchaseOrder = dto.PurchaseOrder,
            Vendor = dto.Vendor,
            Descriptions = dto.Descriptions?.Select(Map).ToList(),
            Qty = dto.Qty,
            PoQty = dto.PoQty,
            ItemCost = dto.ItemCost,
            PurchaseOrderItemStatus = dto.PurchaseOrderItemStatus,
            ItemWeight = dto.ItemWeight,
            UnitOfMeasure = dto.UnitOfMeasure,
            WarehouseName = dto.WarehouseName,
            ReferenceNumber = dto.ReferenceNumber,
            Notes = new ObservableCollection<OrderNoteModel>(dto.Notes?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.ContainerLoadOrder)) ?? new List<OrderNoteModel>()),
            LandedCostAmountPerItemAmount = dto.LandedCostAmountPerItemAmount,
            LandedCostDocuments = dto.LandedCostDocuments,
            CbmRule = dto.CbmRule,
            CustomFields = dto.CustomFields,
            CustomDictionaries = dto.CustomDictionaries
        };

        // SourceIds, SourceNames and SourceTypes are parallel comma-separated lists.
        // Convert.ToInt64 throws FormatException on any non-numeric segment, including an empty
        // one.
        var sourceIds = dto.SourceIds?.Split(',')
            .Select(x => Convert.ToInt64(x))
            .ToList();
        var sourceNames = dto.SourceNames?.Split(',').ToList();
        // Each segment is parsed as an integer and cast to BusinessObjectType; the cast does not
        // check that the value is a defined member.
        var sourceTypes = dto.SourceTypes?.Split(',')
            .Select(x => (BusinessObjectType)Convert.ToInt32(x))
            .ToList();

        // Sources are built only when all three lists exist, are non-empty and have equal length;
        // otherwise Sources keeps its default. For example, ids "1,2", names "A,B" and types "5,5"
        // give two sources. A name that itself contains a comma adds an extra segment, so the
        // counts differ and no sources are set.
        if (sourceIds?.Count > 0 && sourceTypes?.Count == sourceIds.Count && sourceIds.Count == sourceNames?.Count)
        {
            var sources = new List<NameDto>();

            // Entries are paired by position, so the i-th id, name and type describe one source.
            for (var i = 0; i < sourceIds.Count; i++)
            {
                sources.Add(new NameDto { Id = sourceIds[i], Name = sourceNames[i], BusinessObjectType = sourceTypes[i] });
            }

            // DistinctBy keeps the first entry for each id and type pair. For example, ids "7,7",
            // names "A,B" and types "3,3" yield a single source named A.
            model.Sources = sources.DistinctBy(x => new { x.Id, x.BusinessObjectType }).ToList();
        }

        return model;
    }
}
