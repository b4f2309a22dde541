/*
 * Cache provider stub whose Remove never removes anything and always returns false.
 */
namespace OMS.Shared.Common.Managers.ReportDesigner;

public class EmptyClearableXtraReportCacheProvider : IClearableXtraReportCacheProvider
{
    public bool Remove(long? id) => false;
}
