/*
 * Converts pick orders between the server dto shapes and the client model shapes, in both
 * directions, for the header, its lines, line descriptions and line relation info. Going from dto
 * to model, Map passes the header's Status into MapItems, so each line's starting picked quantity
 * depends on the order's state. Going back, Map calls the model-list MapItems overload, which
 * calls MapItem once per line. Each direction has its own MapDescription overload. Notes and tags
 * are handed to the two injected mappers, which are the only state the class keeps, so one
 * instance can serve many calls.
 */
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.PickOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.UnitOfMeasure.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace OMS.Remote.Mappers.PickOrder;

/// <summary>
/// The only fields are the two helper mappers, which are set once in the constructor, so repeated
/// or parallel Map calls share nothing else.
/// </summary>
public class PickOrderMapper
{
    /// <summary>
    /// Used in both directions. From dto to model it is given a BusinessObjectType, PickOrder for
    /// header notes and PickOrderItem for line notes. From model to dto it takes only the note.
    /// </summary>
    private readonly OrderNoteMapper _orderNoteMapper;
    /// <summary>
    /// Maps each line tag to a TagModel when reading from the server and back to a dto when
    /// sending, keeping tag order.
    /// </summary>
    private readonly OrderTagMapper _orderTagMapper;

    /// <summary>
    /// The arguments are stored without null checks, so a null mapper only shows up later, when the
    /// first note or tag is mapped.
    /// </summary>
    public PickOrderMapper(
        OrderNoteMapper orderNoteMapper,
        OrderTagMapper orderTagMapper)
    {
        _orderNoteMapper = orderNoteMapper;
        _orderTagMapper = orderTagMapper;


    }

    /// <summary>
    /// Builds the client model from a server pick order. PickUsers and CheckUsers become empty
    /// collections when null, and missing PackingTotals become zero totals. Notes are read without
    /// a null check, so a dto with null Notes throws here.
    /// </summary>
    public PickOrderModel Map(PickOrderDto dto)
    {
        // PickUsers, CheckUsers and Notes are wrapped in new ObservableCollections, so adding to
        // them changes only the model. Zones, Customers and the order lists are assigned as the
        // same references. ShipOrdersTypes on the dto lands in ShipOrderTypes, and the dto's
        // PackingTotals object is flattened into four totals.
        return new PickOrderModel
        {
            Id = dto.Id,
            Number = dto.Number,
            Date = dto.Date,
            ShipDate = dto.ShipDate,
            RequestedShipDate = dto.RequestedShipDate,
            Warehouse = dto.Warehouse,
            PickUsers = new ObservableCollection<UserListItemDto>(dto.PickUsers ?? new ObservableCollection<UserListItemDto>()),
            CreatedBy = dto.CreatedBy,
            Memo = dto.Memo,
            Status = dto.Status,
            SubStatus = dto.SubStatus,
            VerificationStatus = dto.VerificationStatus,
            Barcode = dto.Barcode,
            Notes = new ObservableCollection<OrderNoteModel>(dto.Notes.Select(x =>
                _orderNoteMapper.Map(x, BusinessObjectType.PickOrder))),
            Items = MapItems(dto.Items, dto.Status),
            CaseLooseType = dto.CaseLooseType,
            Zones = dto.Zones,
            IsFullyScanned = dto.IsFullyScanned,
            ScacCodes = dto.ScacCodes,
            Customers = dto.Customers,
            ShipOrders = dto.ShipOrders,
            SaleOrders = dto.SaleOrders,
            TransferOrders = dto.TransferOrders,
            ShipOrderTypes = dto.ShipOrdersTypes,
            CustomDataInfoModel = dto.CustomDataInfoModel,
            TotalCases = dto.PackingTotals?.TotalCases ?? 0,
            TotalPallets = dto.PackingTotals?.TotalPallets ?? 0,
            TotalCBM = dto.PackingTotals?.TotalCBM ?? 0,
            TotalWeight = dto.PackingTotals?.TotalWeight ?? 0,
            CheckUsers = new ObservableCollection<UserListItemDto>(dto.CheckUsers ?? new ObservableCollection<UserListItemDto>()),
            ShoSummaryTotalQty = dto.ShoSummaryTotalQty,
            ShoSummaryPickedQty = dto.ShoSummaryPickedQty,
            ShoSummaryTotalPallets = dto.ShoSummaryTotalPallets,
            ShoSummaryTotalWeight = dto.ShoSummaryTotalWeight,
            IsQcRequired = dto.IsQcRequired,
            AttentionNeeded = dto.AttentionNeeded,
            AttentionNeededMemo = dto.AttentionNeededMemo,
            AttentionNeededByUserName = dto.AttentionNeededByUserName,
            AttentionNeededDate = dto.AttentionNeededDate,
            PickerStartTime = dto.PickerStartTime,
            PickerEndTime = dto.PickerEndTime,
            CheckerStartTime = dto.CheckerStartTime,
            CheckerEndTime = dto.CheckerEndTime,
        };
    }

    /// <summary>
    /// Builds the server dto from the client model. Date and Id are read with .Value, so a model
    /// with no Date, or no Id, throws InvalidOperationException here.
    /// </summary>
    public PickOrderDto Map(PickOrderModel model)
    {
        // PackingTotals is always built, even when every total is zero. A dto with null
        // PackingTotals, mapped to a model and back, therefore returns a totals object holding
        // zeros. WarehouseId comes from Warehouse and is null without one. IsFullyScanned and the
        // header AttentionNeeded fields are not copied in this direction. PickUsers is sent as the
        // model's own collection, while a null CheckUsers becomes a new empty collection.
        return new PickOrderDto
        {
            Id = model.Id,
            Number = model.Number,
            Date = model.Date.Value,
            Warehouse = model.Warehouse,
            PickUsers = model.PickUsers,
            CreatedBy = model.CreatedBy,
            Memo = model.Memo,
            Status = model.Status,
            SubStatus = model.SubStatus,
            VerificationStatus = model.VerificationStatus,
            Barcode = model.Barcode,
            Notes = model.Notes.Select(_orderNoteMapper.Map).ToList(),
            Items = MapItems(model.Items),
            WarehouseId = model.Warehouse?.Id,
            CaseLooseType = model.CaseLooseType,
            Zones = model.Zones,
            ScacCodes = model.ScacCodes,
            ShipDate = model.ShipDate,
            RequestedShipDate = model.RequestedShipDate,
            Customers = model.Customers,
            ShipOrders = model.ShipOrders,
            SaleOrders = model.SaleOrders,
            TransferOrders = model.TransferOrders,
            ShipOrdersTypes = model.ShipOrderTypes,
            CustomDataInfoModel = model.CustomDataInfoModel,
            PackingTotals = new PickOrderPackingTotalsDto
            {
                PickOrderId = model.Id.Value,
                TotalCases = model.TotalCases,
                TotalPallets = model.TotalPallets,
                TotalCBM = model.TotalCBM,
                TotalWeight = model.TotalWeight,
            },
            CheckUsers = model.CheckUsers ?? new ObservableCollection<UserListItemDto>(),
            ShoSummaryTotalQty = model.ShoSummaryTotalQty,
            ShoSummaryPickedQty = model.ShoSummaryPickedQty,
            ShoSummaryTotalPallets = model.ShoSummaryTotalPallets,
            ShoSummaryTotalWeight = model.ShoSummaryTotalWeight,
            IsQcRequired = model.IsQcRequired,
            PickerStartTime = model.PickerStartTime,
            PickerEndTime = model.PickerEndTime,
            CheckerStartTime = model.CheckerStartTime,
            CheckerEndTime = model.CheckerEndTime,
        };
    }

    /// <summary>
    /// Maps server lines to client lines. A null list gives an empty list rather than null. Tags
    /// are read without a null check, so a line with null Tags throws.
    /// </summary>
    public IList<PickOrderItemModel> MapItems(IList<PickOrderItemDto> items, PickOrderStatus status)
    {
        // Lines are collected here in input order. The null branch below returns its own new list,
        // so callers always get a fresh list that they may add to.
        var models = new List<PickOrderItemModel>();

        if (items == null)
        {
            return new List<PickOrderItemModel>();
        }

        // Each server line gives exactly one model line, with nothing filtered, merged or
        // reordered. An input of 3 lines gives 3 models in the same order.
        foreach (var p in items)
        {
            // The server's AvailableQty and AvailableQtyInBaseUom are stored as AllocatedQty and
            // AllocatedQtyInBaseUom, and Item becomes SellingItem. MapItem turns AllocatedQty back
            // into AvailableQty.
            var item = new PickOrderItemModel
            {
                Id = p.Id,
                CustomerNames = p.CustomerNames,
                ShipOrders = p.ShipOrders,
                ShipOrdersWithRoute = p.ShipOrdersWithRoute,
                SourceOrders = p.SourceOrders,
                Pallets = p.Pallets,
                ShipOrderItemIds = p.ShipOrderItemIds,
                SellingItem = p.Item,
                ItemSku = p.ItemSku,
                Qty = p.Qty,
                ShipOrderItemNotAvailQty = p.ShipOrderItemNotAvailQty,
                IsPartialReservedItemPart = p.IsPartialReservedItemPart,
                ItemId = p.ItemId,
                AllocatedQty = p.AvailableQty,
                AllocatedQtyInBaseUom = p.AvailableQtyInBaseUom,
                IsShipped = p.IsShipped,
                AvailableQtyInStock = p.AvailableQtyInStock,
                PickedQty = p.PickedQty,
                ScannedQty = p.ScannedQty,
            };

            // For an order still at PickOrderStatus.None the original picked quantity starts at 0
            // whatever the server sent; otherwise it starts at the server's PickedQty. For
            // example, Status None with PickedQty 5 gives 0, and any other status gives 5.
            item.OriginalPickedQty = status == PickOrderStatus.None ? 0 : p.PickedQty;
            // The case and pallet figures are copied as they are, with no recalculation. The
            // client side works from whatever the server computed.
            item.CasePack = p.CasePack;
            item.QtyCasePack = p.QtyCasePack;
            item.CasePerPallet = p.CasePerPallet;
            item.NumberOfPallets = p.NumberOfPallets;
            item.CartonCBMRule = p.CartonCBMRule;
            item.CanChange = p.CanChange;
            item.InventoryLocation = p.InventoryLocation;
            item.UnitOfMeasure = p.UnitOfMeasure;
            item.DefaultSetUnitOfMeasure = p.DefaultSetUnitOfMeasure;
            item.IsNotReservedItem = p.IsNotReservedItem;
            item.IsPoFlowItem = p.IsPoFlowItem;
            item.SaleOrderItemIds = p.SaleOrderItemIds;
            item.SaleOrderItemRate = p.SaleOrderItemRate;
            item.TransferOrderItemIds = p.TransferOrderItemIds;
            // Null Pickers or Notes become empty collections, but null Descriptions stay null.
            item.Pickers = new ObservableCollection<UserListItemDto>(p.Pickers ?? []);
            // Categories and Brands are assigned as the dto's own references, unlike Pickers and
            // Notes, which are wrapped in new collections.
            item.Categories = p.Categories;
            item.Brands = p.Brands;
            // Each description goes through the private MapDescription overload, which sets Type
            // from the dto's EntityType.
            item.Descriptions = p.Descriptions?.Select(MapDescription).ToList();
            // Line notes are tagged with BusinessObjectType.PickOrderItem, whereas header notes in
            // Map use BusinessObjectType.PickOrder.
            item.Notes = new ObservableCollection<OrderNoteModel>(p.Notes?.Select(c => _orderNoteMapper.Map(c, BusinessObjectType.PickOrderItem)).ToList() ?? []);
            item.CaseUnitOfMeasures = p.CaseUnitOfMeasures;
            // Tags are mapped one by one through the tag mapper, keeping their order.
            item.Tags = new ObservableCollection<TagModel>(p.Tags.Select(_orderTagMapper.Map));
            item.PickOrderItemRelations = p.PickOrderItemRelations;
            item.PickOrderQty = p.PickOrderQty;
            item.DefaultPickLocation = p.DefaultPickLocation;
            item.Index = p.Index;
            item.ConfirmedBarcode = p.ConfirmedBarcode;
            item.NotFound = p.NotFound;
            item.AttentionNeeded = p.AttentionNeeded;
            item.AttentionNeededReason = p.AttentionNeededReason;
            item.AttentionNeededMemo = p.AttentionNeededMemo;
            item.AttentionNeededByUserId = p.AttentionNeededByUserId;
            item.AttentionNeededByUserName = p.AttentionNeededByUserName;
            item.AttentionNeededDate = p.AttentionNeededDate;
            item.FinishedPicking = p.FinishedPicking;
            item.BarcodeList = p.BarcodeList;
            item.CustomData = p.CustomData;
            item.DynamicDictionaryArea = p.DynamicDictionaryArea;
            item.Lots = p.Lots;
            item.ExpirationDate = p.ExpirationDate;
            item.PurchaseOrders = p.PurchaseOrders;
            item.Vendors = p.Vendors;
            item.StatusColor = p.StatusColor;
            item.StatusValue = p.StatusValue;
            item.Verified = p.Verified;
            item.VerifiedById = p.VerifiedById;
            item.VerifiedByName = p.VerifiedByName;
            item.VerifiedDateTime = p.VerifiedDateTime;
            item.SuggestedToPickQty = p.SuggestedToPickQty;
            item.HasProcessedInvoice = p.HasProcessedInvoice;

            // An empty Guid from the server is not copied, so the model keeps whatever
            // InternalUniqueId it set up itself.
            if (p.InternalUniqueId != Guid.Empty)
            {
                item.InternalUniqueId = p.InternalUniqueId;
            }

            // The line is added only after every field is set, including the optional
            // InternalUniqueId, so the list never holds a half-filled line.
            models.Add(item);
        }

        return models;
    }

    /// <summary>
    /// Maps one client line back to a dto. A null Qty is sent as 0. The Id fields for the item,
    /// carton rule, unit of measure and location are taken from their objects and are null when the
    /// object is null. OriginalPickedQty, ShipOrdersWithRoute, Pallets, AllocatedQtyInBaseUom,
    /// PickOrderItemRelations and HasProcessedInvoice are not sent back.
    /// </summary>
    public PickOrderItemDto MapItem(PickOrderItemModel item)
    {
        // The unique id is sent even when it is Guid.Empty. A null Notes becomes an empty list,
        // while a null Tags or Descriptions stays null. CaseUnitOfMeasures is copied into a new
        // list, but Pickers, Categories and Lots go out as the model's own references. CasedQty is
        // sent here, although MapItems does not read it from the server.
        return new PickOrderItemDto
        {
            Id = item.Id,
            CustomerNames = item.CustomerNames,
            ShipOrders = item.ShipOrders,
            SourceOrders = item.SourceOrders,
            ShipOrderItemIds = item.ShipOrderItemIds,
            Item = item.SellingItem,
            ItemId = item.SellingItem?.Id,
            ItemSku = item.ItemSku,
            Qty = item.Qty.GetValueOrDefault(),
            ShipOrderItemNotAvailQty = item.ShipOrderItemNotAvailQty,
            IsPartialReservedItemPart = item.IsPartialReservedItemPart,
            ScannedQty = item.ScannedQty,
            AvailableQty = item.AllocatedQty,
            AvailableQtyInStock = item.AvailableQtyInStock,
            PickedQty = item.PickedQty,
            CasePack = item.CasePack,
            QtyCasePack = item.QtyCasePack,
            CasePerPallet = item.CasePerPallet,
            NumberOfPallets = item.NumberOfPallets,
            CartonCBMRule = item.CartonCBMRule,
            CartonCBMRuleId = item.CartonCBMRule?.Id,
            InventoryLocation = item.InventoryLocation,
            UnitOfMeasure = item.UnitOfMeasure,
            IsNotReservedItem = item.IsNotReservedItem,
            IsPoFlowItem = item.IsPoFlowItem,
            SaleOrderItemIds = item.SaleOrderItemIds,
            SaleOrderItemRate = item.SaleOrderItemRate,
            TransferOrderItemIds = item.TransferOrderItemIds,
            Pickers = item.Pickers,
            CasedQty = item.CasedQty,
            Categories = item.Categories,
            Descriptions = item.Descriptions?.Select(MapDescription).ToList(),
            Notes = item.Notes?.Select(c => _orderNoteMapper.Map(c))
                .ToList() ?? [],
            UnitOfMeasureId = item.UnitOfMeasure?.Id,
            DefaultSetUnitOfMeasure = item.DefaultSetUnitOfMeasure,
            CanChange = item.CanChange,
            CaseUnitOfMeasures = item.CaseUnitOfMeasures?.ToList(),
            InventoryLocationId = item.InventoryLocation?.Id,
            Tags = item.Tags?.Select(_orderTagMapper.Map).ToList(),
            PickOrderQty = item.PickOrderQty,
            InternalUniqueId = item.InternalUniqueId,
            DefaultPickLocation = item.DefaultPickLocation,
            Index = item.Index,
            ConfirmedBarcode = item.ConfirmedBarcode,
            NotFound = item.NotFound,
            AttentionNeeded = item.AttentionNeeded,
            AttentionNeededReason = item.AttentionNeededReason,
            AttentionNeededMemo = item.AttentionNeededMemo,
            AttentionNeededByUserId = item.AttentionNeededByUserId,
            AttentionNeededByUserName = item.AttentionNeededByUserName,
            AttentionNeededDate = item.AttentionNeededDate,
            FinishedPicking = item.FinishedPicking,
            BarcodeList = item.BarcodeList,
            IsShipped = item.IsShipped,
            Brands = item.Brands,
            CustomData = item.CustomData,
            DynamicDictionaryArea = item.DynamicDictionaryArea,
            Lots = item.Lots,
            ExpirationDate = item.ExpirationDate,
            PurchaseOrders = item.PurchaseOrders,
            Vendors = item.Vendors,
            StatusColor = item.StatusColor,
            StatusValue = item.StatusValue,
            Verified = item.Verified,
            VerifiedById = item.VerifiedById,
            VerifiedByName = item.VerifiedByName,
            VerifiedDateTime = item.VerifiedDateTime,
            SuggestedToPickQty = item.SuggestedToPickQty,
        };
    }

    /// <summary>
    /// A null list throws here, unlike the dto-to-model overload, which returns an empty list.
    /// </summary>
    public IList<PickOrderItemDto> MapItems(IList<PickOrderItemModel> items) => items.Select(MapItem).ToList();

    /// <summary>
    /// EntityType is copied into Type in this direction.
    /// </summary>
    private OrderDescriptionModel MapDescription(OrderDescriptionDto model)
    {
        // The dto's Description text lands in Text. IsCustomerDescriptionSet is kept in this
        // direction, although the reverse overload drops it.
        return new OrderDescriptionModel
        {
            Id = model.Id,
            Text = model.Description,
            DescriptionType = model.DescriptionType,
            Type = model.EntityType,
            IsCustomerDescriptionSet = model.IsCustomerDescriptionSet,
            ShowAsDefault = model.ShowAsDefault,
            Bold = model.Bold,
            Italic = model.Italic,
            Underlined = model.Underlined,
        };
    }

    /// <summary>
    /// EntityType is always set to PickOrderItem, and IsCustomerDescriptionSet is not sent back.
    /// </summary>
    public OrderDescriptionDto MapDescription(OrderDescriptionModel model)
    {
        // A description that came in with some other EntityType returns as PickOrderItem after a
        // round trip. Text is written back into Description.
        return new OrderDescriptionDto
        {
            Id = model.Id,
            Description = model.Text,
            DescriptionType = model.DescriptionType,
            EntityType = BusinessObjectType.PickOrderItem,
            ShowAsDefault = model.ShowAsDefault,
            Bold = model.Bold,
            Italic = model.Italic,
            Underlined = model.Underlined
        };
    }

    /// <summary>
    /// ShipOrder is always filled in. SaleOrder and TransferOrder are filled in only when their ids
    /// have values; otherwise they are left unset.
    /// </summary>
    public PickOrderItemRelationInfoModel Map(PickOrderItemRelationInfoDto dto)
    {
        // ShipOrder is built from ShipOrderId and ShipOrderNumber exactly as they arrive and is
        // typed as BusinessObjectType.ShipOrder. The warehouse, item and location fields are
        // copied flat.
        var model = new PickOrderItemRelationInfoModel
        {
            Id = dto.Id,
            WarehouseId = dto.WarehouseId,
            WarehouseName = dto.WarehouseName,
            CustomerName = dto.CustomerName,
            ItemId = dto.ItemId,
            ItemName = dto.ItemName,
            ItemDescription = dto.ItemDescription,
            ItemType = dto.ItemType,
            UnitOfMeasure = dto.UnitOfMeasure,
            ShipOrderItemId = dto.ShipOrderItemId,
            ShipOrderItemQty = dto.ShipOrderItemQty,
            ShipOrder = new NameDto
            {
                Id = dto.ShipOrderId,
                Name = dto.ShipOrderNumber,
                BusinessObjectType = BusinessObjectType.ShipOrder
            },
            InventoryLocationId = dto.InventoryLocationId,
            InventoryLocationName = dto.InventoryLocationName,
            AllocatedQty = dto.AllocatedQty,
            AvailableQtyInStock = dto.AvailableQtyInStock
        };

        // The id is unwrapped only inside this check. A dto with SaleOrderId null but a
        // SaleOrderNumber set leaves SaleOrder unset, and the number is dropped.
        if (dto.SaleOrderId.HasValue)
        {
            model.SaleOrder = new NameDto()
            {
                Id = dto.SaleOrderId.Value,
                Name = dto.SaleOrderNumber,
                BusinessObjectType = BusinessObjectType.SaleOrder
            };
        }

        // This works the same as the sale order branch. A TransferOrderNumber without a
        // TransferOrderId is not carried over.
        if (dto.TransferOrderId.HasValue)
        {
            model.TransferOrder = new NameDto()
            {
                Id = dto.TransferOrderId.Value,
                Name = dto.TransferOrderNumber,
                BusinessObjectType = BusinessObjectType.TransferOrder
            };
        }

        // Both, one or neither of SaleOrder and TransferOrder may be set on the returned model,
        // depending on which ids the dto had.
        return model;
    }
}
