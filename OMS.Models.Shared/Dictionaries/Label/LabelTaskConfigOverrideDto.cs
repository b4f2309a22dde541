/*
 * Per-label task values that use a concrete due date instead of a days-ahead count.
 */
namespace OMS.Models.Shared.Dictionaries.Label;

public class LabelTaskConfigOverrideDto
{
    public long LabelId { get; set; }
    public string TaskName { get; set; }
    public string Description { get; set; }
    public long? AssignedToId { get; set; }
    public DateTime? DueDate { get; set; }
}
