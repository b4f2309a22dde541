/*
 * Delete request: the bill id from IdModel, an optional reason and a freight-link flag.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Bill;

public class DeleteBillModel : IdModel
{
    public string? Reason { get; set; }
    
    public bool DeleteLinkedFreightSaleOrderItems { get; set; }
}
