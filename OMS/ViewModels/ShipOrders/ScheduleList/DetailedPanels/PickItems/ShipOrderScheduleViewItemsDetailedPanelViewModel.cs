/*
 * Loads the schedule items for a list of ship order ids, shows them through a filtered collection
 * view with running totals, and sends the selected pickable items to picking as one Ready/Hot pick
 * order group. InitData fills the item list, attaches FilterItems to the default view and starts a
 * timer. The filter flags and the category selection each call RefreshView, which reapplies the
 * filter and recomputes both sums. Save merges the selected rows by model id, adds each merged row
 * to picking, updates order statuses, closes the window and navigates with a new group model.
 * Three seconds after loading, the timer marks the orders as read through the parent list.
 */
#nullable enable

using System;
using System.Linq;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Helpers.Report;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Schedule.Shipping.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Threading;
using OMS.Models.Schedule.Common;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.View.Core.UserControls.Base;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.ShipOrder;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.PickItems;

public class ShipOrderScheduleViewItemsDetailedPanelViewModel :
    DetailedPanelViewModel
{
    private readonly ShippingScheduleService _shippingScheduleService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ShipOrderPrintService _shipOrderPrintService;
    private readonly CategoryService _categoryService;
    private readonly ShipOrderService _shipOrderService;
    private readonly PickOrderService _pickOrderService;
    private readonly NavigationExplorer _navigationExplorer;

    /// <summary>
    /// Created at the end of InitData and set back to null on its first tick, so it fires once per
    /// load.
    /// </summary>
    private DispatcherTimer? _timer;
    /// <summary>
    /// Held weakly, so ParentViewModel returns null once the parent is collected, and OnTimerTick
    /// then skips marking anything as read.
    /// </summary>
    private WeakReferenceEx<ShipOrderScheduleListViewModel?>? _parentViewModel;
    private ObservableRangeCollection<ShipOrderScheduleViewItemsDetailedPanelItemViewModel>? _items;
    private ObservableCollection<NameDescriptionDto?>? _categories;
    private ObservableCollection<NameDescriptionDto?>? _selectedCategories;
    private ShipOrderSchedulePanelMode _mode = default;
    private bool _selectAll;
    private bool _showPicked;
    /// <summary>
    /// Starting values show only rows that can be picked and hide rows whose status is Picked.
    /// </summary>
    private bool _showReady = true;
    private bool _showNotReady;
    private ICollectionView? _itemsView;
    /// <summary>
    /// Both sums cover only the rows the filter lets through; RefreshView recomputes them.
    /// </summary>
    private decimal _sumQty;
    private decimal _sumAvailableQty;


    public ShipOrderScheduleViewItemsDetailedPanelViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        ShippingScheduleService shippingScheduleService,
        CompanySettingsProvider companySettingsProvider,
        Messenger messenger,
        ShipOrderPrintService shipOrderPrintService,
        OMS.Remote.Services.Dictionaries.CategoryService categoryService,
        OMS.Remote.Services.Orders.ShipOrder.ShipOrderService shipOrderService,
        OMS.Remote.Services.Orders.PickOrder.PickOrderService pickOrderService,
        OMS.Navigation.NavigationExplorer navigationExplorer)
        : base(validationManager, viewParams, navigationManager, messenger)
    {

        this._shippingScheduleService = shippingScheduleService;
        this._companySettingsProvider = companySettingsProvider;
        this._shipOrderPrintService = shipOrderPrintService;
        this._categoryService = categoryService;
        this._shipOrderService = shipOrderService;
        this._pickOrderService = pickOrderService;
        this._navigationExplorer = navigationExplorer;
    }

    public DelegateCommand PrintReportCommand
    {
        get
        {
            // The command takes the hosting control, whose Uid goes to the print service, and is
            // enabled only while the filtered view has at least one row.
            return GetCommand<DelegateCommand, BaseChildControl?>(() => PrintReportCommand,
                PrintReport, CanPrintReport);
        }
    }

    public DelegateCommand ClearFilterCommand
    {
        get { return GetCommand<DelegateCommand>(() => ClearFilterCommand, ClearFilter); }
    }

    public ShipOrderScheduleListViewModel? ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ShipOrderScheduleListViewModel?>(value);
    }

    public ObservableRangeCollection<ShipOrderScheduleViewItemsDetailedPanelItemViewModel>? Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    public ObservableCollection<NameDescriptionDto?>? Categories
    {
        get => _categories;
        set
        {
            _categories = value;
            RaisePropertyChanged(() => Categories);
        }
    }

    public ObservableCollection<NameDescriptionDto?>? SelectedCategories
    {
        get => _selectedCategories;
        // Assigning a new collection refreshes the view, but changes made inside the existing
        // collection do not, which is why ClearFilter refreshes itself.
        set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); RefreshView(); }
    }

    public ShipOrderSchedulePanelMode Mode
    {
        get => _mode;
        set
        {
            _mode = value;
            RaisePropertyChanged(() => Mode);
        }
    }

    /// <summary>
    /// Has no change notification of its own; InitData raises it by hand after reading the company
    /// settings.
    /// </summary>
    public bool UseCategories { get; set; }

    public bool SelectAll
    {
        get => _selectAll;
        set
        {
            _selectAll = value;
            // Only rows that pass the current filter change selection; hidden rows keep theirs.
            // Before InitData builds the view, ItemsView is null and nothing changes.
            ItemsView?.OfType<ShipOrderScheduleViewItemsDetailedPanelItemViewModel>().ToList().ForEach(x => x.SetSelection(value));
            RaisePropertyChanged(() => SelectAll);
        }
    }

    public bool ShowPicked
    {
        get => _showPicked;
        set { _showPicked = value; RaisePropertyChanged(() => ShowPicked); RefreshView(); }
    }

    public bool ShowReady
    {
        get => _showReady;
        set { _showReady = value; RaisePropertyChanged(() => ShowReady); RefreshView(); }
    }

    public bool ShowNotReady
    {
        get => _showNotReady;
        set { _showNotReady = value; RaisePropertyChanged(() => ShowNotReady); RefreshView(); }
    }

    public ICollectionView? ItemsView
    {
        get => _itemsView;
        set
        {
            _itemsView = value;
            RaisePropertyChanged(() => ItemsView);
        }
    }

    public decimal SumQty
    {
        get => _sumQty;
        set
        {
            _sumQty = value;
            RaisePropertyChanged(() => SumQty);
        }
    }

    private string _detailedGroupComment;

    /// <summary>
    /// The comment of the pick order group the selected items are sent to picking in.
    /// </summary>
    public string DetailedGroupComment
    {
        get => _detailedGroupComment;
        set
        {
            _detailedGroupComment = value;
            RaisePropertyChanged(() => DetailedGroupComment);
        }
    }

    /// <summary>
    /// The orders the listed items come from, by number.
    /// </summary>
    public string OrderName => string.Join(", ", (_items ?? new ObservableRangeCollection<ShipOrderScheduleViewItemsDetailedPanelItemViewModel>())
        .SelectMany(x => x.LinkedOrders ?? new List<NameDto>())
        .Select(x => x.Name)
        .Where(x => !string.IsNullOrEmpty(x))
        .Distinct());

    public decimal SumAvailableQty
    {
        get => _sumAvailableQty;
        set
        {
            _sumAvailableQty = value;
            RaisePropertyChanged(() => SumAvailableQty);
        }
    }

    /// <summary>
    /// Swaps in an empty item list; setting SelectAll to false deselects whatever rows the existing
    /// ItemsView still shows, since the view is not rebuilt here.
    /// </summary>
    protected override void ClearDataInternal()
    {
        Items = new ObservableRangeCollection<ShipOrderScheduleViewItemsDetailedPanelItemViewModel>();
        SelectAll = false;
    }

    /// <summary>
    /// The parameter must be an IList of ids; null returns without loading, and any other type
    /// fails at the cast.
    /// </summary>
    protected override async Task InitData(object? param)
    {
        if (param == null)
        {
            return;
        }

        var orderIds = (IList<long>)param;
        var orderItems = new List<ShipOrderScheduleViewItemsDetailedPanelItemViewModel>();
        Wait(true);
        try
        {
            var settings = await _companySettingsProvider.Get();
            UseCategories = settings.CustomerUseCategories;
            RaisePropertyChanged(() => UseCategories);
            // Categories are fetched only when the company setting enables them, so Categories
            // stays null otherwise.
            if (UseCategories)
            {
                var categories = await _categoryService.GetAll(false, false);
                Categories = new ObservableCollection<NameDescriptionDto?>(categories);
            }

            var models = await _shippingScheduleService.LoadScheduleItems(orderIds, false);

            foreach (var model in models)
            {
                // Each row view model is resolved from the container and initialized before it
                // receives its parent and model.
                var viewModel = DependencyLocatorBase.DependencyContainer
                    .Resolve<ShipOrderScheduleViewItemsDetailedPanelItemViewModel>();
                await viewModel.Initialize();
                viewModel.ParentViewModel = this;
                viewModel.Model = model;
                orderItems.Add(viewModel);
            }
        }
        finally
        {
            // Busy state ends before the view is built, also when a load above fails.
            Wait(false);
        }
        // The view is built only after the busy state ends. GetDefaultView returns the shared
        // default view for this collection, and the filter is attached before RefreshView computes
        // the first sums.
        Items = new ObservableRangeCollection<ShipOrderScheduleViewItemsDetailedPanelItemViewModel>(orderItems);
        ItemsView = CollectionViewSource.GetDefaultView(Items);
        ItemsView.Filter = FilterItems;
        RefreshView();
        _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
        _timer.Tick += OnTimerTick;
        _timer.Start();
    }

    /// <summary>
    /// True only when at least one row is selected and every selected row can be picked; three
    /// selected rows with one unpickable give false.
    /// </summary>
    protected override bool CanSave()
    {
        var selected = _items?.Where(x => x.Selected).ToArray();
        if (selected?.Any() == true)
        {
            return selected.All(x => x.CanPick);
        }

        return false;
    }

    protected override async Task Save()
    {
        // Works over the whole item list, not the filtered view, so selected rows hidden by the
        // filter are still included.
        if (_items?.Any() != true)
        {
            return;
        }

        var categories = new List<NameDto>();
        // Rows sharing a model id are merged into one pick request.
        var groups = from item in _items.Where(x => x.Selected && x.CanPick)
            group item by item.Model.Id;
        List<ShipOrderScheduleItemDto> itemsToCreate = new();
        foreach (var group in groups)
        {
            // A group goes through if any of its rows has available quantity, and the sums then
            // cover every row; rows with available 0 and 5 and quantity 3 and 4 give AvailableQty
            // 5 and Qty 7.
            var availableItems = group.Where(x => x.AvailableQty > 0).ToArray();
            if (availableItems.Any() == true)
            {
                itemsToCreate.Add(new ShipOrderScheduleItemDto
                {
                    ShipOrder = group.First().Model.ShipOrder,
                    AvailableQty = group.Sum(x => x.AvailableQty),
                    Qty = group.Sum(x => x.Qty),
                    LotId = group.First().Model.LotId,
                    PickedStatus = group.First().Model.ShipOrderItemPickedStatus,
                    Item = group.First().Model,
                    ShipOrderItemIds = group.SelectMany(x => x.Model.ShipOrderItemIds).ToList()
                });

                // Categories come only from the first row of each group.
                categories.AddRange(group.First().Categories);
            }
        }

        List<long> orderIds = new();
        foreach (var model in itemsToCreate)
        {
            // Groups with no item ids are not sent to picking and add nothing to the status
            // update.
            if (model.ShipOrderItemIds?.Any() == true)
            {
                orderIds.AddRange(model.ShipOrderItemIds);
                await _shippingScheduleService.AddToPick(model);
            }
        }

        // Statuses are updated once, after every AddToPick call has finished, using the ids
        // gathered above.
        await _shippingScheduleService.UpdateShipOrderStatusesForOrdersInList(new List<long>(orderIds));
        // Removes repeated categories by id and orders them by id, keeping the first entry of
        // each.
        IEnumerable<NameDto> groupCategories = from category in categories
            group category by category.Id
            into categoryGroup
            orderby categoryGroup.Key
            select categoryGroup.First();
        // Ids 7 "Frozen" and 2 "Dry" give "Ready/Hot - Dry | Frozen"; with no categories the name
        // is "Ready/Hot - ".
        var categoryNames = string.Join(" | ", groupCategories.Select(c => c.Name).ToList());
        var groupName = !string.IsNullOrEmpty(categoryNames)
            ? $"Ready/Hot - {categoryNames}"
            : "Ready/Hot - ";
        var groupModel = new PickOrderGroupDto()
        {
            Name = groupName,
            GroupType = PickOrderGroupType.ReadyHot,
            Comment = DetailedGroupComment,
            CategoryIds = groupCategories.Select(c => c.Id).ToList()
        };
        // The panel window is closed first, then navigation opens with the unsaved group model,
        // which carries the comment entered here.
        await NavigationManager.CloseActiveWindow();
        _navigationExplorer.Navigate(groupModel);
    }


    #region Postprocessing

    /// <summary>
    /// Reapplies the filter, then sums Qty and AvailableQty over the visible rows; with no view
    /// both sums become 0.
    /// </summary>
    private void RefreshView()
    {
        _itemsView?.Refresh();
        var items = _itemsView?.Cast<ShipOrderScheduleViewItemsDetailedPanelItemViewModel>().ToList();
        SumQty = items?.Sum(x => x.Qty) ?? 0;
        SumAvailableQty = items?.Sum(x => x.AvailableQty) ?? 0;
    }


    /// <summary>
    /// Checks run in order: category match, then picked status, then readiness. A row must pass the
    /// first two and match an enabled readiness flag; with both ShowReady and ShowNotReady off,
    /// every row is hidden.
    /// </summary>
    private bool FilterItems(object obj)
    {
        if (obj is ShipOrderScheduleViewItemsDetailedPanelItemViewModel viewModel)
        {
            // With any category selected, a row is hidden when none of its categories matches one
            // by id; a row with no categories is always hidden then, since All over an empty list
            // is true.
            if (SelectedCategories?.Count > 0 && viewModel.Categories.All(x =>
                    SelectedCategories.FirstOrDefault(c => c?.Id == x?.Id) == null))
            {
                return false;
            }

            if (!ShowPicked)
            {
                if (viewModel.PickedStatus == PickedStatus.Picked)
                {
                    return false;
                }
            }

            if (ShowNotReady && !viewModel.CanPick)
            {
                return true;
            }

            if (ShowReady && viewModel.CanPick)
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    #region Operations

    private bool CanPrintReport(BaseChildControl? window)
    {
        return _itemsView?.IsEmpty == false;
    }

    /// <summary>
    /// Prints the models of the visible rows, titled with the joined order numbers, along with
    /// totals recomputed from those same rows.
    /// </summary>
    private async void PrintReport(BaseChildControl? window)
    {
        if (_itemsView?.IsEmpty == false)
        {
            var items = _itemsView?.Cast<ShipOrderScheduleViewItemsDetailedPanelItemViewModel>().ToList();
            PrintReportOptions? options = new PrintReportOptions
            {
                CanEditReport = true,
                CanSavePrinterSettings = true,
                WindowName = "ShipOrderScheduleItemsPanelReport",
                WindowTitle = OrderName
            };
            // An empty string is passed when no hosting control is given.
            await _shipOrderPrintService.PrintDetailedReport(items?.Select(x => x.Model).ToList(), OrderName, options,
                window?.Uid ?? string.Empty, items?.Sum(x => x.Qty), items?.Sum(x => x.AvailableQty));
        }
    }

    private void ClearFilter()
    {
        // Clearing in place bypasses the setter, so the view is refreshed explicitly here.
        SelectedCategories?.Clear();
        RefreshView();
    }

    private void StopTimer()
    {
        _timer?.Stop();
        _timer = null;
    }

    /// <summary>
    /// Stops the timer first so the work runs once. If the parent is still alive, its selection is
    /// marked as read and the ship order ids of every loaded row, hidden or not, are sent to the
    /// service without waiting for the result.
    /// </summary>
    private void OnTimerTick(object? sender, EventArgs e)
    {
        StopTimer();
        if (ParentViewModel != null)
        {
            ParentViewModel.MarkSelectedAsRead();
            var shipOrderIds = _items!
                .Where(x => x.Model.ShipOrderIds?.Count > 0)
                .SelectMany(x => x.Model.ShipOrderIds!.Select(c => c!.Value))
                .ToList();
            _shipOrderService.MarkAsRead(shipOrderIds).Forget();
        }
    }
    #endregion
}
