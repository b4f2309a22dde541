/*
 * Eight on/off options for the shipping date and time behavior; each is initialized to true, so a
 * new instance starts with every option enabled.
 */
namespace OMS.Models.Shared.Settings
{
    public class AutoOpenShippingDateTimeOptions
    {
        public bool PresetDate { get; set; } = true;
        public bool TimeFrame { get; set; } = true;
        public bool PresetTime { get; set; } = true;
        public bool TruckType { get; set; } = true;
        public bool ShippingInstructions { get; set; } = true;
        public bool CancelDate { get; set; } = true;
        public bool Representatives { get; set; } = true;
        public bool ContactName { get; set; } = true;
    }
}
