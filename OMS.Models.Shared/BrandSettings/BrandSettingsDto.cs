/*
 * Holds one brand's ordering settings: minimum order amount and quantity, limit and note text, and
 * a cut-off schedule. The schedule is given by the current and next cut-off dates plus an interval
 * type and count, all nullable.
 */
using OMS.Shared.Common.Enums.BrandSettings;

namespace OMS.Models.Shared.BrandSettings;

public class BrandSettingsDto
{
    public long? Id { get; set; }

    public long BrandId { get; set; }

    public string BrandName { get; set; } = null!;

    public decimal? MinimumOrderAmount { get; set; }

    public decimal? MinimumOrderQty { get; set; }

    public string OrderLimits { get; set; } = null!;

    public string OrderNotes { get; set; } = null!;

    public DateTime? CutOfDate { get; set; }

    public DateTime? NextCutOfDate { get; set; }

    public BrandSettingsCutOfIntervalType? CutOfIntervalType { get; set; }

    public int? CutOfInterval { get; set; }
}
