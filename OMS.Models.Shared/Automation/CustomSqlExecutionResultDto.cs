/*
 * Result of running one custom-SQL rule: status text, a skipped flag, row, triggered, changed and
 * cleared counts, truncation, duration in milliseconds, a message and an optional dispatch
 * summary.
 */
using System;

namespace OMS.Models.Shared.Automation
{
    public class CustomSqlExecutionResultDto
    {
        public Guid RuleId { get; set; }

        public string Status { get; set; }

        public bool Skipped { get; set; }

        public int RowCount { get; set; }

        public int TriggeredCount { get; set; }

        public int ChangedCount { get; set; }

        public int ClearedCount { get; set; }

        public bool Truncated { get; set; }

        public int DurationMs { get; set; }

        public string Message { get; set; }

        public ActionDispatchSummary ActionSummary { get; set; }
    }
}
