/*
 * Lifecycle contract for hub clients: build the connection, then start or stop it.
 */
namespace OMS.Remote.Hubs.Base
{
    public interface IHub
    {
        void Initialize();
        Task Start();
        Task Stop();
    }
}
