using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;


/// <summary>
///  Args to filter procurable warehouses by name
/// </summary>
public class WarehouseNameFilter : NameFilter
{
	/// <summary>
	/// Item whose procurable warehouses are searched; a plain long, so an unset value is zero
	/// rather than null.
	/// </summary>
	public long ItemId { get; set; }
	public long? UnitOfMeasureId { get; set; }
}
