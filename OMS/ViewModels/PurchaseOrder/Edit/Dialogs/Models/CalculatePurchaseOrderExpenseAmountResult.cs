/*
 * Carries the percent and amount chosen in the expense-amount dialog.
 */
namespace OMS.ViewModels.PurchaseOrder.Edit.Dialogs.Models
{
    public class CalculatePurchaseOrderExpenseAmountResult
    {
        public decimal Percent { get; set; }

        public decimal Amount { get; set; }
    }
}
