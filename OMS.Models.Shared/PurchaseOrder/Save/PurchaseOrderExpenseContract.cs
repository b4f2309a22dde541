/*
 * Describes one expense line on a purchase order: a chart of account id, an amount, a memo, and
 * flags for landed cost and PDF display.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrder.Save;

public class PurchaseOrderExpenseContract : BaseDto
{
    public long? PurchaseOrderId { get; set; }
    public long? ChartOfAccountId { get; set; }
    public decimal Amount { get; set; }
    public string Memo { get; set; }
    public bool CreateLandedCost { get; set; }
    public bool ShowOnPdf { get; set; }
}
