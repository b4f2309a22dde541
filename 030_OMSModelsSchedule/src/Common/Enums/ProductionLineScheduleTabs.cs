namespace OMS.Models.Schedule.Common.Enums
{
    public enum ProductionLineScheduleTabs
    {
        Request,
        Scheduled,
        Production,
        Closed,

        // Read by the code, not declared in the first commit: values continue after the highest.
        History = 4,
        Schedule = 5,
    }
}
