/*
 * Named location with a primary flag and a quantity. The owning adjustment id is left out of JSON.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.InventoryAdjustment;

public class InventoryAdjustmentLocationDto : NameDto
{
	public bool IsPrimary { get; set; }

	public decimal Qty { get; set; }

	[JsonIgnore]
	public long InventoryAdjustmentId { get; set; }
}
