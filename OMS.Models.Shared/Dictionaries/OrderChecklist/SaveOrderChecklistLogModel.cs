/*
 * Order id and type with the checklist state to log, plus an IsEmpty flag.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.OrderChecklist;

public class SaveOrderChecklistLogModel
{
    public long OrderId { get; set; }
    public BusinessObjectType Type { get; set; }
    public OrderChecklistDto Checklist { get; set; }
    public bool IsEmpty { get; set; }
}
