/*
 * One matched entity: its type, id and result key, plus the matched row's values keyed by string,
 * which is an empty dictionary by default.
 */
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.Automation
{
    public class AutomationMatchedEntityDto
    {
        public BusinessObjectType EntityType { get; set; }

        public long EntityId { get; set; }

        public string ResultKey { get; set; }

        public IReadOnlyDictionary<string, string> RowValues { get; set; } = new Dictionary<string, string>();
    }
}
