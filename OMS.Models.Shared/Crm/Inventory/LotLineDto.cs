/*
 * A lot entry with an optional quantity that renders a name line and an expiration line for
 * display; neither line is serialized.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common;
using System.Globalization;

namespace OMS.Models.Shared.Crm.Inventory;

public class LotLineDto : NameDateDto
{
	public decimal? Qty { get; set; }

	[JsonIgnore]
	public string LotLine => BuildLine(Name);

	[JsonIgnore]
	public string ExpirationLine => BuildLine(Date?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture));

	/// <summary>
	/// A blank label returns null, so a lot without a name or date gives no line. Otherwise the
	/// quantity is appended with the long quantity mask, and the label is left alone when there is
	/// no quantity.
	/// </summary>
	private string BuildLine(string label)
	{
		if (string.IsNullOrWhiteSpace(label))
			return null;

		return Qty.HasValue
			? $"{label} — Qty: {Qty.Value.ToString(RoundConstants.LongQtyStringMask, CultureInfo.InvariantCulture)}"
			: label;
	}
}
