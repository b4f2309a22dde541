namespace OMS.ViewModels.EcommerceShippingSchedule
{
    /// <summary>
    /// What happened to the items the schedule tells the other views about. Read by the code, not
    /// declared in the first commit.
    /// </summary>
    public enum ItemStatus
    {
        Updated
    }
}
