/*
 * A purchase schedule entry that pairs its purchase order sent date with the cut-off date it
 * missed.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Crm.Brand.PurchaseSchedule;

public class MissCutOfDatePurchaseScheduleItemDto : NameDto
{
	public DateTime? PoSentDate { get; set; }
	public DateTime? MissedCutOfDate { get; set; }
}
