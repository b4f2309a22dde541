/*
 * Describes an expense template: its item id, a default flag, and its template lines.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.ExpenseTemplate;

public class ExpenseTemplateDto : NameDescriptionDto
{
    public long? ItemId { get; set; }

    public bool IsDefault { get; set; }

    public IList<ExpenseTemplateItemDto> ExpenseTemplateItems { get; set; }
}
