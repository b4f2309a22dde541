/*
 * Outcomes of an overpayment dialog. The values are fixed by hand, and no member has 8, 11 or 12.
 */
namespace OMS.Domain.Enums.SaleOrder;

public enum OverpaymentDialogResult
{
    Cancel = 0,
    GiveChange = 1,
    ApplyToCustomer = 2,
    CheckRefund = 3,
    ApplyToInvoices = 4,
    OpenPosPaymentDialog = 5,

    Account = 6,
    Cash = 7,
    CashRefund = 9,
    Nothing = 10,
    Return = 13,
}
