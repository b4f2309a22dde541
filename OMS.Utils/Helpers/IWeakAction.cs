/*
 * Exposes one read-only flag, IsAlive, that a weak action implementation reports.
 */
namespace OMS.Utils.Helpers;

public interface IWeakAction
{
    bool IsAlive { get; }
}
