/*
 * Extends the schedule list base with tabs: the selected tab goes into the filter, and changing it
 * reruns the search, refreshes the column picker and reloads the zones. Row selection drives the
 * SelectAll flag and command availability. The selected rows' Ids pass through ViewParams to the
 * details panel or the scheduling panel, both given this view model as parent. Counters load from
 * the schedule service with the current filter, and both panels are destroyed together with the
 * list.
 */
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Domain;
using OMS.Domain.Enums;
using OMS.Remote.Services.Customer;
using OMS.Models.Schedule.Common.Enums;
using OMS.Schedule.Common.Models.Filters;
using OMS.Schedule.Common.Services.Base;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Schedule.Common.ViewModels.ScheduleDetailsPanel;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Schedule.Common.SchedulingPanel;

namespace OMS.Schedule.Common.ViewModels;

public abstract class ScheduleListViewModel<TModel, TFilter, TListItemModel> : ScheduleBaseListViewModel<TModel, TFilter, TListItemModel>
    where TModel : IIdModel
    where TFilter : ScheduleFilterModel
    where TListItemModel : IBaseSelectableScheduleListItemModel
{
    #region Commands

    public DelegateCommand OpenCalendarCommand => GetCommand(() => OpenCalendarCommand, () =>
    {
        MessageDialog.Show("Will be implemented soon");
    }, null);
    
    /// <summary>
    /// Enabled only while the details panel exists, is hidden and at least one row is selected.
    /// </summary>
    public DelegateCommand ViewItemsCommand => GetCommand(() => ViewItemsCommand, ViewItems, CanViewItems);
    public DelegateCommand ConfirmationCommand => GetCommand(() => ConfirmationCommand, () =>
    {
        MessageDialog.Show("Will be implemented soon");
    }, null);
    
    public DelegateCommand ScheduleCommand => GetCommand(() => ScheduleCommand, Schedule, CanSchedule);
    
    /// <summary>
    /// Derived classes decide when deletion is allowed and what it does.
    /// </summary>
    public SimpleAsyncDelegateCommand DeleteSchedulingCommand => GetAsyncCommand(() => DeleteSchedulingCommand, DeleteScheduling, CanDeleteScheduling);

    #endregion

    #region SubViewModels

    /// <summary>
    /// Both panels are set to null in DestroyInternal.
    /// </summary>
    public ScheduleDetailedPanelViewModel ScheduleDetailedPanelViewModel { get; private set; }
    public SchedulingPanelViewModel SchedulingPanelViewModel { get; private set; }

    #endregion

    #region Private fields

    private bool _selectAll;
    private ScheduleTabs _selectedTab;
    
    #endregion

    #region Public Properties

    /// <summary>
    /// Recomputed only in SelectionChanged; an empty Items list gives true, since All holds on no
    /// elements.
    /// </summary>
    public bool SelectAll => _selectAll;

    public ScheduleTabs SelectedTab
    {
        get => _selectedTab;
        set
        {
            // Runs only when the tab really changed; the search and the zone reload both start
            // without being awaited.
            if (SetPropertyWithSearch(() => SelectedTab, ref _selectedTab, value))
            {
                ColumnSelector.Refresh();
                RefreshAdditionalFilters().Forget();
            }
        }
    }

    #endregion

    /// <summary>
    /// The panels get this list as parent so they can work against it.
    /// </summary>
    protected ScheduleListViewModel(MireDex.Client.Utils.ViewParams viewParams,
        MessageDialog messageDialog,
        IScheduleService<TModel, TFilter> service,
        NavigationManager navigationManager,
        Messenger messenger,
        CustomerService customerService,
        ColumnSelectorViewModel columnSelector,
        ScheduleDetailedPanelViewModel scheduleDetailedPanelViewModel,
        SchedulingPanelViewModel schedulingPanelViewModel,
        ITransactionNavigationHelper transactionNavigationHelper) : base(viewParams, service, navigationManager, messenger, customerService, messageDialog,transactionNavigationHelper)
    {
        ColumnSelector = columnSelector;
        ScheduleDetailedPanelViewModel = scheduleDetailedPanelViewModel;
        ScheduleDetailedPanelViewModel.ParentViewModel = this;
        
        SchedulingPanelViewModel = schedulingPanelViewModel;
        SchedulingPanelViewModel.ParentViewModel = this;
    }

    protected abstract string PageName { get; }
    protected abstract PageType PageType { get; }

    /// <summary>
    /// Checks every item rather than only the one that changed, then refreshes which commands are
    /// enabled.
    /// </summary>
    public override void SelectionChanged(TListItemModel viewModel)
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);

        this.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Zones load again after the base initialization, which has already loaded them once.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();
        await RefreshAdditionalFilters();
        return result;
    }

    /// <summary>
    /// The tab is added after the base fields, so zones and counters are scoped to it.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.Tab = SelectedTab;
    }

    protected override async Task RefreshCounters()
    {
        Counter = await ScheduleService.LoadCounters(Filter);
    }

    protected abstract bool CanDeleteScheduling();

    protected abstract Task DeleteScheduling();

    protected virtual void ViewItems()
    {
        // Example: selected rows with Ids [1,2] and [2,3] give [1,2,3] under the "Ids" key.
        ViewParams["Ids"] = Items.Where(x => x.Selected && x.Ids != null).SelectMany(x => x.Ids).Distinct().ToList();
        ScheduleDetailedPanelViewModel.Show();
    }

    protected virtual void Schedule()
    {
        // The Workcenters tab shows a message and opens no panel.
        if (SelectedTab == ScheduleTabs.Workcenters)
        {
            MessageDialog.Show("Will be implemented soon");
            return;
        }

        // As in ViewItems, selected rows with null Ids are skipped.
        ViewParams["InputParameter"] =
        Items.Where(x => x.Selected && x.Ids != null).SelectMany(x => x.Ids).ToList();
        // Unlike ViewItems, the list is not de-duplicated, so [1,2] and [2,3] become [1,2,2,3].
        SchedulingPanelViewModel.Show();

        this.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Panels go before the base teardown, and nulling them makes a second call skip them.
    /// </summary>
    protected override void DestroyInternal()
    {
        if (ScheduleDetailedPanelViewModel != null)
        {
            ScheduleDetailedPanelViewModel.Destroy();
            ScheduleDetailedPanelViewModel = null;
        }

        if (SchedulingPanelViewModel != null)
        {
            SchedulingPanelViewModel.Destroy();
            SchedulingPanelViewModel = null;
        }

        base.DestroyInternal();
    }

    /// <summary>
    /// A null panel compares as null, not false, so the command stays disabled, as it does while
    /// the panel is visible.
    /// </summary>
    private bool CanViewItems()
    {
        if (ScheduleDetailedPanelViewModel?.IsVisiblePanel == false)
            return Items.Count(x => x.Selected) > 0;

        return false;
    }

    private bool CanSchedule() => Items.Count(x => x.Selected) > 0;
}
