namespace OMS.ViewModels.Dashboard.ECommerce
{
    /// <summary>
    /// How much of the e-commerce channel pulse the dashboard shows.
    /// </summary>
    public enum ECommerceChannelPulseAppType
    {
        Disabled = 0,
        Enabled = 1,
        Full = 2,
    }
}
