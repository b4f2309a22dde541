/*
 * Pairs a business object type with a display name and a checked flag.
 */
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Dictionary.OrderChecklist.Models;

public class OrderChecklistOrderTypeModel
{
    public BusinessObjectType Type { get; set; }
    public string Name { get; set; }
    public bool IsChecked { get; set; }
}
