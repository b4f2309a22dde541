namespace OMS.Models.Shared.EcommerceShippingSchedule
{
    /// <summary>
    /// Additional fields a carrier integration can expose.
    /// </summary>
    public enum AdditionalField
    {
        ServiceType = 1,
    }
}
