/*
 * Holds named rows of sold quantities split by age bucket, plus totals. IsTotal marks the summary
 * row.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.Item;

public class ItemSoldQtyInfoDto : NameDto
{
    public decimal SoldLess30Days { get; set; }

    public decimal SoldMore30Less60Days { get; set; }

    public decimal SoldMore60Less90Days { get; set; }

    public decimal SoldMore90Days { get; set; }

    public decimal SoldQty { get; set; }

    public decimal SoldTotals { get; set; }

    public bool IsTotal { get; set; }
}
