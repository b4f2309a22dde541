using System.Collections.Generic;
using OMS.Models.Shared.SaleOrder.Return;
using OMS.Models.Shared.Warehouse;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Models;

/// <summary>
/// Result of the POS return dialog.
/// </summary>
public class ReturnDialogResultModel
{
    public bool ReturnOnlyOnAccount { get; set; }

    public WarehouseDto Warehouse { get; set; }

    /// <summary>
    /// Quantity to return for each sale order item.
    /// </summary>
    public List<SaleOrderItemShortReturnModel> QtyList { get; set; }
}
