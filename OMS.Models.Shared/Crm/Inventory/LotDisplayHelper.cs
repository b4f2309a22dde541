using OMS.Models.Shared.Base;
using OMS.Shared.Common;
using System.Globalization;

namespace OMS.Models.Shared.Crm.Inventory;

/// <summary>
/// Builds the single-cell lot and expiration values for the offer sheet from
/// a list of <see cref="LotLineDto"/> entries. One element renders as
/// "Label — Qty: x"; multiple elements render one per line, top to bottom.
/// </summary>
public static class LotDisplayHelper
{
	/// <summary>
	/// Up to five decimals, no trailing zeros, with thousands separators: 1234.5 gives "1,234.5".
	/// </summary>
	private const string QtyFormat = "#,0.#####";

	/// <summary>
	/// One line per lot, in the given order.
	/// </summary>
	public static string BuildLotColumn(IEnumerable<LotLineDto> lots, string separator = "\n")
		=> BuildColumn(lots, l => WithQty(l.Name, l.Qty), separator);

	public static string BuildExpirationColumn(IEnumerable<LotLineDto> lots, string separator = "\n")
		=> BuildColumn(
			lots,
			l => WithQty(l.Date?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture), l.Qty),
			separator);

	/// <summary>
	/// Null input and an all-blank column both return null, so cells stay empty.
	/// </summary>
	private static string BuildColumn(IEnumerable<LotLineDto> lots, Func<LotLineDto, string> selector, string separator)
	{
		if (lots == null)
			return null;

		// Null entries are skipped; blank labels become empty strings, so lines stay aligned with
		// the expiration column.
		var lines = lots
			.Where(l => l != null)
			.Select(l => selector(l) ?? string.Empty)
			.ToList();

		return lines.All(string.IsNullOrEmpty) ? null : string.Join(separator, lines);
	}

	/// <summary>
	/// Blank label yields null even when a quantity is set.
	/// </summary>
	private static string WithQty(string label, decimal? qty)
	{
		if (string.IsNullOrWhiteSpace(label))
			return null;

		return qty.HasValue
			? $"{label} — Qty: {qty.Value.ToString(QtyFormat, CultureInfo.InvariantCulture)}"
			: label;
	}
}
