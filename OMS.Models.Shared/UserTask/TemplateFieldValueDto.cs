/*
 * One filled template field: a field reference string, its value as text and an optional owner id.
 */
namespace OMS.Models.Shared.UserTask;

public class TemplateFieldValueDto
{
    public string FieldRef { get; set; }

    public string Value { get; set; }

    public long? OwnerId { get; set; }
}
