/*
 * Per-entity-type setting for a custom field, with required and shown-on-PDF flags. As in
 * CustomDictionarySettingDto, every member is virtual.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.CustomField
{
    public class CustomFieldSettingDto: BaseDto
    {
        public virtual long CustomFieldId { get; set; }
        public virtual BusinessObjectType EntityType { get; set; }
        public virtual bool IsRequired { get; set; }
        public virtual bool DisplayOnPdf { get; set; }
    }
}
