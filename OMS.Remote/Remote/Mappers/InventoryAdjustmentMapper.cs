/*
 * Maps inventory adjustments in three shapes: domain models to full contracts, short create models
 * to short create contracts, and stored adjustment records to short display models. List overloads
 * run the single-item mapper over each element and return new lists, so a null list or null
 * element throws. The short display mapping also derives the new quantity when the record carries
 * a positive quantity difference.
 */
using OMS.Domain.Models.InventoryAdjustment;
using OMS.Domain.Models.Item.InventoryAdjustment;
using OMS.Models.Shared.InventoryAdjustment;


namespace OMS.Remote.Mappers;

public class InventoryAdjustmentMapper
{
    /// <summary>
    /// The method group resolves to the InventoryAdjustmentModel overload because of the list's
    /// element type.
    /// </summary>
    public IList<InventoryAdjustmentContract> MapInventoryAdjustment(IList<InventoryAdjustmentModel> models) =>
        models.Select(MapInventoryAdjustment).ToList();

    public CreateItemAdjustmentShortContract MapInventoryAdjustment(CreateItemAdjustmentShortModel model)
    {
        // A null create model maps to null. Any other model must have ItemId, Qty, Location and
        // Location.Id set.
        if (model == null)
            return null;

        return new CreateItemAdjustmentShortContract
        {
            ItemId = model.ItemId.Value,
            Cost = model.Cost,
            Qty = model.Qty.Value,
            LocationId = model.Location.Id.Value,
            UnitOfMeasureId = model.UnitOfMeasureId,
            WarehouseId = model.WarehouseId,
            SyncAdjustmentQBType = model.SyncAdjustmentQBType,
            AddedById = model.AddedById,
            OrderName = model.OrderName,
            AddedByType = model.AddedByType,
            AddedByPanel = model.AddedByPanel,
            UnitPerCase = model.UnitPerCase,
            NumberOfCases = model.NumberOfCases,
        };
    }

    public InventoryAdjustmentContract MapInventoryAdjustment(InventoryAdjustmentModel model)
    {
        var result = new InventoryAdjustmentContract
        {
            AccountId = model.AccountId,
            Date = model.Date,
            Id = model.Id,
            ItemId = model.ItemId,
            Memo = model.Memo,
            NewQty = model.NewQty,
            UnitPerCase = model.UnitPerCase,
            NumberOfCases = model.NumberOfCases,
            TotalQtyInStock = model.TotalQtyInStock,
            QtyOnHand = model.QtyOnHand,
            Allocated = model.Allocated,
            CreatorId = model.CreatorId,
            OriginalValue = model.OriginalValue,
            OriginalAvarageItemCost = model.OriginalAvarageItemCost,
            UnitOfMeasureId = model.UnitOfMeasureId,
            InventoryCountOrderItemIds = model.InventoryCountOrderItemIds,
            SyncAdjustmentQbType = model.SyncAdjustmentQbType,
            AddedById = model.AddedById,
            AddedByType = model.AddedByType,
            PackingItems = model.PackingItems,
            InventoryCountRequestIds = model.InventoryCountRequestIds,
            ExpirationDate = model.ExpirationDate,
            CartonCbmRuleId = model.CartonCBMRule?.Id,
        };

        // The location id is assigned only when a location is present. Otherwise
        // InventoryLocationId keeps the contract's default value.
        if (model.InventoryLocation != null)
            result.InventoryLocationId = model.InventoryLocation.Id;

        return result;
    }


    public IList<InventoryAdjustmentShortModel> MapInventoryAdjustmentShort(IList<InventoryAdjustmentDto> models) =>
        models.Select(MapInventoryAdjustmentShort).ToList();

    /// <summary>
    /// Unlike the create mapping, this copies names and nested objects such as UnitOfMeasure,
    /// Warehouse and Channels for display, as well as ids.
    /// </summary>
    public InventoryAdjustmentShortModel MapInventoryAdjustmentShort(InventoryAdjustmentDto contract)
    {
        var result = new InventoryAdjustmentShortModel
        {
            Id = contract.Id,
            Number = contract.Number,
            AccountId = contract.AccountId,
            AccountName = contract.AccountName,
            Date = contract.Date,
            ItemCost = contract.ItemCost,
            ItemDescription = contract.ItemDescription,
            ItemId = contract.ItemId,
            ItemName = contract.ItemName,
            Memo = contract.Memo,
            NewQty = contract.NewQty,
            UnitPerCase = contract.UnitPerCase,
            NumberOfCases = contract.NumberOfCases,
            TotalQtyInStock = contract.TotalQtyInStock,
            QtyOnHand = contract.QtyOnHand,
            Allocated = contract.Allocated,
            CreatorId = contract.CreatorId,
            CreatorName = contract.CreatorName,
            OriginalAvarageItemCost = contract.OriginalAvarageItemCost,
            OriginalValue = contract.OriginalValue,
            UnitOfMeasure = contract.UnitOfMeasure,
            Warehouse = contract.Warehouse,
            InventoryCountOrder = contract.InventoryCountOrder,
            Channels = contract.Channels,
            SyncAdjustmentQbType = contract.SyncAdjustmentQbType,
            AddedById = contract.AddedById,
            AddedByType = contract.AddedByType,
            InventoryAdjustmentType = contract.InventoryAdjustmentType,
            PackingItems = contract.PackingItems,
            SKUNumber = contract.SKUNumber,
            IsImport = contract.IsImport,
            ExpirationDate = contract.ExpirationDate,
            BatchIndex = contract.BatchIndex,
        };

        // When QtyDifference is null, zero or negative the comparison is false and the record's
        // own NewQty is kept. For a positive difference, NewQty is recomputed from the stock
        // figures. For example, Allocated 5, QtyOnHand 10 and QtyDifference 3 give NewQty 18.
        if (contract.QtyDifference > 0)
            result.NewQty = contract.Allocated + contract.QtyOnHand + contract.QtyDifference.Value;

        // The location is copied only when the record has one, so a null never overwrites the
        // model's default.
        if (contract.InventoryLocation != null)
            result.InventoryLocation = contract.InventoryLocation;

        return result;
    }
}
