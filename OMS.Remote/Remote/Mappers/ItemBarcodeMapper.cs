/*
 * Converts item barcode records between the transport DTO and the domain model in both directions
 * by copying the same six fields one to one.
 */
using OMS.Domain.Models;
using OMS.Models.Shared.Item.Barcode;

namespace OMS.Remote.Mappers;

public class ItemBarcodeMapper
{
    /// <summary>
    /// A null argument throws NullReferenceException; a field added to either type must be added to
    /// both overloads, or it is dropped in that direction.
    /// </summary>
    public ItemBarcodeModel Map(ItemBarcodeDto contract)
    {
        return new ItemBarcodeModel
        {
            Id = contract.Id,
            ItemId = contract.ItemId,
            Barcode = contract.Barcode,
            IsDefault = contract.IsDefault,
            IsSku = contract.IsSku,
            Qty = contract.Qty
        };
    }

    public ItemBarcodeDto Map(ItemBarcodeModel model)
    {
        return new ItemBarcodeDto
        {
            Id = model.Id,
            ItemId = model.ItemId,
            Barcode = model.Barcode,
            IsDefault = model.IsDefault,
            IsSku = model.IsSku,
            Qty = model.Qty
        };
    }
}
