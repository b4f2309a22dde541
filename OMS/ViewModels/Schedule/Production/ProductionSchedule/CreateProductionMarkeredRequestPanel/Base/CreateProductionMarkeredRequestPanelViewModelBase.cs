/*
 * Backs a panel where the user picks a dimension category, checks dimension values and fills a
 * grid of request rows, which can then be validated for saving or removed. InitData seeds the grid
 * with placeholder rows. When input is given, it starts RefreshByGroup in the background to put
 * the passed items on top and restore the chosen category with its dimensions. Choosing a category
 * loads its dimensions ordered by Order, and checking a value makes every later-ordered dimension
 * re-filter its values. The load command fills placeholder rows before it appends new ones.
 * Checked rows and the grid's current row feed the save and delete rules through GetSelectedItems.
 * Derived panels supply the display mode, tab grouping and availability update, and they hook in
 * after a category is set or rows are added.
 */
#region

using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.ItemSetItem;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Remote.Services.Production;
using OMS.Remote.Services.Schedule.Common;
using OMS.Schedule.Common.Models.Enums;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dimensions;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Helpers;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Schedule.Production.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base.Models;

#endregion

namespace OMS.ViewModels.Schedule.Production.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base;

/// <summary>
/// Модель представления панели создания разметочной заявки.
/// </summary>
public abstract class CreateProductionMarkeredRequestPanelViewModelBase<TItem> : DetailedPanelViewModel<CreateProductionMarkeredRequestPanelInputModel>, ICreateProductionMarkeredRequestPanelViewModelBase
    where TItem : CreateProductionMarkeredRequestViewModelBase
{
    #region Поля

    /// <summary>
    /// Провайдер настроек компании.
    /// </summary>
    private readonly CompanySettingsProvider _companySettingsProvider;

    /// <summary>
    /// Количество пустых строк.
    /// </summary>
    private const int EmptyItemsCount = 35;

    protected const string DimensionColumnCellTemplateName = "DimensionColumnCellTemplate";
    protected const string DimensionReadOnlyColumnCellTemplate = "DimensionReadOnlyColumnCellTemplate";
    protected const string DimensionColumnHeaderTemplateName = "DimensionColumnHeaderTemplate";

    /// <summary>
    /// Родительская вью-модель.
    /// </summary>
    private WeakReferenceEx<IContainsMarkerDetailedPanel> _parentViewModel;

    /// <summary>
    /// Выделить все.
    /// </summary>
    private bool _selectAll;

    /// <summary>
    /// Коллекция позиций разметочной заявки.
    /// </summary>
    private ObservableRangeCollection<TItem> _items;

    /// <summary>
    /// Выбранная категория размерностей.
    /// </summary>
    private NameDescriptionDto _selectedItemSet;

    /// <summary>
    /// Коллекция категорий размерностей.
    /// </summary>
    private ObservableRangeCollection<NameDescriptionDto> _itemSets;

    /// <summary>
    /// Вью-модель групп размерностей.
    /// </summary>
    private List<DimensionViewModel<CreateProductionMarkeredRequestPanelViewModelBase<TItem>, TItem>> _dimensions;

    /// <summary>
    /// Текущий выбранный элемент. Не зависит от выбора CheckBox.
    /// </summary>
    private TItem _selectedItem;

    /// <summary>
    /// Выбранная вкладка.
    /// </summary>
    private CreateProductionMarkeredRequestTabs _selectedTab;

    /// <summary>
    ///  Id позиции с которой открыли визард для создания заявки.
    /// </summary>
    protected Guid? OrderItemUniqueIdentifier;

    #endregion

    #region Свойства

    /// <summary>
    /// Режим отображения.
    /// </summary>
    public abstract CreateProductionMarkeredRequestDisplayMode DisplayMode { get; }

    #endregion

    #region Конструкторы

    /// <summary>
    /// Keeps the services for later calls; only the company settings provider stays private, and
    /// the others are exposed to derived panels.
    /// </summary>
    protected CreateProductionMarkeredRequestPanelViewModelBase(IValidationManager validationManager,
        ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService,
        DimensionService dimensionService,
        MarkerService markerService,
        MessageDialog messageDialog,
        ProductionRequestService productionRequestService,
        CreateProductionMarkeredRequestReportHelper reportHelper,
        ScheduleService scheduleService,
        WorkOrderService workOrderService,
        CompanySettingsProvider companySettingsProvider)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _companySettingsProvider = companySettingsProvider;
        ItemService = itemService;
        DimensionService = dimensionService;
        MarkerService = markerService;
        MessageDialog = messageDialog;
        ProductionRequestService = productionRequestService;
        ReportHelper = reportHelper;
        ScheduleService = scheduleService;
        WorkOrderService = workOrderService;
    }

    #endregion

    #region Сервисы

    protected ItemService ItemService { get; }

    protected DimensionService DimensionService { get; }

    protected MarkerService MarkerService { get; }

    protected MessageDialog MessageDialog { get; }

    protected ProductionRequestService ProductionRequestService { get; }
    protected CreateProductionMarkeredRequestReportHelper ReportHelper { get; }
    protected ScheduleService ScheduleService { get; }
    protected WorkOrderService WorkOrderService { get; }

    #endregion

    #region Команды

    /// <summary>
    /// Команда "Загрузить категории размерностей".
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchItemSetsCommand =>
        GetAsyncCommand(() => SearchItemSetsCommand, SearchItemSets);

    /// <summary>
    /// Команда "Загрузить позиции разметочной заявки".
    /// </summary>
    public SimpleAsyncDelegateCommand AddItemsCommand => GetAsyncCommand(() => AddItemsCommand, AddItems,
        CanAddItems);

    /// <summary>
    /// Команда "Удалить позиции разметочной заявки".
    /// </summary>
    public DelegateCommand DeleteItemCommand => GetCommand(() => DeleteItemCommand, DeleteItem,
        CanDeleteItem);

    /// <summary>
    /// Команда "Очистить фильтры".
    /// </summary>
    public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, ClearFilter);

    /// <summary>
    /// Команда "Снять выделение позиций".
    /// </summary>
    public DelegateCommand UncheckAllDimensionValuesCommand => GetCommand(() => UncheckAllDimensionValuesCommand, UncheckAllDimensionValues);

    #endregion

    #region Интерфейс ICreateProductionMarkeredRequestPanelViewModelBase

    /// <summary>
    /// Обновить доступность в ОП.
    /// </summary>
    public abstract Task UpdateInventoryAvailability();

    /// <summary>
    /// Родительская вью-модель.
    /// </summary>
    public IContainsMarkerDetailedPanel ParentViewModel
    {
        // Null until a parent is assigned, and null again once the parent has been collected,
        // because only a weak reference is held; callers must handle a null result.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<IContainsMarkerDetailedPanel>(value);
    }

    /// <summary>
    /// Выбранная вкладка.
    /// </summary>
    public CreateProductionMarkeredRequestTabs SelectedTab { get => _selectedTab; set { if (SetProperty(() => SelectedTab, ref _selectedTab, value)) GroupItems(); } }

    #endregion

    #region IViewModelBase

    /// <summary>
    /// Выделить все.
    /// </summary>
    public bool SelectAll => _selectAll;

    /// <summary>
    /// Выбранная категория размерностей.
    /// </summary>
    public NameDescriptionDto SelectedItemSet
    {
        get => _selectedItemSet;
        set
        {
            _selectedItemSet = value;
            RaisePropertyChanged(() => SelectedItemSet);
            // A null value only publishes the change, so Dimensions keep their last list and
            // AfterSetItemAction is not run. A non-null value runs the hook first and then reloads
            // dimensions without awaiting, so Dimensions may still hold the previous category's
            // list right after the setter returns.
            if (value != null)
            {
                AfterSetItemAction();
                UpdateDimensions().Forget();
            }
        }
    }

    /// <summary>
    /// Коллекция категорий размерностей.
    /// </summary>
    public ObservableRangeCollection<NameDescriptionDto> ItemSets
    {
        get => _itemSets;
        set
        {
            _itemSets = value;
            RaisePropertyChanged(() => ItemSets);
        }
    }

    /// <summary>
    /// Вью-модели групп размерностей.
    /// </summary>
    public List<DimensionViewModel<CreateProductionMarkeredRequestPanelViewModelBase<TItem>, TItem>> Dimensions
    {
        get => _dimensions;
        set
        {
            _dimensions = value;
            RaisePropertyChanged(() => Dimensions);
        }
    }

    /// <summary>
    /// Показывать связанные позиции.
    /// </summary>
    public bool ShowRelatedItems { get; set; }

    /// <summary>
    /// Коллекция позиций разметочной заявки.
    /// </summary>
    public ObservableRangeCollection<TItem> Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    /// <summary>
    /// Текущий выбранный элемент. Не зависит от выбора CheckBox.
    /// </summary>
    public TItem SelectedItem => _selectedItem;

    /// <summary>
    /// Обработка изменения выделенных строк.
    /// </summary>
    public void SelectionChanged()
    {
        // True when every non-empty row is checked; with only placeholder rows, All over an empty
        // sequence gives true. Placeholder rows never affect the result.
        _selectAll = Items.Where(x => !x.IsEmptyItem).All(x => x.Selected);

        RaisePropertyChanged(() => SelectAll, false, true);
        // Re-queries can-execute so the save, delete and load commands follow the new selection.
        RaiseCanExecuteChanged();
    }

    public Task ItemChanged()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Изменение выбранной размерности.
    /// </summary>
    public virtual void OnDimensionSelectionChanged(DimensionValueDto model, bool selected)
    {
        if (model == null)
        {
            return;
        }

        // Finds the dimension that owns the changed value by the value's id. Only dimensions with
        // a greater Order than that one are re-filtered, so a change never affects earlier
        // dimensions.
        var child = Dimensions?.FirstOrDefault(x => x.Parameters.Any(c => c.Model.Id == model.Id));
        if (child != null)
        {
            RefreshDimensionValues(child);
        }

        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Изменение типа выбранной размерности.
    /// </summary>
    public virtual void OnDimensionTypeSelectionChanged(DimensionDto model, bool selected)
    {
        if (model == null)
        {
            return;
        }

        // Matches the dimension itself by id, whereas the value handler searches each dimension's
        // parameters.
        var child = Dimensions.FirstOrDefault(x => x.Model.Id == model.Id);
        if (child != null)
        {
            RefreshDimensionValues(child);
        }

        RaiseCanExecuteChanged();
    }

    #endregion

    protected virtual void AfterSetDimensionsAction()
    {
    }

    protected virtual void AfterAddItemsAction()
    {
    }

    #region Команды

    /// <summary>
    /// Called whenever SelectedTab actually changes, and after RefreshByGroup restores a category.
    /// </summary>
    protected abstract void GroupItems(bool force = true);

    /// <summary>
    /// Receives the input model's DefaultTab, or null when InitData gets no model.
    /// </summary>
    protected abstract void SelectDefaultTab(CreateProductionMarkeredRequestTabs? value);

    #endregion

    #region Методы

    #region DetailedPanelViewModel<CreateProductionMarkeredRequestPanelInputModel>

    protected override void ClearDataInternal()
    {
        // Clearing the category this way leaves Dimensions as they are. Items becomes null, which
        // GetSelectedItems and CanDeleteItem handle by returning nothing.
        SelectedItemSet = null;
        RaisePropertyChanged(nameof(SelectedItemSet));
        Items = null;
    }

    protected override async Task InitData(object param)
    {
        var model = param as CreateProductionMarkeredRequestPanelInputModel;

        if (DisplayMode == CreateProductionMarkeredRequestDisplayMode.Default)
        {
            // The company-wide setting is read only in the default display mode; other modes keep
            // the current ShowRelatedItems, which decides whether loads include items not flagged
            // for markered requests.
            ShowRelatedItems = (await _companySettingsProvider.Get()).ShowRelatedItemsOnWizardPanel;
            RaisePropertyChanged(() => ShowRelatedItems);
        }

        var emptyList = new List<TItem>();
        // Fills the grid with 35 placeholder rows that AddItemsInternal later reuses; each row
        // gets this panel as its parent first.
        for (var i = 0; i < EmptyItemsCount; i++)
        {
            var vm = DependencyLocatorBase.Initialize<TItem>();
            vm.ParentViewModel = this;
            emptyList.Add(vm);
        }

        Items = new ObservableRangeCollection<TItem>(emptyList);

        SelectDefaultTab(model?.DefaultTab);

        OrderItemUniqueIdentifier = model?.ItemUniqueIdentifier;

        // Not awaited, so InitData returns with only placeholder rows, and the passed items and
        // category appear when the background load finishes.
        RefreshByGroup(model).Forget();
    }

    private async Task RefreshByGroup(CreateProductionMarkeredRequestPanelInputModel model)
    {
        if (model == null)
        {
            return;
        }

        #region Добавление позиций, которые не равны null

        if (model.Items?.Count > 0)
        {
            // Entries without an Id are skipped, and the remaining ids are fetched in one request
            // with no paging limit.
            var itemIds = model.Items.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            var items = await ItemService.SearchItemSetItems(new ItemSetItemFilter
            {
                Ids = itemIds,
                Skip = 0,
                Take = int.MaxValue
            });

            var nullableVms = new List<TItem>();
            // Rows are built in the input order, not the service's order, and ids the service did
            // not return are dropped. Qty and the disabled flag come from the input entry, and
            // SetItem is not awaited.
            foreach (var item in model.Items.Where(x => x.Id.HasValue))
            {
                var nextItem = items.FirstOrDefault(x => x.Id == item.Id);
                if (nextItem != null)
                {
                    var vm = DependencyLocatorBase.Initialize<TItem>();
                    vm.ParentViewModel = this;
                    vm.SetItem(nextItem, false, item.IsDisabled).Forget();
                    vm.Qty = item.Qty;
                    vm.IsEmptyItem = false;
                    nullableVms.Add(vm);
                }
            }

            if (nullableVms.Count > 0)
            {
                // Inserted at index 0 so the passed items sit above the placeholder rows.
                Items.InsertRange(nullableVms, 0);
            }
        }

        #endregion

        if (model.SelectedItemSetId.HasValue)
        {
            // Looks up only the one category named by CurrentId.
            var setItems = await ItemService.SearchItemSets(new NameFilter
            {
                CurrentId = model.SelectedItemSetId,
                Skip = 0,
                Take = 1
            });
            // Writes the field directly instead of going through the setter. This lets the
            // dimensions load be awaited here with the passed DimensionGroup, rather than started
            // unawaited with none, and GroupItems runs only after the dimensions exist.
            _selectedItemSet = setItems.FirstOrDefault();
            RaisePropertyChanged(() => SelectedItemSet);

            AfterSetItemAction();
            await UpdateDimensions(model.DimensionGroup);

            GroupItems();
        }
    }

    /// <summary>
    /// Проверка возможности сохранения.
    /// </summary>
    protected override bool CanSave()
    {
        // When no row is checked, every non-empty row is used. Saving therefore needs at least one
        // non-empty row, and every chosen row must validate as Successful. Example: no checks and
        // two filled rows, one of them invalid, gives false.
        var selectedItems = GetSelectedItems(false, true, out _);

        if (selectedItems.Count > 0)
        {
            return selectedItems.All(x => x.Validate() == ValidationResult.Successful);
        }

        return false;
    }

    #endregion

    /// <summary>
    /// Загрузить категории размерностей.
    /// </summary>
    private async Task<bool> SearchItemSets(SearchFilterModel filter)
    {
        IList<NameDescriptionDto> itemSets;
        // The planning structure mode searches assembly categories; every other mode searches
        // ordinary ones.
        if (DisplayMode == CreateProductionMarkeredRequestDisplayMode.PlanningStructureBoms)
        {
            itemSets = await ItemService.SearchAssemblyItemSets(filter.GetNameFilter());
        }
        else
        {
            itemSets = await ItemService.SearchItemSets(filter.GetNameFilter());
        }

        // The first page replaces the list and later pages append to it, which relies on an
        // earlier first-page call having created ItemSets. The result is true when this page
        // returned anything.
        if (filter.Skip == 0)
        {
            ItemSets = new ObservableRangeCollection<NameDescriptionDto>(itemSets);
        }
        else
        {
            ItemSets.AddRange(itemSets);
        }

        return itemSets.Any();
    }

    /// <summary>
    /// Обновить размерности.
    /// </summary>
    /// <param name="dimensionGroup"></param>
    private async Task UpdateDimensions(DimensionGroupModel dimensionGroup = null)
    {
        // With no category, the dimensions become an empty list rather than null.
        if (SelectedItemSet == null)
        {
            Dimensions = new List<DimensionViewModel<CreateProductionMarkeredRequestPanelViewModelBase<TItem>, TItem>>();
            return;
        }

        // Id.Value requires the selected category to carry an id.
        var dimensions = await DimensionService.LoadItemDimensions(SelectedItemSet.Id.Value);

        // Ordered by Order so index 0 is the lowest-ordered dimension; SortItems and
        // RefreshDimensionValues both depend on this order. Each view model is initialised with
        // the passed group, which is null when this is called from the SelectedItemSet setter.
        Dimensions = dimensions.OrderBy(x => x.Order)
            .Select(x =>
            {
                var vm = DependencyLocatorBase
                .Resolve<DimensionViewModel<CreateProductionMarkeredRequestPanelViewModelBase<TItem>, TItem>>();
                vm.ParentViewModel = this;
                vm.Model = x;
                vm.Initialize(dimensionGroup);
                return vm;
            }).ToList();
    }


    protected virtual void AfterSetItemAction()
    {
    }

    /// <summary>
    /// Загрузить позиции разметочной заявки.
    /// </summary>
    private async Task AddItems()
    {
        // Loads every item of the category with no dimension filter and no sorting, filling
        // placeholders. Example: with 35 placeholders and 40 items, the 35 existing rows are
        // filled in place, the first item going into the last placeholder, and 5 new rows are
        // created.
        var itemsListApi = await AddItemsInternal(null, false, false);
        // Only when nothing was filled and no row holds an item are the placeholders cleared,
        // leaving an empty grid.
        if (Items.FirstOrDefault(x => !x.IsEmptyItem) == null)
        {
            Items.Clear();
        }

        // Filled placeholders are already in Items, so only the newly created rows are appended.
        Items.AddRange(itemsListApi.Where(x => !Items.Contains(x)).ToList());

        AfterAddItemsAction();
    }

    /// <summary>
    /// Загрузить позиции разметочной заявки.
    /// </summary>
    protected async Task<IList<TItem>> AddItemsInternal(IList<ShortDimensionFilterModel> dimensions, bool needAdd, bool needSorting)
    {
        // With ShowRelatedItems off, the search is limited to items flagged for markered requests;
        // with it on, that flag is not filtered. SelectedItemSet must be set, since its Id.Value
        // is read.
        var items = await ItemService.SearchItemSetItems(new ItemSetItemFilter
        {
            ItemSetIds = new[] { SelectedItemSet.Id.Value },
            Dimensions = dimensions,
            IsShowInMarkeredRequests = ShowRelatedItems ? null : true,
            Skip = 0,
            Take = int.MaxValue
        });

        // Sorting follows the current dimension checks; see SortItems.
        if (needSorting)
        {
            items = SortItems(items);
        }
        var itemsListApi = new List<TItem>();

        foreach (var item in items)
        {
            //Добавление позиции если SetItem != null, создаем позиции перед которыми имеются пустые ячейки.

            if (needAdd)
            {
                // In add mode, an item already shown in any row is skipped, so repeated loads do
                // not duplicate rows.
                if (Items.Any(x => x.SelectedItem?.Id == item.Id))
                {
                    continue;
                }
            }


            // Takes the last remaining placeholder. A filled row is marked non-empty right after,
            // so the next item gets the placeholder above it. In add mode, when no placeholder
            // remains, the item is dropped instead of getting a new row.
            var emptyItem = Items.LastOrDefault(x => x.IsEmptyItem);
            if (emptyItem == null && !needAdd)
            {
                emptyItem = DependencyLocatorBase.Initialize<TItem>();
                emptyItem.ParentViewModel = this;
            }

            if (emptyItem != null)
            {
                // SetItem is not awaited, so the row may still be loading its data when the list
                // is returned.
                emptyItem.SetItem(item).Forget();
                emptyItem.IsEmptyItem = false;
                itemsListApi.Add(emptyItem);
            }
        }

        return itemsListApi;
    }


    /// <summary>
    /// Обновить зависимые группы.
    /// </summary>
    /// <param name="dimension"></param>
    protected virtual void RefreshDimensionValues(
        DimensionViewModel<CreateProductionMarkeredRequestPanelViewModelBase<TItem>, TItem> dimension)
    {
        // Example: a change in the dimension with Order 1 re-filters those with Order 2 and 3, and
        // each re-filter runs unawaited.
        foreach (var child in Dimensions.Where(x => x.Model.Order > dimension.Model.Order))
        {
            child.FilterParametersAsync().Forget();
        }
    }

    /// <summary>
    /// Удаление наборов размерностей.
    /// </summary>
    protected virtual void ClearFilter()
    {
        // Only the category is cleared; dimensions and rows stay as they are.
        SelectedItemSet = null;
    }

    /// <summary>
    /// Сортировка позиций с учетом генерации размерностей.
    /// </summary>
    private IList<ItemSetItemDto> SortItems(IList<ItemSetItemDto> items)
    {
        // With zero or one dimension, the items keep the service's order.
        if (Dimensions == null ||
            Dimensions.Count <= 1)
        {
            return items;
        }

        // Builds every combination of value ids, with one array slot per dimension. Each dimension
        // contributes its checked values, or all its values when none is checked.
        var result = new List<long?[]>();

        for (var i = 1; i < Dimensions.Count; i++)
        {
            var dims = Dimensions[i].Parameters.Any(x => x.Selected)
                ? Dimensions[i].Parameters.Where(x => x.Selected).ToList()
                : Dimensions[i].Parameters;
            // The second dimension seeds one array per value; slot 0 stays null until the first
            // dimension is applied at the end.
            if (i == 1)
            {
                foreach (var parameter in dims)
                {
                    var structure = new long?[Dimensions.Count];

                    structure[i] = parameter.Model.Id;
                    result.Add(structure);
                }
            }
            else
            {
                // Each existing array is expanded in place into one copy per value of this
                // dimension. Example: arrays [A] and [B] with values X and Y become [A,X], [A,Y],
                // [B,X], [B,Y]. Here m times the value count is the position of array m after the
                // earlier expansions.
                var resultCount = result.Count;
                for (var m = 0; m < resultCount; m++)
                {
                    for (var j = 0; j < dims.Count; j++)
                    {
                        if (j == 0)
                        {
                            result[m * dims.Count][i] = dims[j].Model.Id;
                        }
                        else
                        {
                            var struct2 = result[m * dims.Count].ToArray();
                            struct2[i] = dims[j].Model.Id;

                            result.Insert(m * dims.Count + j, struct2);
                        }
                    }
                }
            }
        }

        var param =
            Dimensions[0].Parameters.Any(x => x.Selected)
                ? Dimensions[0].Parameters.Where(x => x.Selected).ToList()
                : Dimensions[0].Parameters;
        // The first dimension is applied last, over a snapshot, because new arrays are inserted
        // during the loop. Each copy is inserted at the current position of its source array, so
        // for values P and Q the Q array lands just ahead of the P array.
        foreach (var structure in result.ToList())
        {
            for (var i = 0; i < param.Count; i++)
            {
                if (i == 0)
                {
                    structure[0] = param[i].Model.Id;
                }
                else
                {
                    var index = result.IndexOf(structure);
                    var newStruct = structure.ToArray();
                    newStruct[0] = param[i].Model.Id;
                    result.Insert(index, newStruct);
                }
            }
        }

        // Items are emitted in combination order. An item is taken when every id in its
        // comma-separated DimensionIdsString appears in the combination. An item matching no
        // combination is left out, and one matching several is added once per match.
        var list = new List<ItemSetItemDto>();
        foreach (var res in result)
        {
            foreach (var item in items)
            {
                var dimIds = item.DimensionIdsString.Split(',').Select(x => Convert.ToInt64(x)).ToList();

                var isChecked = true;
                foreach (var dimId in dimIds)
                {
                    if (!res.Contains(dimId))
                    {
                        isChecked = false;
                        break;
                    }
                }

                if (isChecked)
                {
                    list.Add(item);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Можно ли выполнить загрузку.
    /// </summary>
    private bool CanAddItems()
    {
        // Loading needs a category and at least one checked value in any dimension.
        return SelectedItemSet != null
            && Dimensions?.Where(x => x.Parameters?.Count > 0).SelectMany(x => x.Parameters).Count(x => x.Selected) > 0;
    }

    /// <summary>
    /// Удаление позиций разметочной заявки.
    /// </summary>
    private void DeleteItem()
    {
        // Removes the checked rows, or the grid's current row when none is checked.
        var selectedItems = GetSelectedItems(true, false, out _);

        Items.RemoveRange(selectedItems);
    }

    /// <summary>
    /// Проверка возможности удаления.
    /// </summary>
    private bool CanDeleteItem()
    {
        if (Items == null)
        {
            return false;
        }

        // Applies the same selection rule as DeleteItem, so the command is enabled only when that
        // rule yields at least one row.
        return GetSelectedItems(true, false, out _).Count > 0;
    }

    /// <summary>
    /// Получить выбранные элементы.
    /// </summary>
    /// <param name="addGridSelection">Выбрать текущую строку в гриде.</param>
    /// <param name="selectAllByDefault">Выбрать все строки в гриде в случае отсутствия выбранных.</param>
    /// <param name="wasEmpty">Была выбрана автоматически.</param>
    /// <returns></returns>
    private IList<TItem> GetSelectedItems(bool addGridSelection, bool selectAllByDefault, out bool wasEmpty)
    {
        // wasEmpty reports that no row was checked, whichever fallback is then applied. With
        // selectAllByDefault, every non-empty row is returned; otherwise, when addGridSelection is
        // set, the grid's current row is returned.
        wasEmpty = false;

        if (Items == null)
        {
            return new List<TItem>();
        }

        var selectedItems = Items.Where(x => !x.IsEmptyItem && x.Selected).ToList();
        if (selectedItems.Count == 0)
        {
            wasEmpty = true;
            if (selectAllByDefault)
            {
                selectedItems.AddRange(Items.Where(x => !x.IsEmptyItem).ToList());
            }
            else
            {
                if (addGridSelection && SelectedItem != null)
                {
                    selectedItems.Add(SelectedItem);
                }
            }
        }

        return selectedItems;
    }

    private void UncheckAllDimensionValues()
    {
        // The checked values are copied to a list first, since unchecking them changes what a
        // Selected filter would yield.
        var selectedParameters = new List<DimensionParameterViewModel<CreateProductionMarkeredRequestPanelViewModelBase<TItem>, TItem>>();
        if (Dimensions is not null)
        {
            selectedParameters = Dimensions
                .Select(x => x.Parameters.Where(c => c.Selected))
                .SelectMany(x=>x)
                .ToList();
        }
        
        // Every value is unchecked before any change notification runs, so each notification sees
        // all values already cleared.
        foreach (var parameter in selectedParameters)
        {
            parameter.ChangeSelected(false, false);
        }

        foreach (var parameter in selectedParameters)
        {
            parameter.OnDimensionSelectionChanged();
        }
    }
    #endregion
}
