/*
 * Carries one sale order's profit and loss view: the order's id, number, customer, status and
 * bucket, an overall summary, and one row per item. It also exposes custom order data through the
 * IParentOrderItemCustomData interface it implements.
 */
using System.Collections.Generic;

using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Orders;

using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Managers.SaleOrder.Models;

namespace OMS.Models.Shared.SaleOrder.ProfitAndLoss;

public class SaleOrderProfitAndLossDto : IParentOrderItemCustomData
{
	public long SaleOrderId { get; set; }

	public string Number { get; set; }

	public CustomerShortDto Customer { get; set; }

	public SaleOrderStatus Status { get; set; }

	public SaleOrderBucket Bucket { get; set; }

	public SaleOrderProfitAndLossSummary Summary { get; set; }

	public IList<SaleOrderProfitAndLossItemDto> ProfitAndLossItems { get; set; }

	public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }
}
