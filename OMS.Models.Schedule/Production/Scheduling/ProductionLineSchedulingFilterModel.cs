using System;

namespace OMS.Models.Schedule.Production.Scheduling;

/// <summary>
/// The days of the production line schedule asked for: from and to (inclusive), after skipping the
/// first days already shown.
/// </summary>
public class ProductionLineSchedulingFilterModel
{
    public DateTime From { get; set; }

    public DateTime To { get; set; }

    public int Skip { get; set; }

    /// <summary>
    /// The work order whose lines are asked for, when the days are asked for one.
    /// </summary>
    public long? WorkOrderId { get; set; }
}
