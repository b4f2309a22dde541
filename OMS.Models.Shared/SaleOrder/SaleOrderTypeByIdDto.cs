/*
 * Pairs a sale order id with its order type, both non-nullable.
 */
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderTypeByIdDto
{
    public long Id { get; set; }

    public SaleOrderType SaleOrderType { get; set; }
}
