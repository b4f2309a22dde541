/*
 * Filter holding an optional decimal range, set by its from and to values.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class ColorSelectorFilter : BaseFilter
{
	public decimal? FromValue { get; set; }

	public decimal? ToValue { get; set; }
}
