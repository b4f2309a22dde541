namespace OMS.ViewModels.EcommerceShippingSchedule
{
    /// <summary>
    /// What happened to the items the schedule tells the other views about.
    /// </summary>
    public enum ItemStatus
    {
        Updated
    }
}
