/*
 * Basic identity of a synced entity: number, dates, amount and journal type, with the adjustment
 * date as a string.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Reports;

namespace OMS.Models.Shared.QuickBooks;

public class SyncEntityInfoDto : BaseDto
{
    public string Number { get; set; }
    public DateTime? Date { get; set; }
    public decimal? Amount { get; set; }
    public DateTime CreateDate { get; set; }
    public DateTime? UpdateDate { get; set; }
    public JournalType? JournalEntryType { get; set; }
    public string AdjustmentDate { get; set; }
}
