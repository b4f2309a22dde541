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
}

public class ProductionLinePerformerGroupDto
{
    public PerformerDto Performer { get; set; }
    /// <summary>
    /// Plans for that performer on that day.
    /// </summary>
    public IList<ProductionLinePlanModel> Schedulings { get; set; }
}
