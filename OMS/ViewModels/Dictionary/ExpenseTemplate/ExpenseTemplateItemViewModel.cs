/*
 * Backs one row of an expense template editor: the row's quantity and chosen selling item live on
 * Model, and every successful property change asks the parent editor to re-query its commands. The
 * search command fills Items page by page from the item service. The add command opens the item
 * edit dialog and selects the item that was created. When an item is picked on the blank row
 * (IsEmptyItem), the row becomes a real line and the parent is asked to append a fresh blank row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.ExpenseTemplate;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Base.Filter;
using OMS.Resources;

namespace OMS.ViewModels.Dictionary.ExpenseTemplate;

public partial class ExpenseTemplateItemViewModel : EditViewModel<ExpenseTemplateItemDto>
{
    #region Fields

    private ObservableRangeCollection<SellingItemModel> _items;
    private bool _isEmptyItem;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ItemService _itemService;
    private readonly ViewParams _viewParams;
    /// <summary>
    /// Read through ParentViewModel, which returns null until a parent has been assigned.
    /// </summary>
    private WeakReferenceEx<ExpenseTemplateEditViewModel> _parentViewModel;

    #endregion

    #region Properties

    public DelegateCommand AddNewItemOrderCommand
    {
        get { return GetCommand(() => AddNewItemOrderCommand, AddNewItem); }
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand
    {
        get { return GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByName); }
    }

    public ExpenseTemplateEditViewModel ParentViewModel
    {
        get { return _parentViewModel?.Target; }
        set { _parentViewModel = new WeakReferenceEx<ExpenseTemplateEditViewModel>(value); }
    }

    /// <summary>
    /// The required rule names IsEmptyItem as its disabling property. The numeric rule sets a
    /// minimum of 0.001, so a quantity of 0 or a negative value gets the message.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem))]
    [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "The quantity should be greater than zero")]
    public virtual decimal? Qty
    {
        get { return Model.Qty; }
        set { SetProperty(() => Qty, () => Model.Qty, Model, value); }
    }

    public ObservableRangeCollection<SellingItemModel> Items
    {
        get { return _items; }
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    /// <summary>
    /// Like Qty, this required rule is tied to IsEmptyItem, so the blank row does not have to have
    /// an item chosen.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem))]
    public SellingItemModel SelectedItem
    {
        get { return Model.Item; }
        set { SetItem(value); }
    }

    public string Description
    {
        get { return SelectedItem?.Description; }
    }

    public UnitOfMeasureDto UnitOfMeasure
    {
        get { return SelectedItem?.UnitOfMeasure; }
    }

    public bool IsEmptyItem
    {
        get { return _isEmptyItem; }
        set { SetProperty(() => IsEmptyItem, ref _isEmptyItem, value); }
    }

    #endregion

    #region Constructors
    public ExpenseTemplateItemViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        ViewParams viewParams,
        NavigationExplorer navigationExplorer,
        Messenger messenger,
        ItemService itemService
    ) : base(validationManager, viewParams, navigationManager, messenger)
        {
        _viewParams = viewParams;
        _navigationExplorer = navigationExplorer;
        _itemService = itemService;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Sets the chosen item on the model; Description and UnitOfMeasure are read from it. A row
    /// picked from the trailing blank row becomes a line, and a new blank row follows it.
    /// </summary>
    private void SetItem(SellingItemModel item)
    {
        // This goes through the override below, so a changed item also notifies the parent before
        // the dependent properties are raised.
        if (SetProperty(() => SelectedItem, () => Model.Item, Model, item))
        {
            RaisePropertyChanged(() => Description);
            RaisePropertyChanged(() => UnitOfMeasure);
            if (IsEmptyItem)
            {
                IsEmptyItem = false;
                ParentViewModel?.CheckAddNewEmptyOrderItem();
            }
        }
    }

    /// <summary>
    /// The row passes only when neither HasUnhandledErrors nor HasErrors is set.
    /// </summary>
    public bool IsValid()
    {
        if (HasUnhandledErrors)
        {
            return false;
        }
        return !HasErrors;
    }

    protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj,
        object value, bool skipPropertyRaise = false,
        bool skipCanExecuteRaise = false)
    {
        // The base always receives false for skipCanExecuteRaise. The caller's flag only decides
        // whether the parent re-queries its commands, and that happens only when the value
        // actually changed.
        var set = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, false);
        if(set && !skipCanExecuteRaise)
        {
            (ParentViewModel as NotificationObject)?.RaiseCanExecuteChanged();
        }

        return set;
    }

    /// <summary>
    /// A filter with Skip 0 starts a new result list. Any other Skip appends to the current one.
    /// The result reports whether this page returned anything, so a call with Skip 40 that finds
    /// nothing returns false.
    /// </summary>
    private async Task<bool> SearchItemsByName(SearchFilterModel filter)
    {
        var models = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
        {
            UomType = UnitOfMeasureBusinessObjectType.Item,
            IncludeAssemblyItems = true,
        });

        if (filter.Skip == 0)
        {
            Items = new ObservableRangeCollection<SellingItemModel>(models);
        }
        else
        {
            Items.AddRange(models);
        }

        return models.Any();
    }

    /// <summary>
    /// The parent's wait state is switched on before the dialog and switched off after it, whether
    /// or not an item was created.
    /// </summary>
    private async void AddNewItem(string value)
    {
        ParentViewModel.Wait(true);
        // Clearing Id and storing the typed text under AddNewSearch prepares the shared view
        // parameters that the item edit dialog is opened with.
        _viewParams["Id"] = null;
        _viewParams["AddNewSearch"] = value;
        var item = _navigationExplorer.ShowItemEditDialog().GetOutputResult<ItemDto>();
        if (item != null)
        {
            // The created item is reloaded as a selling item with item units. Assigning it through
            // SelectedItem runs SetItem, so a blank row also turns into a line here.
            SelectedItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel() { Ids = new List<long>() { item.Id.Value }, UomType = UnitOfMeasureBusinessObjectType.Item } );
        }

        ParentViewModel.Wait(false);
    }

    #endregion
}
