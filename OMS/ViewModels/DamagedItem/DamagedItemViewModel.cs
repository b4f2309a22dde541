/*
 * Drives a dialog where a quantity is split into damaged-item rows, each row a
 * DamagedItemItemViewModel. Init builds rows from existing models and pads the list with blank
 * rows; rows call back into CheckAddNewItem so at least one blank row stays at the end. RmaQty and
 * ShowSumWarning are computed from the rows on every read, so the rows raise them on the parent
 * when they change. Apply returns the models of the filled rows through the dialog container,
 * while CloseDialog returns null.
 */
using MireDex.Client.Utils;
using MireDex.Client.Commands;
using OMS.Models.Shared.Item;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.DamagedItem.Params;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace OMS.ViewModels.DamagedItem;

public class DamagedItemViewModel : ValidationViewModel
{
    /// <summary>
    /// Default row count when the init param gives no RowItemsCount.
    /// </summary>
    private const int EmptyItemsCount = 10;
    private ObservableRangeCollection<DamagedItemItemViewModel> _items;
    private DamagedItemItemViewModel _selectedItem;

    public DamagedItemViewModel(IValidationManager validationManager, NavigationManager navigationManager,
        Messenger messenger, ViewParams viewParams) : base(validationManager, navigationManager, messenger, viewParams)
    {
    }

    #region Commands
    /// <summary>
    /// Enabled only for a selected row that holds data, matching the guard in the row's own
    /// RemoveItem.
    /// </summary>
    public DelegateCommand RemoveItemCommand => GetCommand<DelegateCommand>(() => RemoveItemCommand, RemoveItem, () => SelectedItem is not null
        && SelectedItem.IsEmptyItem == false);
    public DelegateCommand ApplyCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => ApplyCommand, Apply, CanApply);
    public DelegateCommand CloseDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);
    #endregion

    #region Props
    public DamagedItemItemViewModel SelectedItem { get => _selectedItem; set { _selectedItem = value; RaisePropertyChanged(() => SelectedItem); } }

    private bool _isView;
    public bool IsView
    {
        get => _isView;
        private set
        {
            _isView = value;
            RaisePropertyChanged(() => IsView);
        }
    }

    private decimal _qty;
    public decimal Qty
    {
        get => _qty;
        private set
        {
            _qty = value;
            RaisePropertyChanged(() => Qty);
        }
    }

    /// <summary>
    /// Qty minus the filled rows' quantities, never below zero: Qty 10 with rows 4 and 3 gives 3,
    /// rows 8 and 5 give 0. With Items null the subtraction yields null, so the result is 0.
    /// </summary>
    public decimal RmaQty => Math.Max(0, (Qty - Items?.Where(x => !x.IsEmptyItem).Sum(x => x.Qty ?? 0)) ?? 0);

    private bool _showRma;
    public bool ShowRma
    {
        get => _showRma;
        private set
        {
            _showRma = value;
            RaisePropertyChanged(() => ShowRma);
        }
    }

    /// <summary>
    /// Sums every row, blank ones counting as 0, and compares with Qty: 6 and 5 against 10 gives
    /// true. With Items null the pattern fails and the result is false.
    /// </summary>
    public bool ShowSumWarning => Items?.Sum(x => x.Qty ?? 0) is decimal sum && sum > Qty;

    public ObservableRangeCollection<DamagedItemItemViewModel> Items
    {
        get => _items;
        private set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }
    #endregion

    #region Methods
    public void Init(DamagedItemInitParam item)
    {
        IsView = item.IsView;
        Qty = item.Qty ?? 0;
        ShowRma = item.ShowRma;

        var items = new ObservableRangeCollection<DamagedItemItemViewModel>();
        if (item.Items?.Count > 0)
        {
            items.AddRange(item.Items.Select(x =>
            {
                var itemVm = DependencyLocatorBase.Initialize<DamagedItemItemViewModel>();
                itemVm.ParentViewModel = this;
                itemVm.Model = x;
                itemVm.IsEmptyItem = false;

                return itemVm;
            }));
        }

        // Pads only up to the target count: 3 loaded rows with the default 10 add 7 blank rows,
        // while 12 loaded rows add none.
        int emptyItemsCount = item.RowItemsCount ?? EmptyItemsCount;
        for (int i = items.Count; i < emptyItemsCount; i++)
        {
            var itemVm = DependencyLocatorBase.Initialize<DamagedItemItemViewModel>();
            itemVm.ParentViewModel = this;
            items.Add(itemVm);
        }

        // The list is assigned once complete, so bindings see a single Items change; RmaQty
        // depends on Items and is raised separately.
        Items = items;
        RaisePropertyChanged(() => RmaQty);
    }

    public void CheckAddNewItem()
    {
        // Rows can call this before Init has assigned Items.
        if (Items is null)
        {
            return;
        }

        if (Items.Count(x => x.IsEmptyItem) == 0)
        {
            AddNewItem();
        }
    }

    private void AddNewItem()
    {
        var itemVm = DependencyLocatorBase.Initialize<DamagedItemItemViewModel>();
        itemVm.ParentViewModel = this;
        Items.Add(itemVm);
    }

    public void RemoveItem()
    {
        Items.Remove(SelectedItem);
        RaisePropertyChanged(() => RmaQty);
        // Removing the only blank row would leave none, so one is added back.
        CheckAddNewItem();
    }

    /// <summary>
    /// Apply needs every row to validate successfully and the row total not to exceed Qty.
    /// </summary>
    private bool CanApply(BaseDialogContent dialog) => Items?.All(x => x.Validate() == ValidationResult.Successful) is true && !ShowSumWarning;

    /// <summary>
    /// The result is a list of models, which lets the caller tell an applied result apart from the
    /// null that CloseDialog sets.
    /// </summary>
    private void Apply(BaseDialogContent dialog) => dialog?.DialogContainer
        .SetResult(Items.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList());

    private void CloseDialog(BaseDialogContent dialog) => dialog?.DialogContainer.SetResult(null);
    #endregion
}
