using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.Invoice;

/// <summary>
/// Consignment line that compares quantity shipped to a customer with quantity sold.
/// </summary>
public class ConsignmentModel : IdModel
{
	public decimal ShippedQty { get; set; }
	public decimal SoldQty { get; set; }
	public DateTime? SalesOrderDate { get; set; }
	public string SaleOrderNumber { get; set; }
	public long? SaleOrderId { get; set; }
	public string ItemName { get; set; }
	public string CustomerName { get; set; }
	public long? CustomerId { get; set; }
	public string CustomerDisplayName { get; set; }
	/// <summary>
	/// SellingQty is nullable while ShippedQty, SoldQty and NeedQty are not, so unset reads as null
	/// here but as 0 on the others.
	/// </summary>
	public decimal? SellingQty { get; set; }
	public decimal NeedQty { get; set; }
	public string Description { get; set; }
	public string UnitOfMeasureName { get; set; }

	/// <summary>
	/// True when the consigned goods passed between companies of the group.
	/// </summary>
	public bool HasIntercompanyTransaction { get; set; }

	/// <summary>
	/// True when the consignment is linked to a customer purchase order.
	/// </summary>
	public bool LinkedToCustomerPO { get; set; }

	/// <summary>
	/// The customer purchase order the consignment is linked to, with its preferred vendor.
	/// </summary>
	public ConsignmentCustomerPoModel CustomerPO { get; set; }

	/// <summary>
	/// Returns ItemName, which may be null, so list displays show the item name.
	/// </summary>
	public override string ToString()
	{
		return ItemName;
	}
}
