/*
 * Returns the saved order's Id and landed cost bill info as pairs of a long key and a list of
 * longs.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.PurchaseOrder.Save;

public class SavePurchaseOrderResult
{
    public long Id { get; set; }
    public IList<KeyValuePair<long, IList<long>>> LandedCostBillInfo { get; set; }
}
