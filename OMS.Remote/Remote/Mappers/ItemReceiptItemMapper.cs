/*
 * Converts item receipt line items between three shapes: the DTO received from the remote side,
 * the client-side model, and an outbound contract. Map(ItemReceiptItemDto) builds a model, while
 * Map(ItemReceiptItemModel) and MapContract build the two outgoing shapes. Descriptions go through
 * the two OrderDescription overloads at the bottom. Notes and tags are handed to the injected
 * OrderNoteMapper and OrderTagMapper. Child items are mapped by calling the same method again on
 * each child, so nested item trees are converted depth-first. The class holds no state besides the
 * two injected mappers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Mappers;

/// <summary>
/// Several methods share the name Map, so a method group such as Select(Map) picks its overload
/// from the element type. That element type decides whether a DTO, model or description conversion
/// runs.
/// </summary>
public class ItemReceiptItemMapper
{
    /// <summary>
    /// Note and tag conversion is delegated to these two mappers; each of them is used in both
    /// directions.
    /// </summary>
    private readonly OrderNoteMapper _orderNoteMapper;
    private readonly OrderTagMapper _orderTagMapper;

    public ItemReceiptItemMapper(OrderNoteMapper orderNoteMapper, OrderTagMapper orderTagMapper)
    {
        _orderNoteMapper = orderNoteMapper;
        _orderTagMapper = orderTagMapper;
    }

    /// <summary>
    /// Builds a client model from a received DTO. A null Amount becomes 0, and null Brands or
    /// Categories become empty lists. Null Descriptions, ShipOrders and the pass-through reference
    /// fields stay null. Notes and Tags are always wrapped in ObservableCollections, which are
    /// empty when the source is null. Each note is mapped with BusinessObjectType.ItemReceiptItem
    /// as its owner type. Descriptions use the Map(OrderDescriptionDto) overload. ShipOrders keeps
    /// only elements that are NameDto instances; OfType also drops null entries.
    /// </summary>
    public ItemReceiptItemModel Map(ItemReceiptItemDto contract)
    {
        var model = new ItemReceiptItemModel
        {
            Id = contract.Id,
            Index = contract.Index,
            ItemId = contract.ItemId,
            Item = contract.Item,
            ItemName = contract.ItemName,
            ItemReceiptItemId = contract.ItemReceiptItemId,
            ContainerLoadOrderItemId = contract.ContainerLoadOrderItemId,
            ContainerLoadOrderQty = contract.ContainerLoadOrderQty,
            TransferOrderItemId = contract.TransferOrderItemId,
            NotReceivedTransferOrderItemQty = contract.NotReceivedTransferOrderItemQty,
            Qty = contract.Qty,
            ScannedQty = contract.ScannedQty,
            DamagedQty = contract.DamagedQty,
            CasePack = contract.CasePack,
            QtyCasePack = contract.QtyCasePack,
            CasePerPallet = contract.CasePerPallet,
            NumberOfPallets = contract.NumberOfPallets,
            QtyInStock = contract.QtyInStock,
            ItemCost = contract.ItemCost,
            OriginalItemCost = contract.OriginalItemCost,
            Amount = contract.Amount ?? 0,
            PurchaseOrderItemId = contract.PurchaseOrderItemId,
            PurchaseOrderItemQty = contract.PurchaseOrderItemQty,
            PurchaseOrderItemReceivedQty = contract.PurchaseOrderItemReceivedQty,
            PurchaseOrderItemCancelledQty = contract.PurchaseOrderItemCancelledQty,
            PurchaseOrderItemSellerShippedQty = contract.PurchaseOrderItemSellerShippedQty,
            NotReceivedPORQty = contract.NotReceivedPORQty,
            NotReceivedToStockQty = contract.NotReceivedToStockQty,
            PurchaseOrderId = contract.PurchaseOrderId,
            PurchaseOrderNumber = contract.PurchaseOrderNumber,
            ProductionSchedulingId = contract.ProductionLineSchedulingId,
            CustomerId = contract.CustomerId,
            SaleOrderItemAvgRate = contract.SaleOrderItemAvgRate,
            GroupId = contract.GroupId,
            OrderedInGroup = contract.OrderedInGroup,
            UnitOfMeasure = contract.UnitOfMeasure,
            Brands = contract.Brands?.ToList() ?? [],
            Categories = contract.Categories?.ToList() ?? [],
            Notes = new ObservableCollection<OrderNoteModel>(contract.Notes?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.ItemReceiptItem)).ToList() ?? []),
            Descriptions = contract.Descriptions?.Select(Map).ToList(),
            DamagedItems = contract.DamagedItems,
            LinkedToCLT = contract.LinkedToCLT,
            CartonCBMRule = contract.CartonCBMRule,
            InventoryLocation = contract.InventoryLocation,
            FromProduction = contract.FromProduction,
            AssemblyOrderQty = contract.AssemblyOrderQty,
            ShipOrderItemId = contract.ShipOrderItemId,
            Tags = new ObservableCollection<TagModel>(contract.Tags?.Select(_orderTagMapper.Map) ?? []),
            SaleOrderQtyInfo = contract.SaleOrderQtyInfo,
            NotReceivedSaleOrderQtyInfo = contract.NotReceivedSaleOrderQtyInfo,
            SaleOrders = contract.SaleOrders,
            ShipOrders = contract.ShipOrders?.OfType<NameDto>().ToList(),
            Pallet = contract.Pallet,
            CustomData = contract.CustomData,
            DynamicDictionaryArea = contract.DynamicDictionaryArea,
            IsSubtotal = contract.IsSubtotal,
            SubtotalDescription = contract.SubtotalDescription,
            SubtotalAmount = contract.SubtotalAmount,
            DimensionsGroup = contract.DimensionGroup,
            IsDimensionGroupItem = contract.IsDimensionGroupItem,
            SaleShipOrderItemIds = contract.SaleShipOrderItemIds,
            LocationInfo = contract.LocationInfo
            
        };

        // An empty Guid is not copied, so in that case the model keeps whatever UniqueIdentifier
        // its own initialization gives it rather than being overwritten with Guid.Empty.
        if (contract.UniqueIdentifier != Guid.Empty)
        {
            model.UniqueIdentifier = contract.UniqueIdentifier;
        }

        // Children are assigned only when the list has at least one entry. For a null or empty
        // list, ChildItems keeps the model's default value. Select(Map) resolves to this same
        // DTO-to-model overload, so grandchildren are converted by the nested calls.
        if (contract.ChildItems?.Count > 0)
        {
            // Each child is converted through this same method, so a nested child tree comes back
            // as models at every level.
            model.ChildItems = contract.ChildItems.Select(Map).ToList();
        }

        return model;
    }

    /// <summary>
    /// Builds a DTO from a model. ItemId!.Value throws InvalidOperationException when the model's
    /// ItemId is null, so callers must set it first. A null Qty is sent as 0. Notes, Tags and
    /// ChildItems stay null when null and become empty lists when empty. ChildItems is also mapped
    /// without the non-empty check that the inbound method uses. The item's IsVendorDescriptionSet
    /// flag is stamped onto every description through the two-argument overload. PalletId is taken
    /// from the Pallet object, and the object itself is sent as well.
    /// </summary>
    public ItemReceiptItemDto Map(ItemReceiptItemModel model)
    {
        var contract = new ItemReceiptItemDto
        {
            Id = model.Id,
            Index = model.Index,
            ItemId = model.ItemId!.Value,
            ImageId = model.ImageId,
            ItemName = model.ItemName!,
            Item = model.Item!,
            ItemSku = model.ItemSku,
            ItemReceiptItemId = model.ItemReceiptItemId,
            Qty = model.Qty ?? 0,
            ScannedQty = model.ScannedQty,
            DamagedQty = model.DamagedQty,
            CasePack = model.CasePack,
            QtyCasePack = model.QtyCasePack,
            CasePerPallet = model.CasePerPallet,
            NumberOfPallets = model.NumberOfPallets,
            QtyInStock = model.QtyInStock,
            ItemCost = model.ItemCost,
            OriginalItemCost = model.OriginalItemCost,
            Amount = model.Amount,
            PurchaseOrderItemId = model.PurchaseOrderItemId,
            PurchaseOrderItemQty = model.PurchaseOrderItemQty,
            PurchaseOrderItemReceivedQty = model.PurchaseOrderItemReceivedQty,
            PurchaseOrderItemCancelledQty = model.PurchaseOrderItemCancelledQty,
            PurchaseOrderItemSellerShippedQty = model.PurchaseOrderItemSellerShippedQty,
            NotReceivedPORQty = model.NotReceivedPORQty,
            NotReceivedToStockQty = model.NotReceivedToStockQty,
            PurchaseOrderId = model.PurchaseOrderId,
            PurchaseOrderNumber = model.PurchaseOrderNumber,
            ProductionLineSchedulingId = model.ProductionSchedulingId,
            CustomerId = model.CustomerId,
            SaleOrderItemAvgRate = model.SaleOrderItemAvgRate,
            GroupId = model.GroupId,
            OrderedInGroup = model.OrderedInGroup,
            UnitOfMeasure = model.UnitOfMeasure,
            Brands = model.Brands?.ToList() ?? [],
            Categories = model.Categories?.ToList() ?? [],
            Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList(),
            Descriptions =
                model.Descriptions?.Select(x => Map(x, model.IsVendorDescriptionSet)).ToList(),
            InventoryLocation = model.InventoryLocation,
            ChildItems = model.ChildItems?.Select(Map).ToList(),
            IsHeader = model.IsHeader,
            CartonCBMRule = model.CartonCBMRule,
            TransferOrderItemId = model.TransferOrderItemId,
            AssemblyOrderQty = model.AssemblyOrderQty,
            ShipOrderItemId = model.ShipOrderItemId,
            SaleShipOrderItemIds = model.SaleShipOrderItemIds,
            PalletId = model.Pallet?.Id,
            Pallet = model.Pallet,
            Tags = model.Tags?.Select(_orderTagMapper.Map).ToList(),
            CustomData = model.CustomData,
            DynamicDictionaryArea = model.DynamicDictionaryArea,
            IsSubtotal = model.IsSubtotal,
            SubtotalDescription = model.SubtotalDescription,
            SubtotalAmount = model.SubtotalAmount,
            DimensionGroup = model.DimensionsGroup,
            IsDimensionGroupItem = model.IsDimensionGroupItem,
            LocationInfo = model.LocationInfo
        };
        // Children were converted recursively inside the initializer, so the returned DTO holds
        // the whole subtree.
        return contract;
    }

    /// <summary>
    /// Converts models to contracts in list order by calling MapContract on each one. An empty list
    /// yields an empty array, and a null list throws when the foreach starts. MapContract calls
    /// back into this method for child items, so the two together walk the full tree.
    /// </summary>
    public ItemReceiptItemContract[] Map(IList<ItemReceiptItemModel> models)
    {
        var result = new List<ItemReceiptItemContract>();
        foreach (var model in models)
        {
            var x = MapContract(model);
            result.Add(x);
        }

        return result.ToArray();
    }

    /// <summary>
    /// Builds the flatter outbound contract. ItemId comes from model.Item.Id, not from
    /// model.ItemId. A null Item throws NullReferenceException, and a null Item.Id throws
    /// InvalidOperationException. Nested objects are reduced to their identifiers:
    /// InventoryLocation becomes its Id and Name, while UnitOfMeasure, CartonCBMRule and Pallet
    /// become their Ids. AllocationInfo is copied into a fresh array, and Notes and Descriptions
    /// become arrays as well.
    /// </summary>
    public ItemReceiptItemContract MapContract(ItemReceiptItemModel model)
    {
        var dto = new ItemReceiptItemContract
        {
            Id = model.Id,
            Index = model.Index,
            ItemId = model.Item!.Id!.Value,
            ItemName = model.Item?.Name,
            ItemType = model.Item?.Type,
            ItemReceiptItemId = model.ItemReceiptItemId,
            ItemCost = model.ItemCost,
            PurchaseOrderItemId = model.PurchaseOrderItemId,
            Qty = model.Qty,
            ScannedQty = model.ScannedQty,
            DamagedQty = model.DamagedQty,
            CasePack = model.CasePack,
            QtyCasePack = model.QtyCasePack,
            CasePerPallet = model.CasePerPallet,
            NumberOfPallets = model.NumberOfPallets,
            Amount = model.Amount,
            SaleOrderItemAvgRate = model.SaleOrderItemAvgRate,
            InventoryLocationId = model.InventoryLocation?.Id,
            InventoryLocationName = model.InventoryLocation?.Name,
            OrderedInGroup = model.OrderedInGroup,
            UnitOfMeasureId = model.UnitOfMeasure?.Id,
            Brands = model.Brands,
            Categories = model.Categories,
            Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
            Descriptions =
                model.Descriptions?.Select(x => Map(x, model.IsVendorDescriptionSet)).ToArray(),
            CreatePOForStock = model.CreatePOForStock,
            AllocationInfo = model.AllocationInfo?.ToArray(),
            ContainerLoadOrderItemId = model.ContainerLoadOrderItemId,
            UniqueIdentifier = model.UniqueIdentifier,
            DamagedItems = model.DamagedItems,
            TransferOrderItemId = model.TransferOrderItemId,
            FromProduction = model.FromProduction,
            ShipOrderItemId = model.ShipOrderItemId,
            CartonCBMRuleId = model.CartonCBMRule?.Id,
            Tags = model.Tags?.Select(_orderTagMapper.Map).ToList(),
            PalletId = model.Pallet?.Id,
            ProductionLineSchedulingId = model.ProductionSchedulingId,
            CustomData = model.CustomData,
            IsSubtotal = model.IsSubtotal,
            DynamicDictionaryArea = model.DynamicDictionaryArea,
            SubtotalDescription = model.SubtotalDescription,
            DimensionGroup = model.DimensionsGroup,
            IsDimensionGroupItem = model.IsDimensionGroupItem,
            LocationInfo = model.LocationInfo,
            IsVendorDescriptionSet = model.IsVendorDescriptionSet,
            LinkedScanLogIds = model.LinkedScanLogIds
        };

        // Children are converted only when at least one exists; otherwise the contract's
        // ChildItems is left at its default. For example, a model with two children, each holding
        // one grandchild, reaches MapContract five times in total through Map(IList).
        if (model.ChildItems?.Count > 0)
        {
            dto.ChildItems = Map(model.ChildItems);
        }

        return dto;
    }

    /// <summary>
    /// The vendor flag comes from the owning item, not from the description model. EntityType is
    /// fixed to ItemReceiptItem whatever Type the model carries. Text is sent under the Description
    /// name.
    /// </summary>
    public OrderDescriptionDto Map(OrderDescriptionModel model, bool isVendorDescriptionSet)
    {
        return new OrderDescriptionDto
        {
            Description = model.Text,
            Id = model.Id,
            IsVendorDescriptionSet = isVendorDescriptionSet,
            DescriptionType = model.DescriptionType,
            EntityType = BusinessObjectType.ItemReceiptItem,
            ShowAsDefault = model.ShowAsDefault,
            Bold = model.Bold,
            Italic = model.Italic,
            Underlined = model.Underlined
            
        };
    }

    /// <summary>
    /// Inbound description conversion maps Description to Text and EntityType to Type.
    /// IsCustomerDescriptionSet is copied across, but the DTO's IsVendorDescriptionSet is not. The
    /// outbound overloads never read the vendor flag from here; they take it from the item's
    /// IsVendorDescriptionSet.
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
}
