/*
 * Input for one expense line. Unlike ContainerLoadOrderExpenseDto, Amount is a non-nullable
 * decimal, so an omitted amount becomes 0.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ContainerLoadOrder.Params.Save;
public class SaveContainerLoadOrderExpenseContract : BaseDto
{
    public long? ChartOfAccountId { get; set; }
    
    public decimal Amount { get; set; }

    public string Memo { get; set; }

    public long? BillId { get; set; }
}
