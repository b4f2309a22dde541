/*
 * Options for the order date and time selectors; the four Show flags default to true, while time
 * setting, shipping-time prompting and today-by-default start false.
 */
namespace OMS.Models.Shared.Settings
{
    public class OrderDateSettingsModel
    {
        public bool ShowTimeSelector { get; set; } = true;
        public bool ShowExtendedTimeSelector { get; set; } = true;
        public bool ShowDateSelector { get; set; } = true;
        public bool ShowMessage { get; set; } = true;
        public bool CanSetTime { get; set; }
        public bool PromptForShippingTime { get; set; }
        public bool SetTodayByDefault { get; set; }
        public string Title { get; set; }
        public AutoOpenShippingDateTimeOptions AutoOpenOptions { get; set; }
    }
}
