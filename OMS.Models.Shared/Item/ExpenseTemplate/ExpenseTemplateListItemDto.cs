/*
 * A template as shown in a list, with its lines flattened into one string.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.ExpenseTemplate;

public class ExpenseTemplateListItemDto : NameDescriptionDto
{
    public string ExpenseTemplateItems { get; set; }

    public bool IsDefault { get; set; }
}
