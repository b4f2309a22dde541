/*
 * Edit view model for one plan row inside a date group. It shows the row's order numbers, customer
 * names, quantity and zone. The user can pick a performer from a paged name search or create a new
 * one through the performer edit dialog. Qty and Performer carry required rules, which the panel's
 * CanSchedule checks through Validate. Only new rows count as editable, and the group and the
 * panel use that flag to decide which rows add to capacity and which are sent.
 */
using OMS.Core;
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Performer;
using OMS.Remote.Services.Dictionaries;
using OMS.Schedule.Common.Models;
using OMS.Schedule.Production.Models.Scheduling;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.StartProductionPanel;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common;

namespace OMS.ViewModels.Schedule.Production.ProductionSchedule.SchedulePanel;

public class ProductionSchedulingPlanViewModel : EditViewModel<ProductionPlanModel>
{
    private readonly PerformerService _performerService;
    private readonly INavigationExplorer _navigationExplorer;
    private ObservableRangeCollection<PerformerDto> _performers;
    /// <summary>
    /// Weak link back to the owning group; the getter returns null once the target is no longer
    /// available.
    /// </summary>
    private WeakReferenceEx<ProductionSchedulingGroupItemViewModel> _parentViewModel;

    public ProductionSchedulingPlanViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, PerformerService performerService, INavigationExplorer navigationExplorer)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _performerService = performerService;
        _navigationExplorer = navigationExplorer;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchPerformersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPerformersByNameCommand, SearchPerformersByNameAsync);

    public DelegateCommand AddNewPerformerCommand => GetCommand<DelegateCommand, string>(() => AddNewPerformerCommand, AddNewPerformer);

    public ProductionSchedulingGroupItemViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ProductionSchedulingGroupItemViewModel>(value);
    }

    /// <summary>
    /// New rows are the only editable ones; saved rows only add to the group's capacity through its
    /// saved totals.
    /// </summary>
    public bool CanEdit => Model.IsNew;

    public ObservableRangeCollection<PerformerDto> Performers { get => _performers; set => SetProperty(() => Performers, ref _performers, value); }

    /// <summary>
    /// Gives a value only when there is exactly one order number; zero or several numbers give
    /// null.
    /// </summary>
    public string FirstOrderNumber => OrderNumbers.Count == 1 ? OrderNumbers.First() : null;

    public IList<string> OrderNumbers => Model.OrderNumbers;

    /// <summary>
    /// Gives a value only when there is exactly one customer name, as with FirstOrderNumber.
    /// </summary>
    public string FirstCustomerName => CustomerNames.Count == 1 ? CustomerNames.First() : null;

    public IList<string> CustomerNames => Model.CustomerNames;

    public string Name => Model.Name;

    public string Description => Model.Description;

    [RequiredRule(Order = 0)]
    public decimal? Qty => Model.Qty;

    [RequiredRule(Order = 0)]
    public PerformerDto Performer { get => Model.Performer; set => SetProperty(() => Performer, () => Model.Performer, Model, value); }

    public string ZoneName => Model.ZoneName;

    private async Task<bool> SearchPerformersByNameAsync(SearchFilterModel filter)
    {
        var response = await _performerService.SearchByName(filter.GetNameFilter());

        // Skip 0 starts a new search and replaces the list, while a later page is appended. An
        // empty page returns false.
        if (filter.Skip == 0)
            Performers = new ObservableRangeCollection<PerformerDto>(response);
        else
            Performers.AddRange(response);

        return response.Count != 0;
    }

    private void AddNewPerformer(string name)
    {
        // The id is cleared and the typed name is passed through ViewParams before the dialog
        // opens, so the dialog can start a new performer from that name.
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;
        DialogResult result = _navigationExplorer.ShowPerformerEditDialog();

        // The performer is set only when the dialog returns true; a false or null result leaves
        // the current performer unchanged.
        if (result.Result.HasValue && result.Result.Value)
            Performer = result.GetOutputResult<PerformerDto>();
    }
}
