/*
 * Carries one pallet's id, name and on-hand quantity copied from a NameQtyDto, plus the quantity
 * chosen to ship from it. ShipQty stays null until something assigns it.
 */
using OMS.Models.Shared.Base;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.ShipOrders.Edit.Dialogs.Model;

public class ResolvePalletModel : NameQtyDto
{
    public ResolvePalletModel()
    {
    }

    public ResolvePalletModel(NameQtyDto dto)
        : base(dto.Id, dto.Name, dto.BusinessObjectType, dto.Qty)
    {
    }

    public ResolvePalletModel(NameQtyDto dto, decimal shipQty)
        : base(dto.Id, dto.Name, dto.BusinessObjectType, dto.Qty)
    {
        ShipQty = shipQty;
    }

    public decimal? ShipQty { get; set; }
}
