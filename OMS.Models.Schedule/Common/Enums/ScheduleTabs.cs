/*
 * Tabs of the schedule view. The explicit values pin each tab's number.
 */
namespace OMS.Models.Schedule.Common.Enums
{
	public enum ScheduleTabs
	{
		Unscheduled = 0,
		Scheduled = 1,
		InProcess = 2,
		Completed = 3,
		Workcenters = 4,
	}
}
