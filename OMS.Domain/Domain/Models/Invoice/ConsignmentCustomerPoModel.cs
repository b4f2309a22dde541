using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.Invoice;

/// <summary>
/// A customer purchase order a consignment is linked to, named by its number.
/// </summary>
public class ConsignmentCustomerPoModel : NameDto
{
	/// <summary>
	/// The vendor the purchase order prefers; invoices of one selection should share it.
	/// </summary>
	public NameDto PreferredVendor { get; set; }
}
