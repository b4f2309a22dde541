using System.Collections.Generic;
using OMS.Models.Shared.SaleOrder.Return;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.SaleOrder;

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

    /// <summary>
    /// How the return is paid back.
    /// </summary>
    public SaleOrderReturnType ReturnType { get; set; }

    /// <summary>
    /// The pre-authorized amount is changed to PreAuthAmount instead of returning items.
    /// </summary>
    public bool ReturnPreAuth { get; set; }

    public decimal PreAuthAmount { get; set; }

    /// <summary>
    /// The post-authorization of the order is changed for the return.
    /// </summary>
    public bool ReturnPostAuth { get; set; }

    /// <summary>
    /// The payments to take back: a SplitPaymentsResult or a RefragResult.
    /// </summary>
    public object Parameter { get; set; }
}
