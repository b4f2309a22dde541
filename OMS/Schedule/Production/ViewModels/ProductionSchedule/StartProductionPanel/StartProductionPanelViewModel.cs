/*
 * Drives the panel that starts production for a set of scheduled items. On open it loads the rows,
 * batch number, tracking flag and each performer's already used day capacity. It sets each row's
 * running quantity to the full quantity and adds running quantities onto performers, so capacity
 * use follows the rows. Rows can be deleted, validated and started as one batch, after which the
 * parent schedule is refreshed and the panel closes. Door-sticker labels print for the selected
 * rows, or for all rows when none are selected.
 */
using OMS.Schedule.Production.Models;
using OMS.Schedule.Production.Models.StartProduction;
using OMS.Schedule.Production.Services;
using OMS.Schedule.Navigation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Schedule.Production.Filters;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Schedule.Production.ViewModels.Production;
using OMS.Schedule.Helpers.Report;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Reports.DataSources.Label.ProductionAssemblyLabel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.StartProductionPanel;

public class StartProductionPanelViewModel : DetailedPanelViewModel
{
    #region Fields

    private readonly ProductionSchedulingService _productionSchedulingService;
    private readonly ScheduleNavigationExplorer _scheduleNavigationExplorer;
    private readonly ProductionDoorStickerLabelService _productionDoorStickerLabelService;

    /// <summary>
    /// Maps each performer id to its used capacity as loaded, before this panel's rows are counted.
    /// UpdatePerformersInfos resets performers to these figures on every recompute.
    /// </summary>
    private Dictionary<long, decimal> _performerSavedInfo;
    private WeakReferenceEx<ProductionScheduleViewModel> _parentViewModel;
    private bool _trackable;
    private bool _selectAll;
    private string _batchNumber;
    private ProductionViewModel _productionViewModel;

    private ObservableRangeCollection<StartProductionItemViewModel> _items;
    private ObservableRangeCollection<PerformerDayCapacityInfoViewModel> _performers;

    #endregion

    #region Constructor(s)

    public StartProductionPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, ProductionSchedulingService productionSchedulingService,
        ScheduleNavigationExplorer scheduleNavigationExplorer, ProductionDoorStickerLabelService productionDoorStickerLabelService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _productionSchedulingService = productionSchedulingService;
        _scheduleNavigationExplorer = scheduleNavigationExplorer;
        _productionDoorStickerLabelService = productionDoorStickerLabelService;
    }

    #endregion

    #region Command(s)

    public DelegateCommand DeleteCommand =>
        GetCommand(() => DeleteCommand, Delete, CanDelete);

    public DelegateCommand StartProductionCommand =>
        GetCommand(() => StartProductionCommand, StartProduction, CanStartProduction);

    public DelegateCommand PrintLabelWithPriceCommand =>
        GetCommand(() => PrintLabelWithPriceCommand, PrintLabelWithPrice, CanPrintLabel);

    public DelegateCommand PrintLabelWithoutPriceCommand =>
        GetCommand(() => PrintLabelWithoutPriceCommand, PrintLabelWithoutPrice, CanPrintLabel);

    #endregion

    #region Method(s)

    public void SelectionChanged()
    {
        // The field is written directly, not through SelectAll, so that property's loop over rows
        // does not run. With no rows, All returns true.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);

        this.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Recomputes capacity use from scratch. For example, with 5 saved for performer 7 and two rows
    /// on performer 7 running 2 and 3, the used capacity becomes 10. A performer seen only on rows
    /// is added with its own capacity and the row quantity.
    /// </summary>
    public void UpdatePerformersInfos()
    {
        foreach (var performer in Performers)
        {
            performer.UsedCapacity = _performerSavedInfo.ContainsKey(performer.Id.Value)
                ? _performerSavedInfo[performer.Id.Value]
                : decimal.Zero;
        }

        // Rows missing a performer or a running quantity add nothing to any performer.
        var itemsWithPerformerAndRunningQty = Items.Where(x => x.Performer is not null && x.RunningQty.HasValue);
        foreach (var item in itemsWithPerformerAndRunningQty)
        {
            var existedPerformer = Performers.FirstOrDefault(x => x.Id == item.Performer.Id);
            if (existedPerformer is not null)
            {
                existedPerformer.UsedCapacity += item.RunningQty.Value;
                continue;
            }

            Performers.Add(
                new PerformerDayCapacityInfoViewModel(new PerformerDayCapacityInfoModel()
                {
                    Id = item.Performer.Id,
                    Name = item.Performer.Name,
                    Capacity = item.Performer.Capacity.Value,
                    UsedCapacity = item.RunningQty.Value
                }));
        }

        // Performers left at zero, either with no saved use and no rows or after losing their
        // rows, are dropped from the list.
        var performerWithoutItems = Performers.Where(x => x.UsedCapacity == decimal.Zero);
        Performers.RemoveRange(performerWithoutItems);
    }

    protected override async Task InitData(object param)
    {
        // Nothing loads unless the caller passed the item ids under InputParameter.
        if (ViewParams.HasValue<IList<long>>("InputParameter"))
        {
            var ids = ViewParams.Get<IList<long>>("InputParameter");

            // Wait is turned off once the load and setup finish, or when they fail.
            this.Wait(true);
            try
            {

            var startProductions = await _productionSchedulingService.LoadStartProductionInfo(ids);
            // True only if every loaded item is trackable; an empty item list also gives true.
            Trackable = startProductions.Items.All(x => x.Trackable);
            BatchNumber = startProductions.BatchNumber;
            _performerSavedInfo = [];
            foreach (var performer in startProductions.PerformerCapacities)
            {
                _performerSavedInfo.Add(performer.Id.Value, performer.UsedCapacity);
            }

            Performers = new ObservableRangeCollection<PerformerDayCapacityInfoViewModel>(
                startProductions.PerformerCapacities.Select(x => new PerformerDayCapacityInfoViewModel(x)));

            Items = new ObservableRangeCollection<StartProductionItemViewModel>(
                startProductions.Items.Select(x =>
                {
                    // Each row starts by running its whole quantity, for example Qty 12 gives
                    // RunningQty 12.
                    x.RunningQty = x.Qty;
                    var viewModel = DependencyLocatorBase.Resolve<StartProductionItemViewModel>();
                    viewModel.Model = x;
                    viewModel.ParentViewModel = this;
                    viewModel.Initialize();
                    return viewModel;
                }));

            // Runs after the rows exist, so performer use includes their default running
            // quantities.
            UpdatePerformersInfos();
            }
            finally
            {
                this.Wait(false);
            }
        }
    }

    protected override void ClearDataInternal()
    {
        Items?.Clear();
    }

    protected override void ClosePanel()
    {
        base.ClosePanel();

        // Clears the rows after the base close, so the panel holds no rows once closed.
        ClearData();
    }

    private void Delete()
    {
        var selected = Items.Where(x => x.Selected);

        // Capacity is recomputed because removed rows no longer count toward their performers.
        // SelectionChanged then resets select-all for the remaining rows.
        Items.RemoveRange(selected);
        UpdatePerformersInfos();

        this.RaiseCanExecuteChanged();
        SelectionChanged();
    }

    private bool CanDelete()
    {
        return Items?.Count(x => x.Selected) > 0;
    }

    private async void StartProduction()
    {
        // Every row is sent, not only the selected ones, together with the panel's batch number
        // and tracking flag.
        var models = Items.Select(x => x.Model).ToList();

        switch (await _productionSchedulingService.StartProduction(models, BatchNumber, Trackable))
        {
            case true:
                // On success the schedule reloads, keeping its selection, before this panel
                // closes. Any other result keeps the panel open and recomputes performer use.
                await ParentViewModel.RefreshWithSavingSelection();
                ClosePanel();
                break;
            default:
                UpdatePerformersInfos();
                break;
        }
    }

    private bool CanStartProduction()
    {
        // BatchNumber is a required field, so an empty batch number sets HasErrors and blocks the
        // start. Each row must also pass its running-quantity and performer rules.
        return !HasErrors && Items is not null && Items.Count > 0 &&
               Items.All(x => x.Validate() == ValidationResult.Successful);
    }

    private bool CanPrintLabel()
    {
        return Items is not null && Items.Count > 0;
    }

    private async void PrintLabelWithPrice()
    {
        // If any row is selected, only selected rows are printed; otherwise all rows are printed.
        // Either way, rows without a running quantity are skipped.
        var selectedItems = Items.Count(x => x.Selected) > 0
            ? Items.Where(x => x.Selected && x.RunningQty.HasValue).ToList()
            : Items.Where(x => x.RunningQty.HasValue).ToList();
        // Each pair maps an item id to the quantity being run, and the label service receives
        // these pairs.
        var itemQtys = selectedItems
            .Select(x => new KeyValuePair<long, decimal>(x.Model.ItemId, x.Model.RunningQty.Value))
            .ToList();
        var labelContext = GetMarkerLabelAprContext(selectedItems);
        await _productionDoorStickerLabelService.PrintLabelWithPrice(itemQtys, labelContext);
    }

    private async void PrintLabelWithoutPrice()
    {
        var selectedItems = Items.Count(x => x.Selected) > 0
            ? Items.Where(x => x.Selected && x.RunningQty.HasValue).ToList()
            : Items.Where(x => x.RunningQty.HasValue).ToList();
        var itemQtys = selectedItems
            .Select(x => new KeyValuePair<long, decimal>(x.Model.ItemId, x.Model.RunningQty.Value))
            .ToList();
        var labelContext = GetMarkerLabelAprContext(selectedItems);
        await _productionDoorStickerLabelService.PrintLabelWithoutPrice(itemQtys,
            labelContext
        );
    }

    /// <summary>
    /// Collects the production request ids of the given rows, skipping rows with no id list and
    /// removing duplicates shared by several rows.
    /// </summary>
    private ProductionMarkerLabelAprContext GetMarkerLabelAprContext(IList<StartProductionItemViewModel> selectedItems)
        => new ProductionMarkerLabelAprContext
        {
            DocumentType = BusinessObjectType.ProductionRequest,
            Ids = selectedItems.Where(x => x.Model.ProductionRequestIds != null)
                .SelectMany(x => x.Model.ProductionRequestIds)
                .Distinct()
                .ToList()
        };

    #endregion

    #region Properties

    public ProductionScheduleViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ProductionScheduleViewModel>(value);
    }

    public ProductionViewModel ProductionViewModel
    {
        get
        {
            if (_productionViewModel == null)
            {
                // Built once on first access. The today filter is placed in ViewParams before the
                // production view model is resolved and initialized, and later reads return the
                // same instance.
                ViewParams["InputFilterParams"] = new NewProductionFilter()
                {
                    Today = true
                };
                _productionViewModel = DependencyLocatorBase.Resolve<ProductionViewModel>();
                _productionViewModel.Initialize();
            }

            return _productionViewModel;
        }
    }

    public bool Trackable
    {
        get => _trackable;
        set => SetProperty(() => Trackable, () => _trackable, value);
    }

    public ObservableRangeCollection<StartProductionItemViewModel> Items
    {
        get => _items;
        set => SetProperty(() => Items, () => _items, value);
    }

    public ObservableRangeCollection<PerformerDayCapacityInfoViewModel> Performers
    {
        get => _performers;
        set => SetProperty(() => Performers, () => _performers, value);
    }

    public bool SelectAll
    {
        get => _selectAll;
        set
        {
            // Rows are updated only when the value really changes. SetSelection does not call back
            // into SelectionChanged, so the loop causes no recompute per row.
            if (SetProperty(() => SelectAll, () => _selectAll, value))
            {
                foreach (var item in Items)
                {
                    item.SetSelection(value);
                }
            }
        }
    }

    [RequiredRule]
    public string BatchNumber
    {
        get => _batchNumber;
        set => SetProperty(() => BatchNumber, () => _batchNumber, value);
    }

    #endregion
}
