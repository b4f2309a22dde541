/*
 * Drives a dialog that creates many gift cards at once, with one row view model per card. Qty
 * decides how many rows exist, up to MaxQty. Amount and SelectedWarehouse are pushed into every
 * existing row and copied into each new one, and rows call back into NumberUniqueLocal to find
 * duplicates. GenerateNumbersCommand fills blank row numbers from the server, while SaveCommand
 * sends all rows to BulkCreate and hands the result to the dialog container. An initial Amount and
 * warehouse can come from ViewParams during initialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.SaleOrder.PointOfSale.GiftCards;

public class GiftCardBulkCreateViewModel : ValidationViewModel
{
    #region fields

    private int? _qty;
    private decimal? _amount;

    /// <summary>
    /// ReInitItems replaces this with a new collection, while RemoveItem changes it in place.
    /// </summary>
    private ObservableRangeCollection<GiftCardBulkCreateItemViewModel> _items;

    private GiftCardBulkCreateItemViewModel _selectedItem;

    private WarehouseDto _selectedWarehouse;

    private ObservableRangeCollection<WarehouseDto> _warehouses;

    private SetFocusModel _saveFocusModel;

    private readonly CommandExecutionManager _commandExecutionManager;

    private readonly WarehouseService _warehouseService;

    private readonly GiftCardService _giftCardService;
    
    #endregion
    
    /// <summary>
    /// The upper bound for Qty, used both by the validation rule and by ReInitItems.
    /// </summary>
    public int MaxQty { get; set; } = 1000;

    public GiftCardBulkCreateViewModel(IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        WarehouseService warehouseService,
        GiftCardService giftCardService,
        CommandExecutionManager commandExecutionManager) : base(validationManager, navigationManager, messenger, viewParams)
    {
        _warehouseService = warehouseService;
        _giftCardService = giftCardService;
        _commandExecutionManager = commandExecutionManager;
    }

    #region commands

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);

    public DelegateCommand RemoveItemCommand => GetCommand<GiftCardBulkCreateItemViewModel>(() => RemoveItemCommand, RemoveItem);

    public AsyncDelegateCommand<BaseDialogContent> SaveCommand => GetAsyncCommand<BaseDialogContent>(() => SaveCommand, Save, CanSave);
    public DelegateCommand CloseDialogCommand => GetCommand<BaseDialogContent>(() => CloseDialogCommand, CloseDialog);


    public SimpleAsyncDelegateCommand GenerateNumbersCommand => GetAsyncCommand(() => GenerateNumbersCommand, GenerateNumberAsync, CanGenerateNumber);

    

    #endregion

    #region properties

    /// <summary>
    /// A Qty above MaxQty gets a validation error, and ReInitItems leaves the rows unchanged.
    /// </summary>
    [LessThanOrEqualsNumericRule(OppositeProperty = nameof(MaxQty))]
    public int? Qty
    {
        get => _qty;
        set
        {
            if (SetProperty(() => Qty, ref _qty, value))
            {
                // Rows are rebuilt only when the value actually changed.
                ReInitItems();
            }
        }
    }

    public decimal? Amount
    {
        get => _amount;
        set
        {
            // A value changed after Qty reaches the rows already made.
            if (SetProperty(ref _amount, value, nameof(Amount)))
            {
                foreach (var item in Items ?? Enumerable.Empty<GiftCardBulkCreateItemViewModel>())
                    item.Amount = value;
                // TotalAmount depends on every row's amount, so it is raised here.
                RaisePropertyChanged(() => TotalAmount);
            }
        }
    }

    public WarehouseDto SelectedWarehouse
    {
        get => _selectedWarehouse;
        set
        {
            // Existing rows are updated here, and rows made later copy the value in ReInitItems.
            if (SetProperty(ref _selectedWarehouse, value, nameof(SelectedWarehouse)))
                foreach (var item in Items ?? Enumerable.Empty<GiftCardBulkCreateItemViewModel>())
                    item.SelectedWarehouse = value;
        }
    }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set => SetProperty(ref _warehouses, value);
    }

    public ObservableRangeCollection<GiftCardBulkCreateItemViewModel> Items
    {
        get => _items;
       set => SetProperty(ref _items , value);
    }

    public GiftCardBulkCreateItemViewModel SelectedItem
    {
        get => _selectedItem;
        set => SetProperty(ref _selectedItem, value);
    }

    public SetFocusModel SaveFocusModel
    {
        get => _saveFocusModel;
        set => SetProperty(ref _saveFocusModel, value);
    }

    /// <summary>
    /// Null row amounts are skipped by Sum, and the total is null only when Items is null.
    /// </summary>
    public decimal? TotalAmount => Items?.Sum(x => x.Amount);

    #endregion

    /// <summary>
    ///     Change after fill new item
    /// </summary>
    public void ChangeFocus(GiftCardBulkCreateItemViewModel changedItem = null)
    {
        // IndexOf gives -1 for a null or unknown item, so in that case the first row gets focus.
        var index = (Items.IndexOf(changedItem) + 1);

        // With 3 rows and a changed row at index 2, index becomes 3, which is not below 3, so
        // focus moves to Save.
        if (index < Items.Count)
        {
            Items.ElementAt(index).ScanNumberFocusModel = new SetFocusModel {Focus = true};
        }
        else
        {
            SaveFocusModel = new SetFocusModel {Focus = true};
        }
    }

    public bool NumberUniqueLocal(string number)
    {
        // The caller's own row is included in the count, hence the test is "at most one".
        return Items.Count(x => x.Number == number) <= 1;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        if (ViewParams.HasValue<decimal?>(nameof(Amount)))
        {
            Amount = ViewParams.Get<decimal?>(nameof(Amount));
        }

        // Amount is read under its property name, but the warehouse is read under the literal key
        // "Warehouse".
        if (ViewParams.HasValue<WarehouseDto>("Warehouse"))
        {
            SelectedWarehouse = ViewParams.Get<WarehouseDto>("Warehouse");
        }

        return true;
    }

    private void ReInitItems()
    {
        // A null Qty or one above the maximum leaves the rows as they are.
        if (Qty is null || Qty > MaxQty)
        {
            return;
        }

        // Existing rows are copied so that their numbers and state survive a resize.
        var prevItems = Items?.ToList() ?? new List<GiftCardBulkCreateItemViewModel>();

        if (prevItems.Count == Qty.Value)
        {
            return;
        }

        // decrease items
        if (prevItems.Count > Qty)
        {
            // Shrinking keeps the first rows: with 5 rows and Qty 3, the first three stay.
            prevItems = prevItems.Take(Qty.Value).ToList();
        }
        // increase items
        else if (prevItems.Count < Qty)
        {
            // With 2 rows and Qty 5, count is 3, so three new rows are added.
            for (int count = Qty.Value - prevItems.Count, i = 0; i < count; i++)
            {
                var item = DependencyLocatorBase.Initialize<GiftCardBulkCreateItemViewModel>();
                // Linking the parent is what lets the row's NumberUniqueLocal call and change
                // notifications reach this view model.
                item.ParentViewModel = this;
                item.Amount = Amount;
                item.SelectedWarehouse = SelectedWarehouse;

                prevItems.Add(item);
            }
        }

        // Assigning a new collection raises the Items change for the view.
        Items = new ObservableRangeCollection<GiftCardBulkCreateItemViewModel>(prevItems);
        
        RaisePropertyChanged(() => TotalAmount);
    }

    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var result = await _warehouseService.Search(filter.GetNameFilter());
        // The result is materialized once so that it isn't enumerated again below.
        var toolOwners = result as WarehouseDto[] ?? result.ToArray();

        // A Skip of 0 is the first page and replaces the list, while later pages are appended.
        if (filter.Skip == 0)
            Warehouses = new ObservableRangeCollection<WarehouseDto>(toolOwners);
        else
            Warehouses.AddRange(toolOwners);

        // Returns whether this page held any warehouses.
        return toolOwners.Any();
    }
    
    private void RemoveItem(GiftCardBulkCreateItemViewModel item)
    {
        Items.Remove(item);
        // Qty is written through its field, bypassing the setter and ReInitItems, and its change
        // is raised by hand.
        _qty = Items.Count;
        RaisePropertyChanged(() => Qty);
        // Removing a row may remove the only invalid one, so CanSave must be re-queried.
        this.RaiseCanExecuteChanged();
        RaisePropertyChanged(() => TotalAmount);
    }

    private bool CanSave(BaseDialogContent content)
    {
        // Saving is blocked while the execution manager reports that SaveCommand cannot run.
        if (!string.IsNullOrEmpty(nameof(SaveCommand)) && !_commandExecutionManager.CheckCommandCanExecute(nameof(SaveCommand)))
        {
            return false;
        }

        // Items must be non-null and every row valid, and an empty Items passes the All check.
        return !HasErrors && !HasUnhandledErrors && Items?.All(x => x.IsValid) == true;
    }
    
    private bool CanGenerateNumber()
    {
        if (!string.IsNullOrEmpty(nameof(GenerateNumbersCommand)) && !_commandExecutionManager.CheckCommandCanExecute(nameof(GenerateNumbersCommand)))
        {
            return false;
        }

        return true;
    }

    private async Task<bool> Save(BaseDialogContent content)
    {
        // A missing amount is sent as 0 and a missing warehouse as a null Id.
        var itemsDto = Items?.Select(x => new SaveGiftCardDto
        {
            Number = x.Number,
            Amount = x.Amount ?? 0,
            WarehouseId = x.SelectedWarehouse?.Id,
            IsInitial = true,
            IsReopen = false
        });

        // The result is not checked, so the dialog closes with whatever BulkCreate returns.
        var result = await _giftCardService.BulkCreate(itemsDto);
        
        content?.DialogContainer.SetResult(result);
        return true;
    }

    private void CloseDialog(BaseDialogContent content)
    {
        // Closes the dialog with a null result, unlike Save, which passes the BulkCreate result.
        content?.DialogContainer.SetResult(null);
    }
    
    private async Task GenerateNumberAsync()
    {
        // Only rows with a blank or whitespace number are filled, so numbers already typed are
        // kept.
        var list = _items?.Where(x => string.IsNullOrWhiteSpace(x.Number)).ToList() ?? new List<GiftCardBulkCreateItemViewModel>();
        // Exactly as many numbers are requested as there are blank rows, which may be zero.
        var numbersResult = await _giftCardService.GenerateMultipleNumbers(list.Count);
        if (numbersResult?.Any() == true)
        {
            var i = 0;
            foreach (var number in numbersResult)
            {
                // Extra numbers are ignored, and if fewer arrive, the remaining rows stay blank.
                if (i >= list.Count)
                {
                    break;
                }

                // Setting Number starts each row's uniqueness check.
                list[i++].Number = number;
            }
        }
    }
}
