/*
 * Hub contract for clearing company, form-builder and report caches, plus a weak event raised for
 * form-builder cache cleanup.
 */
using OMS.Models.Shared.Base;
using OMS.Remote.Hubs.Base;
using OMS.Shared.Common.Weak;

namespace OMS.Remote.Hubs.Interfaces
{
    public interface IClearCompanySettingsHub : IHub
    {
        Task ClearCompanySettings();
        Task ClearFormBuilderSettings();
        Task ClearReportCacheHub(IdsModel model);
        FastSmartWeakEvent<EventHandler<EventArgs>> CleanFromBuilderCacheEvent { get; }
    }
}
