/*
 * Takes a sale order id from IdModel and a flag for whether to delete that order.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.CustomerCredit.Save;

public class CreateFromSaleOrderModel : IdModel
{
    public bool DeleteSaleOrder { get; set; }
}
