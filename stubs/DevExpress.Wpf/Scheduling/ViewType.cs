// Stand-in for DevExpress WPF scheduler's ViewType (DevExpress.Xpf.Scheduling, not served by any registry), written
// from its callers (OMS user task and ship-order schedule lists): the scheduler views those lists switch between.
namespace DevExpress.Xpf.Scheduling
{
    /// <summary>Kind of view a scheduler shows.</summary>
    public enum ViewType
    {
        WorkWeek,
        Month
    }
}
