using System;
using System.Configuration;

namespace OMS.ViewModels.Dashboard.ECommerce
{
    /// <summary>
    /// Application settings the e-commerce dashboard reads from the program's configuration
    /// (appSettings).
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// The "ECommerceChannelPulseAppType" setting, by name (e.g. "Full"); a missing or unknown
        /// value turns the pulse off.
        /// </summary>
        public static ECommerceChannelPulseAppType ECommerceChannelPulseAppType =>
            Enum.TryParse(ConfigurationManager.AppSettings["ECommerceChannelPulseAppType"], true, out ECommerceChannelPulseAppType value)
                ? value
                : ECommerceChannelPulseAppType.Disabled;
    }
}
