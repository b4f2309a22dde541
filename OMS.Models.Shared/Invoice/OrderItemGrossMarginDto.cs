/*
 * Carries an optional gross margin and an optional cost alongside the base DTO's data.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Invoice;

public class OrderItemGrossMarginDto : BaseDto
{
    public decimal? GrossMargin { get; set; }
    public decimal? Cost { get; set; }
}
