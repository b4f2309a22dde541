/*
 * Flat, type-neutral view of one payment part: its name, amounts and open balance, optional card
 * type, gift card and split flags, optional id, date, PDF label and fee.
 */
using OMS.Models.Shared.Enums.Payment;
using System;

namespace OMS.Models.Shared.Payment;

public class CommonPaymentPartDto
{
    public string Name { get; set; }

    public decimal Amount { get; set; }

    public decimal? OriginalAmount { get; set; }

    public decimal? OpenBalance { get; set; }

    public CreditCardTypes? CardType { get; set; }

    public bool IsGiftCard { get; set; }

    public bool IsSplit { get; set; }

    public long? Id { get; set; }

    public string GiftCardNumber { get; set; }

    public DateTime? Date { get; set; }

    public string PdfDisplayName { get; set; }

    public decimal? FeeAmount { get; set; }
}
