/*
 * Preview outcome for a SQL statement: pass flag and reason, whether execution was available,
 * result columns and rows, row count, a row-truncation flag and duration in milliseconds.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Automation
{
    public class SqlPreviewResultDto
    {
        public bool Passed { get; set; }

        public string Reason { get; set; }

        /// <summary>
        /// False when execution was not attempted.
        /// </summary>
        public bool ExecutionAvailable { get; set; }

        public IList<string> Columns { get; set; } = new List<string>();

        public IList<IList<object>> Rows { get; set; } = new List<IList<object>>();

        public int RowCount { get; set; }

        public bool TruncatedRows { get; set; }

        public int DurationMs { get; set; }
    }
}
