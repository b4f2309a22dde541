/*
 * Presents one gift card row from a GiftCardListDto. Id and Active write through to the model and
 * raise change notifications, so the list can flip Active in place when a card changes. The
 * remaining properties are read-only views of the model.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.GiftCards;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.SaleOrder.PointOfSale.GiftCards;

public class GiftCardListItemViewModel : NotificationObject<GiftCardListDto>, IBaseListItemModel
{
    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public string Number => Model.Number;

    public DateTime CreateDate => Model.CreateDate;

    public decimal Amount => Model.Amount;

    public decimal OpenBalance => Model.OpenBalance;

    public string WarehouseName => Model.WarehouseName;

    public bool Active
    {
        get => Model.Active;
        set => SetProperty(() => Active, () => Model.Active, Model, value);
    }
}
