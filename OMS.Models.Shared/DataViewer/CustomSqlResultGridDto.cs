/*
 * Carries the result of a custom SQL run as a grid. It holds column headers, a row count, rows
 * with tracking data and untyped cells, and the status, time, warning and truncation flag of the
 * last run. Both collections start as empty lists, so a new grid can be filled without null
 * checks.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.DataViewer
{
    public class CustomSqlResultGridDto
    {
        public int RowsCount { get; set; }
        public IList<string> Columns { get; set; } = new List<string>();
        public IList<CustomSqlResultRowDto> Rows { get; set; } = new List<CustomSqlResultRowDto>();
        public string LastRunStatus { get; set; }
        public DateTime? LastRunAt { get; set; }
        public string LastRunWarning { get; set; }
        public bool LastRunTruncated { get; set; }
    }

    public class CustomSqlResultRowDto
    {
        public string ResultState { get; set; }

        public string ResultKey { get; set; }

        public string ResultHash { get; set; }

        /// <summary>
        /// FirstSeenAt and LastSeenAt are non-nullable and default to DateTime.MinValue if never
        /// set. ClearedAt is nullable and stays null while no clear time is given.
        /// </summary>
        public DateTime FirstSeenAt { get; set; }

        public DateTime LastSeenAt { get; set; }

        public DateTime? ClearedAt { get; set; }

        public string SourceType { get; set; }

        public long? SourceId { get; set; }

        public string Number { get; set; }
        /// <summary>
        /// Cells are plain objects. Nothing in this type ties their count or order to Columns, so
        /// any pairing by position rests on the code that fills the grid.
        /// </summary>
        public IList<object> Cells { get; set; } = new List<object>();
    }
}
