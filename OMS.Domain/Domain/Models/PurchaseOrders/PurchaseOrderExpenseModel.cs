/*
 * An expense line of a purchase order: account, amount, memo and linked bills, plus flags for
 * creating landed cost and for showing the line on the PDF.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;

namespace OMS.Domain.Models.PurchaseOrders;

public class PurchaseOrderExpenseModel : BaseDto
{
    public  long? PurchaseOrderId { get; set; }
    public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }
    public decimal? Amount { get; set; }
    public string Memo { get; set; }
    public bool CreateLandedCost { get; set; }
    public IList<NameDto> Bills { get; set; }
    public bool ShowOnPdf { get; set; }
}
