/*
 * Request for an item shipping report on one shipping order, with an optional sale order id, an Id
 * and a print-by-deposit flag.
 */
namespace OMS.Models.Shared.Reports.ItemShipping;

public class ItemShippingReportRequestByIdModel
{
    public long ItemShippingOrderId { get; set; }
        
    public long? SaleOrderId { get; set; }
        
    public long Id { get; set; }
    
    public bool PrintByDeposit { get; set; }
}
