/*
 * Named entry carrying the order it refers to as a NameDto.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.OrderChecklist;

public class OrderChecklistInputParamDto : NameDto
{
    public NameDto Order { get; set; }
}
