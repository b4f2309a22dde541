/*
 * Sets overdue suppression on one task: a mode and an optional end date.
 */
using OMS.Models.Shared.Enums.UserTask;
using System;

namespace OMS.Models.Shared.UserTask;

public class SetOverdueSuppressionModel
{
    public long TaskId { get; set; }

    public OverdueSuppressionMode Mode { get; set; }

    public DateTime? Until { get; set; }
}
