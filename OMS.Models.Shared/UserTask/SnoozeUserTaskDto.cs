/*
 * Snooze request for several task ids with one optional date for all.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask;

public class SnoozeUserTaskDto
{
    public IList<long> Ids { get; set; }

    public DateTime? Date { get; set; }
}
