/*
 * One voucher history row, extending NumberDto with a date, optional amount and open balance, and
 * a warehouse.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.Voucher;

public class VoucherHistoryListItemDto : NumberDto
{
    public DateTime Date { get; set; }
    public decimal? Amount { get; set; }
    public decimal? OpenBalance { get; set; }
    public string WarehouseName { get; set; }
}
