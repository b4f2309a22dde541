/*
 * Contract for dropping one cached report entry by its nullable id, with a boolean result.
 */
namespace OMS.Shared.Common.Managers.ReportDesigner;

public interface IClearableXtraReportCacheProvider
{
    bool Remove(long? id);
}
