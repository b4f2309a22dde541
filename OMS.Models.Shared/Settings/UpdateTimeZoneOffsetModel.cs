/*
 * Carries an integer offset value and a time zone id.
 */
namespace OMS.Models.Shared.Settings
{
    public class UpdateTimeZoneOffsetModel
    {
        public int Value { get; set; }
        public string TimeZoneId { get; set; }
    }
}
