/*
 * Sets how often a report notification repeats, from Daily (1) to Yearly (5), with text in a Name
 * attribute; None (0) has empty text.
 */
namespace OMS.Shared.Common.Enums.ReportNotifications
{
    public enum ReportNotificationIntervalType
    {
        [Attributes.Name("")]
        None = 0,

        [Attributes.Name("Daily")]
        Daily = 1,

        [Attributes.Name("Weekly")]
        Weekly = 2,

        [Attributes.Name("Monthly")]
        Monthly = 3,

        [Attributes.Name("Quarterly")]
        Quarterly = 4,

        [Attributes.Name("Yearly")]
        Yearly = 5,
    }
}
