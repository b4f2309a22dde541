/*
 * Holds sale order profit and loss totals; the plain Total properties give the actual figures once
 * the order is processed and the estimated figures before that, as decided by Status.
 */
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;

namespace OMS.Shared.Common.Managers.SaleOrder.Models;

public class SaleOrderProfitAndLossSummary
{
	public long? SaleOrderId { get; set; }

	public SaleOrderStatus Status { get; set; }

	/// <summary>
	/// Processed means any status for which IsNotProcessed returns false.
	/// </summary>
	public bool IsProcessedSo => !Status.IsNotProcessed();

	public decimal TotalSalePrice { get; set; }

	public decimal ActualTotalCost { get; set; }

	public decimal ActualTotalNetValue { get; set; }

	public decimal ActualTotalNetPercent { get; set; }

	public decimal EstimatedTotalCost { get; set; }

	public decimal EstimatedTotalNetValue { get; set; }

	public decimal EstimatedTotalNetPercent { get; set; }

	public bool HasInventoryAdjustments { get; set; }

	/// <summary>
	/// Example: with actual 60 and estimated 55, a processed order reports 60 and an unprocessed
	/// one reports 55.
	/// </summary>
	public decimal TotalCost => IsProcessedSo ? ActualTotalCost : EstimatedTotalCost;

	public decimal TotalNetValue => IsProcessedSo ? ActualTotalNetValue : EstimatedTotalNetValue;

	public decimal TotalNetPercent => IsProcessedSo ? ActualTotalNetPercent : EstimatedTotalNetPercent;
}
