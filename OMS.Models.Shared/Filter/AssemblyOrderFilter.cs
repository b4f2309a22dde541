using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.AssemblyOrder;

namespace OMS.Models.Shared.Filter;

public class AssemblyOrderFilter : BaseFilter
{
	public long? ItemId { get; set; }

	public string AssemblyOrderNumber { get; set; }

	public System.DateTime? AssemblyOrderDateFrom { get; set; }

	public System.DateTime? AssemblyOrderDateTo { get; set; }

	/// <summary>
	/// Single-bucket mode — the list surface the user is looking at.
	/// </summary>
	public AssemblyOrderBucket Bucket { get; set; }

	/// <summary>
	/// Multi-bucket mode — fetches orders of several buckets in a single round-trip.
	/// </summary>
	public IList<AssemblyOrderBucket> Buckets { get; set; }

	/// <summary>
	/// When true, returns assembly orders of all users instead of only the caller's own.
	/// </summary>
	public bool ViewAll { get; set; }

	/// <summary>
	/// Id of the caller, set on the server side. Not read from the JSON payload.
	/// </summary>
	[JsonIgnore]
	public long? UserId { get; set; }

	/// <summary>
	/// Counts only the search fields, so bucket and ViewAll settings alone still leave the filter
	/// empty.
	/// </summary>
	[JsonIgnore]
	public override bool IsEmpty
		=> ItemId == null && string.IsNullOrEmpty(AssemblyOrderNumber) && AssemblyOrderDateFrom == null && AssemblyOrderDateTo == null;
}
