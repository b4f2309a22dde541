/*
 * Pairs a reminder id with a required, non-nullable due date.
 */
using System;

namespace OMS.Models.Shared.Workspace.Reminder
{
    public class SnoozeReminderDto
    {
        public long Id { get; set; }
        public DateTime DueDate { get; set; }
    }
}
