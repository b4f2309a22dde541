/*
 * Daily transaction row used for editing, adding who last changed it and when; the JsonIgnore id
 * is not serialized, only the LastModifyBy name.
 */
using Newtonsoft.Json;

namespace OMS.Models.Shared.Reports.Transaction;

public class DailyTransactionEditItemDto : DailyTransactionListItemDto
{
	[JsonIgnore] public long? LastModifyById { get; set; }
	public string LastModifyBy { get; set; }
	public DateTime? UpdateDate { get; set; }
}
