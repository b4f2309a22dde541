/*
 * Converts purchase order request DTOs into the models used for request lists, with one overload
 * for the full list row and one for the short row. Both overloads are stateless and independent,
 * so they can be called in any order. Most fields are copied straight across. Only the full row
 * substitutes fallbacks for null values.
 */
using System.Linq;
using OMS.Domain.Extensions;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;
using OMS.Resources;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Helpers;

namespace OMS.Remote.Mappers.PurchaseOrder;

/// <summary>
/// Holds no fields, so one instance can serve any number of calls.
/// </summary>
public class PurchaseOrderRequestMapper
{
    /// <summary>
    /// A null contract throws NullReferenceException on the first property read. Collection
    /// properties other than Brands and Categories are assigned by reference, so the model shares
    /// them with the DTO.
    /// </summary>
    public PurchaseOrderRequestListItemModel Map(PurchaseOrderRequestListItemDto contract)
    {
        // A null RequestType becomes the localized mixed label, while RequestTypeValue keeps the
        // null. Null Brands or Categories become empty lists; otherwise ToList builds a new list.
        return new PurchaseOrderRequestListItemModel()
        {
            RequestIds = contract.RequestIds,
            RequestNumbers = contract.RequestNumbers,
            Vendor = contract.Vendor,
            RequestType = contract.RequestType.HasValue
                ? contract.RequestType.Value.GetDescription()
                : Dictionary.l_mixed,
            RequestDate = contract.RequestDate,
            PODate = contract.PODate,
            RequestTypeValue = contract.RequestType,
            ItemName = contract.ItemName,
            Count = contract.Count,
            ItemCost = contract.ItemCost,
            TotalCost = contract.TotalCost,
            Sources = contract.Sources,
            SourceAmount = contract.SourceAmount,
            Customers = contract.Customers,
            IsDropShip = contract.IsDropShip,
            VendorId = contract.VendorId,
            ItemId = contract.ItemId,
            ItemType = contract.ItemType,
            SOCount = contract.SOCount,
            Description = contract.Description,
            UnitOfMeasureName = contract.UnitOfMeasureName,
            UnitOfMeasureId = contract.UnitOfMeasureId,
            TruckTypeId = contract.TruckTypeId,
            IsExpenseItem = contract.IsExpenseItem,
            Warehouse = contract.Warehouse,
            CreatedBy = contract.CreatedBy,
            QuantityOnPurchaseOrders = contract.QuantityOnPurchaseOrders,
            TotalQuantityOnPurchaseOrders = contract.TotalQuantityOnPurchaseOrders,
            Brands = contract.Brands?.ToList() ?? [],
            Categories = contract.Categories?.ToList() ?? [],
            CustomerPOs = contract.CustomerPOs,
            RowsCount = contract.RowsCount,
        };
    }

    /// <summary>
    /// Every field is copied as is, with no fallback for nulls.
    /// </summary>
    public PurchaseOrderRequestListItemShortModel Map(PurchaseOrderRequestListItemShortDto contract)
    {
        return new PurchaseOrderRequestListItemShortModel()
        {
            Id = contract.Id,
            ItemId = contract.ItemId,
            ItemName = contract.ItemName,
            VendorId = contract.VendorId,
            Count = contract.Count,
            VendorName = contract.VendorName,
            CustomerName = contract.CustomerName,
            SourceNumber= contract.SourceNumber,
            Description = contract.Description,
            CreatedBy = contract.CreatedBy,
        };
    }
}
