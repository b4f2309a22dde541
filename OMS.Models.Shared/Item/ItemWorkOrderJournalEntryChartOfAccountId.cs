/*
 * Pairs a record id with a nullable chart of accounts id.
 */
namespace OMS.Models.Shared.Item
{
	public class ItemWorkOrderJournalEntryChartOfAccountId
	{
		public long Id { get; set; }
		public long? ChartOfAccountId { get; set; }
    }
}
