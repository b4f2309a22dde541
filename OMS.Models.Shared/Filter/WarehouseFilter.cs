using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter;

/// <summary>
/// Filters warehouses by name with optional id list, allocation type and active state; a null
/// allocation type adds no allocation condition.
/// </summary>
public class WarehouseFilter : NameFilter
{
	/// <summary>
	/// Gets or sets the IDs of the warehouses to filter by.
	/// </summary>
	public IList<long> Ids { get; set; }

	/// <summary>
	/// Warehouse type
	/// </summary>
	public WarehouseAllocationType? WarehouseAllocationType { get; set; }

	/// <summary>
	/// Warehouse state
	/// </summary>
	public ActiveState ActiveState { get; set; }
}
