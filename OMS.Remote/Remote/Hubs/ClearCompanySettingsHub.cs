/*
 * Keeps cached company settings, preset day and time settings, form-builder settings and report
 * entries in step across clients through one SignalR hub. Each public method invokes a server
 * method by name. Subscribe registers client handlers for the same three names, so a server
 * broadcast drops the matching caches on each connected client. The company-settings handler
 * empties three caches. The form-builder handler empties its cache and raises
 * CleanFromBuilderCacheEvent. The report handler removes only the report ids carried in the
 * message. Each handler sets and resets a notification flag, keyed by its name, around the work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Remote.Hubs.Base;
using OMS.Remote.Hubs.Interfaces;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.ReportDesigner;
using OMS.Shared.Common.Providers.Cache;
using OMS.Shared.Common.Weak;
using OMS.Utils;

namespace OMS.Remote.Hubs
{
    public class ClearCompanySettingsHub : HubBase, IClearCompanySettingsHub
    {
        /// <summary>
        /// Each name serves both as the server method to invoke and as the client event listened
        /// for, so a rename must match the server on both sides.
        /// </summary>
        private const string NotificationName = "ClearCompanySettings";
        private const string NotificationFormBuilderName = "ClearFormBuilderSettings";
        private const string NotificationReportsCacheName = "ClearReportCache";

        private readonly ICacheProvider<CompanySettingsDto> _settingsCache;
        private readonly ICacheProvider<IList<PresetDaySettingDto>> _presetDaySettingsCache;
        private readonly ICacheProvider<IList<PresetTimeSettingDto>> _presetTimeSettingsCache;
        private readonly ICacheProvider<FormBuilderSettingsModel> _formBuilderCache;
        private readonly IClearableXtraReportCacheProvider _reportCacheProvider;
        /// <summary>
        /// Raised only from the form-builder broadcast handler, after that cache has been emptied,
        /// with EventArgs.Empty.
        /// </summary>
        public FastSmartWeakEvent<EventHandler<EventArgs>> CleanFromBuilderCacheEvent { get; } = new();

        public ClearCompanySettingsHub(IAppConfig appConfig, LoggerFactory logger, SecurityManager securityManager,
            ICacheProvider<CompanySettingsDto> settingsCache, ICacheProvider<IList<PresetDaySettingDto>> presetDaySettingsCache,
            ICacheProvider<IList<PresetTimeSettingDto>> presetTimeSettingsCache, ICacheProvider<FormBuilderSettingsModel> formBuilderCache,
            IClearableXtraReportCacheProvider reportCacheProvider) : base(appConfig, logger, securityManager)
        {
            _settingsCache = settingsCache;
            _presetDaySettingsCache = presetDaySettingsCache;
            _presetTimeSettingsCache = presetTimeSettingsCache;
            _formBuilderCache = formBuilderCache;
            _reportCacheProvider = reportCacheProvider;
        }

        public override string HubName => "ClearCompanySettingsHub";

        /// <summary>
        /// Asks the server to broadcast a company-settings clear; the local caches are emptied only
        /// when that broadcast reaches the handler registered in Subscribe.
        /// </summary>
        public Task ClearCompanySettings()
        {
            // Only exceptions thrown before InvokeAsync returns its task are caught here; a failed
            // server call surfaces through the returned task, and a logged failure returns an
            // already completed task.
            try
            {
                return Connection.InvokeAsync(NotificationName);
            }
            catch (Exception ex)
            {
                Logger.Logger.Error(ex);
            }

            return Task.CompletedTask;
        }

        public Task ClearFormBuilderSettings()
        {
            try
            {
                // The local form-builder cache is emptied before the server call; listeners are
                // told once, when the server broadcast arrives.
                _formBuilderCache.Clean();
                return Connection.InvokeAsync(NotificationFormBuilderName);
            }
            catch (Exception ex)
            {
                Logger.Logger.Error(ex);
            }

            return Task.CompletedTask;
        }
        
        /// <summary>
        /// The ids are passed to the server unchanged; each client that receives the broadcast
        /// removes those ids from its report cache.
        /// </summary>
        public Task ClearReportCacheHub(IdsModel model)
        {
            try
            {
                return Connection.InvokeAsync(NotificationReportsCacheName, model);
            }
            catch (Exception ex)
            {
                Logger.Logger.Error(ex);
            }

            return Task.CompletedTask;
        }

        protected override void Subscribe()
        {
            try
            {
                Connection.On(NotificationName, () =>
                {
                    // The flag for this name is true while the caches are being cleaned and is
                    // reset to false in finally, even when cleaning throws.
                    if (GetNotificationState(NotificationName))
                    {
                        return;
                    }

                    try
                    {
                        AddNotificationState(NotificationName, true);
                        CleanCache();
                    }
                    finally
                    {
                        AddNotificationState(NotificationName, false);
                    }
                });
                
                Connection.On(NotificationFormBuilderName, () =>
                {
                    if (GetNotificationState(NotificationFormBuilderName))
                    {
                        return;
                    }

                    try
                    {
                        AddNotificationState(NotificationFormBuilderName, true);
                        CleanFromBuilderCache();
                    }
                    finally
                    {
                        AddNotificationState(NotificationFormBuilderName, false);
                    }
                });

                // The broadcast payload is deserialised by the SignalR client into IdsModel and
                // may arrive as null, which CleanReportsCache handles.
                Connection.On(NotificationReportsCacheName, (IdsModel model) =>
                {
                    if (GetNotificationState(NotificationReportsCacheName))
                    {
                        return;
                    }

                    try
                    {
                        AddNotificationState(NotificationReportsCacheName, true);
                        CleanReportsCache(model);
                    }
                    finally
                    {
                        AddNotificationState(NotificationReportsCacheName, false);
                    }
                });
            }
            catch (Exception ex)
            {
                Logger.Logger.Error(ex);
            }
        }

        /// <summary>
        /// Clears the three caches in this order; if one Clean throws, the later caches are left
        /// untouched and the exception leaves the handler after its finally resets the flag.
        /// </summary>
        private void CleanCache()
        {
            _settingsCache.Clean();
            _presetDaySettingsCache.Clean();
            _presetTimeSettingsCache.Clean();
        }

        private void CleanFromBuilderCache()
        {
            _formBuilderCache.Clean();
            CleanFromBuilderCacheEvent.Raise(this, EventArgs.Empty);
        }
        
        private void CleanReportsCache(IdsModel model)
        {
            // A null model, null Ids or an empty list leaves the cache as it is; an Ids list of
            // two entries calls Remove twice, once per id.
            if(model?.Ids == null || !model.Ids.Any())
            {
                return;
            }

            foreach (var id in model.Ids)
            {
                _reportCacheProvider.Remove(id);
            }
        }
    }
}
