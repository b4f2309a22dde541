/*
 * Same shape as the single-order request, but it takes a list of ItemShippingOrderIds. The list
 * has no initialiser and stays null until set.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.ItemShipping;

public class ItemShippingReportRequestByIdsModel
{
    public IList<long> ItemShippingOrderIds { get; set; }
        
    public long? SaleOrderId { get; set; }
        
    public long Id { get; set; }
    
    public bool PrintByDeposit { get; set; }
}
