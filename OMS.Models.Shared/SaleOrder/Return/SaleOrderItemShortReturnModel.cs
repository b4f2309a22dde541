/*
 * Carries only the return and void quantities for one order line, and both may be null.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.SaleOrder.Return;


public class SaleOrderItemShortReturnModel : BaseDto
{
    public decimal? ReturnQty { get; set; }
    public decimal? VoidQty { get; set; }
}
