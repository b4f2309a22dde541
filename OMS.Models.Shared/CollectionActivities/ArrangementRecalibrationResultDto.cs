/*
 * Result of an arrangement recalibration: a success flag, owed and landed totals, splits by slot
 * and invoice, outside payments by invoice, and the resulting installments.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System.Collections.Generic;
using OMS.Models.Shared.PaymentArrangements;

public class ArrangementRecalibrationResultDto
{
    public bool Success { get; set; }

    public decimal LiveOwed { get; set; }

    public decimal LandedCash { get; set; }

    /// <summary>
    /// All three lists start empty through target-typed new(), so a failed result still carries
    /// empty lists unless they are assigned.
    /// </summary>
    public List<ArrangementSlotInvoiceSplitDto> Splits { get; set; } = new();

    public List<ArrangementInvoiceOutsidePaidDto> OutsidePaidByInvoice { get; set; } = new();

    public List<PaymentArrangementInstallmentDto> Installments { get; set; } = new();
}
