using OMS.Models.Shared.Performer;
using System;
using System.Collections.Generic;

namespace OMS.Models.Schedule.Production.Scheduling;

/// <summary>
/// One day of the production line, grouped by performer.
/// </summary>
public class ProductionLineDateGroupDto
{
    public DateTime Date { get; set; }
    public IList<ProductionLinePerformerGroupDto> PreformerGroups { get; set; }

    /// <summary>
    /// The extra packing the day adds to its lines.
    /// </summary>
    public int AdditionalPacking { get; set; }

    /// <summary>
    /// The day's plans of every performer.
    /// </summary>
    public IList<ProductionLinePlanModel> Items => (PreformerGroups ?? new List<ProductionLinePerformerGroupDto>())
        .Where(x => x.Schedulings != null)
        .SelectMany(x => x.Schedulings)
        .ToList();
}

public class ProductionLinePerformerGroupDto
{
    public PerformerDto Performer { get; set; }
    /// <summary>
    /// Plans for that performer on that day.
    /// </summary>
    public IList<ProductionLinePlanModel> Schedulings { get; set; }
}
