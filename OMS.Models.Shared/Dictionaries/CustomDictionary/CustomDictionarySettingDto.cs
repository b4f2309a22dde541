/*
 * Per-entity-type setting for a custom dictionary: whether it shows on PDF output and whether it
 * is required. Every member is virtual.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.CustomDictionary
{
    public class CustomDictionarySettingDto : BaseDto
    {
        public virtual long CustomDictionaryParentId { get; set; }
        public virtual BusinessObjectType EntityType { get; set; }
        public virtual bool DisplayOnPdf { get; set; }
        public virtual bool IsRequired { get; set; }
    }
}
