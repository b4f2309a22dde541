/*
 * Name search for vendor expenses, optionally tied to one chart of account id.
 */
namespace OMS.Models.Shared.Filter
{
	using OMS.Models.Shared.Base.Filter;

	public class VendorExpenseFilter : NameFilter
	{
		public long? ChartOfAccountId { get; set; }
	}
}
