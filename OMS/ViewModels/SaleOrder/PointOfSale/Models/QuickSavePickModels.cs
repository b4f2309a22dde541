using System.Collections.Generic;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Models;

/// <summary>
/// What the pick editor did with a quick-saved order.
/// </summary>
public enum QSActions
{
    None = 0,
    Sealed = 1,
}

/// <summary>
/// The outcome of the pick editor opened after a quick save: whether it was confirmed, what it
/// did and the data it handed back.
/// </summary>
public class QSActionModel<TResult>
{
    public bool Valid { get; set; }

    public QSActions Action { get; set; }

    public TResult Result { get; set; }
}

/// <summary>
/// The pick-ups sealed for a quick-saved order: the order and the pick orders sealed for it.
/// </summary>
public class OMS0100Data
{
    public long? SaleOrderId { get; set; }

    public IList<long> PickOrderIds { get; set; } = new List<long>();
}
