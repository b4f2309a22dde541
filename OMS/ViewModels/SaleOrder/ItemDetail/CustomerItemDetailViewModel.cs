/*
 * Wraps one item-detail sales report row for display, exposing its fields as read-only properties
 * and deriving the row total and a NameDto reference to the order.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.SaleOrder.ItemDetail;

public class CustomerItemDetailViewModel : NotificationObject<CustomerSalesRepItemDetailListItemDto>
{
	public BusinessObjectType OrderType => base.Model.TransactionType;

	public System.DateTime? OrderDate => base.Model.Date;

	public string Number => base.Model.Number;

	/// <summary>
	/// A new NameDto is built on each read from the row's id, number and transaction type, which is
	/// the argument type OpenTransactionCommand accepts.
	/// </summary>
	public NameDto Order => new NameDto(base.Model.Id, base.Model.Number, base.Model.TransactionType);

	public string ItemName => base.Model.ItemName;

	public string ItemDescription => base.Model.ItemDescription;

	public decimal? SoldQty => base.Model.Qty;

	public decimal? Price => base.Model.ItemRate;

	public decimal? Discount => base.Model.DiscountAmount;

	public decimal? TotalAmount
	{
		get
		{
			decimal? totalSales = base.Model.TotalSales;
			decimal discountAmount = base.Model.DiscountAmount;
			if (!totalSales.HasValue)
			{
				return null;
			}
			// Adds the discount back to total sales; for example, sales of 90 with a discount of
			// 10 give 100, and missing sales give null.
			return totalSales.GetValueOrDefault() + discountAmount;
		}
	}

	/// <summary>
	/// Null when the row has no unit of measure.
	/// </summary>
	public string Uom => base.Model.UnitOfMeasure?.Abbreviation;

	public string CustomerName => base.Model.CustomerName;

	public CustomerItemDetailViewModel(CustomerSalesRepItemDetailListItemDto model)
	{
		base.Model = model;
	}
}
