/*
 * A short view of an open sale order: number, status, order date, amount, and the paid amount,
 * which may be null.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder;

public class OpenSaleOrderDto : BaseDto
{
    public string SONumber { get; set; }
    public SaleOrderStatus Status { get; set; }
    public DateTime SalesOrderDate { get; set; }
    public decimal Amount { get; set; }
    public decimal? PaidAmount { get; set; }
}
