namespace OMS.Models.Schedule.Common.Enums
{
    public enum SchedulingType
    {
        Production,
        Shipping
    }
}
