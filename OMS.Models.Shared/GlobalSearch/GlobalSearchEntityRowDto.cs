/*
 * Flat row for one search hit of any entity type. It holds the entity type and id, the match rank
 * and the modified date, plus a wide set of nullable columns for document numbers, parties, item
 * data, dates and money. Unlike GlobalSearchResultRowDto, it has no metadata object.
 */
using System;

namespace OMS.Models.Shared.GlobalSearch;

public class GlobalSearchEntityRowDto
{
	public GlobalSearchEntityType EntityType { get; set; }

	public long EntityId { get; set; }

	public int MatchRank { get; set; }

	public DateTime? ModifiedDate { get; set; }

	/// <summary>
	/// Held on every row, unlike the result DTOs, which carry TotalCount once for the whole set.
	/// </summary>
	public int TotalCount { get; set; }

	public string DocNumber { get; set; }

	public string Customer { get; set; }

	public string Vendor { get; set; }

	public string Name { get; set; }

	public string DisplayName { get; set; }

	public string Sku { get; set; }

	public string Uom { get; set; }

	public decimal? QtyAvailable { get; set; }

	public decimal? Price { get; set; }

	public string Phone { get; set; }

	public string Email { get; set; }

	/// <summary>
	/// Kept as a plain int, so this row is not tied to any single status enum type.
	/// </summary>
	public int? Status { get; set; }

	public DateTime? Date { get; set; }

	public DateTime? OrderDate { get; set; }

	public DateTime? DueDate { get; set; }

	public DateTime? RequestedShipDate { get; set; }

	public DateTime? ActualShipDate { get; set; }

	public DateTime? ExpectedArrivalDate { get; set; }

	public decimal? Total { get; set; }

	public decimal? Balance { get; set; }

	public decimal? Amount { get; set; }

	public string LinkedDocNumber { get; set; }

	public string Assignee { get; set; }
}
