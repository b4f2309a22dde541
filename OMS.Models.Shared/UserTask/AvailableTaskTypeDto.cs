/*
 * A named task type with its total and overdue task counts.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.UserTask;

public class AvailableTaskTypeDto : NameDto
{
    public int TaskCount { get; set; }
    public int OverdueCount { get; set; }
}
