/*
 * A task form template keyed by Guid, with its business object type, active flag, notes, usage
 * counts and field rows.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.UserTaskFormTemplate
{
    public class UserTaskFormTemplateDto : BaseUidDto
    {
        public string Name { get; set; }

        public BusinessObjectType BusinessObjectType { get; set; }

        public bool IsActive { get; set; }

        public string AdminNotes { get; set; }

        public int CustomFieldCount { get; set; }

        public int UsedByTagCount { get; set; }

        /// <summary>
        /// Defaults to an empty list, so a new instance can be enumerated without a null check.
        /// </summary>
        public IList<UserTaskFormTemplateFieldDto> Fields { get; set; } = new List<UserTaskFormTemplateFieldDto>();
    }
}
