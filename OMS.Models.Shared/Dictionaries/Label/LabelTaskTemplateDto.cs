/*
 * Links a label to a user task form template for one business object type.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.Label;

public class LabelTaskTemplateDto
{
    public Guid? Id { get; set; }
    public long LabelId { get; set; }
    public BusinessObjectType BusinessObjectType { get; set; }
    public Guid UserTaskFormTemplateId { get; set; }
}
