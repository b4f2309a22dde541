/*
 * Payment term that takes its name from NameDto and supplies IPaymentTermModel with days, a
 * driven-date flag, GrasePeriodInDays, discount days and discount.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Helpers.Interfaces;

namespace OMS.Models.Shared.PaymentTerm;

public class PaymentTermDto : NameDto, IPaymentTermModel
{
    public int? Days { get; set; }
    public bool IsDrivenDate { get; set; }
    public int? GrasePeriodInDays { get; set; }
    public int? DiscountDays { get; set; }
    public decimal? Discount { get; set; }
}
