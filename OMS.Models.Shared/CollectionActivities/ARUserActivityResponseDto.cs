/*
 * Carries one user's activity for a day-labelled UTC window: a summary of counts and totals, the
 * individual rows, and a Capped flag.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;
using System.Collections.Generic;

public class ARUserActivityResponseDto
{
    public long UserId { get; set; }

    public string UserName { get; set; }

    public string Day { get; set; }

    public DateTime FromUtc { get; set; }

    public DateTime ToUtc { get; set; }

    public ARUserActivitySummaryDto Summary { get; set; }

    /// <summary>
    /// Starts as an empty list, so a new response has no rows rather than null.
    /// </summary>
    public IList<ARUserActivityRowDto> Rows { get; set; } = new List<ARUserActivityRowDto>();

    public bool Capped { get; set; }
}
