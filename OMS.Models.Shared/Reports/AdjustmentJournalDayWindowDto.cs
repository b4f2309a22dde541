/*
 * Plain holder of a Day value and a From/To pair of times.
 */
namespace OMS.Models.Shared.Reports;

public class AdjustmentJournalDayWindowDto
{
    public DateTime Day { get; set; }
    public DateTime From { get; set; }
    public DateTime To { get; set; }
}
