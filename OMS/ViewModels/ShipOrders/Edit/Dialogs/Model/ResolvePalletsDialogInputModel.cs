/*
 * Bundles one item's name, description and total quantity to ship with the candidate pallets the
 * dialog splits that quantity across.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.ShipOrders.Edit.Dialogs.Model;

public class ResolvePalletsDialogInputModel
{
    public string ItemName { get; set; }
    public string ItemDescription { get; set; }
    public decimal ShipQty { get; set; }

    public IList<ResolvePalletModel> Pallets { get; set; }
}
