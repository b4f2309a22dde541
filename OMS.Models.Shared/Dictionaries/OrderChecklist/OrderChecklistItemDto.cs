/*
 * One checklist line: its checklist id, required flag, value text, note and checked state.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.OrderChecklist;

public class OrderChecklistItemDto : BaseDto
{
    public long OrderChecklistId { get; set; }
    public bool Required { get; set; }
    public string Value { get; set; }
    public string Note { get; set; }
    public bool Checked { get; set; }
}
