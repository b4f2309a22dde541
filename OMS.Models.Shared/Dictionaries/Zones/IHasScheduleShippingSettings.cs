/*
 * Schedule shipping settings, kept both as a JSON string and as a typed object.
 */
namespace OMS.Models.Shared.Dictionaries.Zones
{
    public interface IHasScheduleShippingSettings
    {
        string ShippingScheduleSettingsJson { get; set; }

        ShippingScheduleZoneSettingsDto ShippingScheduleSettings { get; set; }
    }
}
