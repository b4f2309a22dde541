/*
 * Exposes one read-write offline flag for other code to query and set.
 */
namespace OMS.Core.Base.Offline;

public interface IOfflineManager
{
    bool IsOffline { get; set; }
}
