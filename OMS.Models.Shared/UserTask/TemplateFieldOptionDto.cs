/*
 * One selectable option of a template field: a stored value and its label.
 */
namespace OMS.Models.Shared.UserTask;

public class TemplateFieldOptionDto
{
    public string Value { get; set; }

    public string Label { get; set; }
}
