/*
 * Holds one row of a bulk invoice payment upload keyed by customer PO and invoice number. It
 * carries the payment and write-off read in, the amounts applied to an invoice, and discrepancy
 * and error flags with a reason.
 */
namespace OMS.Models.Shared.Payment;

public class AmazonPaymentInfoModel
{
    public string CustomerPO { get; set; }

    public string InvoiceNumber { get; set; }

    public decimal? Payment { get; set; }

    public decimal? WriteOff { get; set; }

    public string ChartOfAccount { get; set; }

    public string AppliedToInvoiceNumber { get; set; }

    public decimal? OriginalAmount { get; set; }

    public decimal? OpenBalance { get; set; }

    public decimal? AmountApplied { get; set; }

    public decimal? WriteOffApplied { get; set; }

    public bool Discrepancy { get; set; }

    public bool Error { get; set; }

    public string ErrorReason { get; set; }
}
