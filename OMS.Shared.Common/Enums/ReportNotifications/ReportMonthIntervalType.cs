/*
 * Chooses the first or last day of the month for report notifications, with text in a Name
 * attribute and None as 0.
 */
namespace OMS.Shared.Common.Enums.ReportNotifications
{
    public enum ReportMonthIntervalType
    {
        [Attributes.Name("")]
        None = 0,

        [Attributes.Name("First day of the month")]
        FirstDayOfTheMonth = 1,

        [Attributes.Name("Last day of the month")]
        LastDayOfTheMonth = 2
    }
}
