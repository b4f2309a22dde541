/*
 * Loads the rows for the schedule details panel from ScheduleService and holds them as
 * ScheduleItemViewModel instances. Replacing Items notifies the view and asks the parent panel to
 * refresh its print commands. SelectAll is recomputed from the rows each time SelectionChanged is
 * called.
 */
using MireDex.Client.Utils;
using OMS.Remote.Services.Schedule.Common;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.Schedule.Common.ViewModels.ScheduleDetailsPanel.ViewItems;

public class ScheduleItemsViewModel : BaseViewModel
{
    private readonly ScheduleService _scheduleService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    /// <summary>
    /// Set by the panel's constructor; until then it is null, which the null-conditional in the
    /// Items setter allows for.
    /// </summary>
    private WeakReferenceEx<ScheduleDetailedPanelViewModel> _parentViewModel;

    private IList<ScheduleItemViewModel> _items;
    private bool _selectAll;

    public ScheduleItemsViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
        ScheduleService scheduleService, ITransactionNavigationHelper transactionNavigationHelper) : base(navigationManager, messenger, viewParams)
    {
        _scheduleService = scheduleService;
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    public ScheduleDetailedPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ScheduleDetailedPanelViewModel>(value);
    }

    public bool SelectAll => _selectAll;

    public IList<ScheduleItemViewModel> Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
            ParentViewModel?.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Being async void, callers cannot await it. For example, requests [1, 2] with orders [9] load
    /// [1, 2] as production items; requests [] with orders [9] load [9]; and both empty load an
    /// empty request list.
    /// </summary>
    public async void InitData(IList<long> productionRequestIds, IList<long> orderIds)
    {
        // Production requests are loaded as production items; without them the orders' items as shipping ones.
        var models = productionRequestIds?.Count > 0 || !(orderIds?.Count > 0)
            ? await _scheduleService.LoadScheduleItems(productionRequestIds ?? new List<long>(), false)
            : await _scheduleService.LoadScheduleItems(orderIds, true);

        // The list is replaced in one assignment through the setter, which raises its change.
        Items = models.Select(x => new ScheduleItemViewModel(this, x, _transactionNavigationHelper)).ToList();
    }

    public void SelectionChanged()
    {
        // All returns true on an empty list, so zero rows report SelectAll as true; Items must not
        // be null here.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll, false);
        RaiseCanExecuteChanged();
    }
}
