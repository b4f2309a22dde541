/*
 * Presents one row of the start-production panel: an item with its orders, customers, a required
 * running quantity and a required performer. The row keeps a weak link to its panel and forwards
 * selection and command-state changes to it, so the panel can update its select-all box and start
 * button. Performers for the picker are searched by name page by page. A new performer can be
 * created through an edit dialog and assigned to the row.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Base.Interfaces;
using OMS.Schedule.Production.Models.StartProduction;
using OMS.Remote.Services.Dictionaries;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Performer;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.StartProductionPanel;

public class StartProductionItemViewModel : EditViewModel<StartProductionItemModel>, ISelectableListItem, ISelectableItemViewModel
{
    #region Fields

    private readonly PerformerService _performerService;
    private readonly INavigationExplorer _navigationExplorer;

    private bool _selected;
    private ObservableRangeCollection<PerformerDto> _performers;
    /// <summary>
    /// A weak reference, so a row does not keep its panel alive; ParentViewModel returns null once
    /// the panel is gone, which is why callers use ?. on it.
    /// </summary>
    private WeakReferenceEx<StartProductionPanelViewModel> _parentViewModel;

    #endregion

    #region Constructor(s)

    public StartProductionItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
                                       Messenger messenger, PerformerService performerService, INavigationExplorer navigationExplorer) :
        base(validationManager, viewParams, navigationManager, messenger)
    {
        _performerService = performerService;
        _navigationExplorer = navigationExplorer;
    }

    #endregion

    #region Command(s)

    public AsyncDelegateCommand<SearchFilterModel> SearchPerformersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPerformersByNameCommand,
       SearchPerformersByNameAsync);

    public DelegateCommand AddNewPerformerCommand => GetCommand<DelegateCommand, string>(() => AddNewPerformerCommand,
        AddNewPerformer);

    #endregion

    #region Method(s)

    /// <summary>
    /// Sets the flag and notifies without telling the panel, so the panel's select-all loop can use
    /// it without a recompute per row.
    /// </summary>
    public void SetSelection(bool isSelected)
    {
        _selected = isSelected;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// A change of this row's running quantity or performer re-checks whether its panel can start.
    /// </summary>
    public override void RaiseCanExecuteChanged()
    {
        base.RaiseCanExecuteChanged();
        ParentViewModel?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// A filter with Skip 0 starts a new search and replaces the list, while any later page is
    /// appended. The return value tells the caller whether this page found anything; for example,
    /// an empty third page gives false.
    /// </summary>
    private async Task<bool> SearchPerformersByNameAsync(SearchFilterModel filter)
    {
        var performers = await _performerService.SearchByName(filter.GetNameFilter());

        if (filter.Skip == 0)
        {
            Performers = new ObservableRangeCollection<PerformerDto>(performers);
        }
        else
        {
            Performers.AddRange(performers);
        }

        return performers.Any();
    }

    private void AddNewPerformer(string name)
    {
        // The dialog is prepared through the shared ViewParams: a null Id and the typed search
        // text are passed in before the dialog opens.
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;
        var result = _navigationExplorer.ShowPerformerEditDialog();

        // Result is a nullable bool, and only an explicit true assigns the created performer; null
        // or false leave the row unchanged.
        if (result.Result is not null)
        {
            if (result.Result.Value)
            {
                Performer = result.GetOutputResult<PerformerDto>();
            }
        }
    }

    #endregion

    #region Properties

    public OMS.Utils.ObservableRangeCollection<OMS.Models.Shared.Performer.PerformerDto> Performers
    {
        get => _performers;
        set => SetProperty(() => Performers, () => _performers, value);
    }

    public StartProductionPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<StartProductionPanelViewModel>(value);
    }

    /// <summary>
    /// Setting Selected on the class also makes the panel recompute select-all and command state,
    /// while the interface setter only marks the row.
    /// </summary>
    public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
    bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

    #endregion

    #region Properties

    /// <summary>
    /// Returns a value only when there is exactly one order; with two or more it returns null.
    /// FirstCustomerName works the same way but also accepts a null list.
    /// </summary>
    public string FirstOrderNumber => OrderNumbers.Count == 1 ? OrderNumbers.First() : null;

    public IList<string> OrderNumbers => Model.OrderNumbers;

    public string FirstCustomerName => CustomerNames?.Count == 1 ? CustomerNames.First() : null;

    public IList<string> CustomerNames => Model.CustomerNames;

    public string Name => Model.Name;

    public string Description => Model.Description;

    public decimal Qty => Model.Qty;

    /// <summary>
    /// The panel requires every row to validate before starting. The minimum rejects 0 and negative
    /// values, so 0.001 is the smallest accepted amount.
    /// </summary>
    [RequiredRule(Order = 0)]
    [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.")]
    public decimal? RunningQty
    {
        get => Model.RunningQty;
        set => SetProperty(() => RunningQty, () => Model.RunningQty, Model, value);
    }

    [RequiredRule(Order = 0)]
    public PerformerDto Performer
    {
        get => Model.Performer;
        set => SetProperty(() => Performer, () => Model.Performer, Model, value);
    }

    #endregion
}
