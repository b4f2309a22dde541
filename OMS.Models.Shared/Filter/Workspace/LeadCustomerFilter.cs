using OMS.Models.Shared.Base.Filter;
using System.Linq;

namespace OMS.Models.Shared.Filter.Workspace;

/// <summary>
/// Customer lookup for leads, matched on customer text fields and on contact, email and phone taken
/// from the lead.
/// </summary>
public class LeadCustomerFilter : BaseFilter
{
	public string CustomerName { get; set; }

	public string Address { get; set; }

	/// <summary>
	/// Contact name (from lead)
	/// </summary>
	public string ContactName { get; set; }

	/// <summary>
	/// Email (from lead)
	/// </summary>
	public string Email { get; set; }

	/// <summary>
	/// Phone (from lead)
	/// </summary>
	public string Phone { get; set; }
	/// <summary>
	/// True only when every text criterion is null or empty; paging and sorting values from the
	/// base filter are not considered.
	/// </summary>
	public override bool IsEmpty => 
		new string[] { CustomerName, Address, ContactName, Email, Phone}.All(string.IsNullOrEmpty);
}
