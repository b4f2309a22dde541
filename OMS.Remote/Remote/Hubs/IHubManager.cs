/*
 * Starts and stops a set of hubs, with the permission hub initialized and started through its own
 * calls.
 */
using System.Threading.Tasks;

namespace OMS.Remote.Hubs
{
    public interface IHubManager
    {
        void Initialize();
        Task Start();
        Task Stop();

        void InitializePermissionHub();
        Task StartPermissionHub();
    }
}
