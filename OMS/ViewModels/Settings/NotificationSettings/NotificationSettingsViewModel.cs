/*
 * Edits the whole list of report notification settings. Initialization loads the stored settings,
 * wraps and initializes each one as an item view model, and works out which report types the
 * signed-in user may receive. It then exposes a filtered default view over the items. Add and
 * remove change the underlying collection, which the view follows. Save converts every item back
 * to its DTO and sends the full list in one call, closing the window only when that call reports
 * success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using MireDex.Client.Commands;
using OMS.Core.Base.Security;
using OMS.Models.Shared;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums.ReportNotifications;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Settings.NotificationSettings;

public class NotificationSettingsViewModel : EditViewModel
{
    private readonly ReportNotificationSettingService _reportNotificationSettingService;
    private readonly SecurityManager _securityManager;
    /// <summary>
    /// Created fresh in InitializeInternal and null before it, so ReportSettings and the commands
    /// that use it need initialization to have run.
    /// </summary>
    private ObservableRangeCollection<ReportNotificationSettingItemViewModel> _reportSettings;
    private ICollectionView _reportSettingsView;

    public NotificationSettingsViewModel(IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, ReportNotificationSettingService reportNotificationSettingService,
        SecurityManager securityManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _reportNotificationSettingService = reportNotificationSettingService;
        _securityManager = securityManager;
    }

    public DelegateCommand AddNewCommand
    {
        get
        {
            return GetCommand(() => AddNewCommand, AddNew);
        }
    }

    public DelegateCommand RemoveCommand
    {
        get
        {
            // The command parameter is the item to remove.
            return GetCommand<DelegateCommand, ReportNotificationSettingItemViewModel>(
                () => RemoveCommand, Remove);
        }
    }

    public ObservableRangeCollection<ReportNotificationSettingItemViewModel> ReportSettings => _reportSettings;

    public ICollectionView ReportSettingsView => _reportSettingsView;

    public List<SalesReportType> ReportTypes { get; set; }

    private void Remove(ReportNotificationSettingItemViewModel item)
    {
        ReportSettings.Remove(item);
    }

    private void AddNew()
    {
        // The item is resolved from the locator so its services are supplied. It gets an empty DTO
        // and is not initialized, so its Time keeps the default of zero until the user edits it.
        var model = DependencyLocatorBase.Resolve<ReportNotificationSettingItemViewModel>();
        model.Model = new Models.Shared.ReportNotifications.ReportNotificationSettingDto();
        ReportSettings.Add(model);
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // Built from ReportSettings, not the filtered view, so items hidden by the filter are sent
        // as well. GetModel writes each item's Time back into its DTO before the list is sent.
        return await SaveInternal(() => _reportNotificationSettingService.Save(ReportSettings.Select(x => x.GetModel()).ToList()));
    }

    /// <summary>
    /// Runs the given save call under the wait indicator and closes the window only when the
    /// server accepted the save, so a rejected save leaves the user's edits in place.
    /// </summary>
    private async Task<bool> SaveInternal(Func<Task<bool>> save)
    {
        try
        {
            // The finally block clears the wait indicator on every path: success, a rejected save,
            // or an exception.
            Wait(true);

            // A false result returns at once and skips closing, so the window stays open with its
            // edits.
            if (!await save())
                return false;

            await NavigationManager.CloseActiveWindow();
            return true;
        }
        finally
        {
            Wait(false);
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        var settings = await _reportNotificationSettingService.List();

        _reportSettings = new ObservableRangeCollection<ReportNotificationSettingItemViewModel>();

        foreach (var setting in settings)
        {
            var item = DependencyLocatorBase.Resolve<ReportNotificationSettingItemViewModel>();
            item.Model = setting;
            // Each loaded item is initialized so its Time is taken from the stored DateTime.
            await item.Initialize();
            _reportSettings.Add(item);
        }

        // The report types the signed-in user may be sent: the sales dashboard only with the right to
        // view it.
        ReportTypes = Enum.GetValues<SalesReportType>()
            .Where(x => x != SalesReportType.SalesDashboard || _securityManager.HasPermissions(Shared.Common.Enums.UserRoles.ViewSalesDashboard))
            .ToList();

        // The filter sits on the default view of the collection, so items added later by AddNew
        // are filtered too.
        _reportSettingsView = CollectionViewSource.GetDefaultView(ReportSettings);

        _reportSettingsView.Filter = ReportSettingsViewFilter;

        return await base.InitializeInternal();
    }

    private bool ReportSettingsViewFilter(object obj)
    {
        // Hides any item whose type is not in ReportTypes. For example, a SalesDashboard setting
        // seen by a user without that permission stays in ReportSettings and is saved, but is not
        // shown.
        return obj is ReportNotificationSettingItemViewModel item && ReportTypes.Contains(item.ReportType);
    }
}
