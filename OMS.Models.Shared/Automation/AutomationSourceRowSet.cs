/*
 * A tabular result: column names plus rows stored as object arrays, both starting empty.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Automation
{
    public class AutomationSourceRowSet
    {
        public IList<string> Columns { get; set; } = new List<string>();

        public IList<object[]> Rows { get; set; } = new List<object[]>();
    }
}
