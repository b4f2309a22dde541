using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Dictionaries.DocumentTag
{
    /// <summary>
    /// Group of tags for one document type.
    /// </summary>
    public class DocumentTagGroupDto : BaseUidDto
    {
        public string Name { get; set; }

        public BusinessObjectType BusinessObjectType { get; set; }

        public DocumentTagGroupMode Mode { get; set; }

        public int Index { get; set; }

        public bool IsSeeded { get; set; }

        /// <summary>
        /// The colour a new tag of the group starts with.
        /// </summary>
        public string Color { get; set; }
    }
}
