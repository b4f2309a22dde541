/*
 * Collects the ids of sale and purchase orders created by purchase order actions, along with
 * landed cost bill info and error text.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrder;

public class PurchaseOrderActionsResult : IErrorsResult
{
    public PurchaseOrderActionsResult()
    {
        NewSaleOrders = new List<long>();
        NewPurchaseOrders = new List<long>();
    }

    public IList<long> NewSaleOrders { get; set; }
    public IList<long> NewPurchaseOrders { get; set; }

    /// <summary>
    /// Left uninitialized, unlike the other lists, so it is null until assigned.
    /// </summary>
    public IList<KeyValuePair<long, IList<long>>> LandedCostBillInfo { get; set; }
    public IList<string> Errors { get; set; } = new List<string>();
}
