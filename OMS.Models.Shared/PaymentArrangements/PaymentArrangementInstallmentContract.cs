/*
 * One planned installment: its sequence number, due date, amount and optional handling method.
 */
using OMS.Shared.Common.Enums.PaymentArrangements;

namespace OMS.Models.Shared.PaymentArrangements;

public class PaymentArrangementInstallmentContract
{
    public int SequenceNo { get; set; }
    public DateTime DueDate { get; set; }
    public decimal Amount { get; set; }
    public PaymentHandlingMethod? HandlingMethod { get; set; }
}
