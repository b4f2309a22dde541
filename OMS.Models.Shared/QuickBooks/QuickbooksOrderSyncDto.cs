/*
 * One order's sync history row with number, dates and amount, where sync type and status are plain
 * strings.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.QuickBooks;

public class QuickbooksOrderSyncDto : BaseDto
{
    public DateTime? SyncDate { get; set; }
    public string Number { get; set; }
    public DateTime? Date { get; set; }
    public string SyncType { get; set; }
    public string SyncStatus { get; set; }
    public decimal? Amount { get; set; }
}
