/*
 * Plain data for one row of a customer merge list, including a main flag.
 */
namespace OMS.ViewModels.Customer.Models;

public class MergeCustomersRowModel
{
	public long Id { get; set; }

	public int Index { get; set; }

	public string Name { get; set; }

	public bool IsMain { get; set; }
}
