/*
 * Manages the list of vendor rows shown on the vendors tab of an item edit screen, which it
 * reaches through a weakly held ParentViewModel. Map builds one LinkedItemVendorItemViewModel per
 * stored model and pads the list with placeholder rows, and GetLinkedItemVendorsToSave returns the
 * models of the filled rows only. Commands add, delete and bulk-remove selected rows, copy one
 * discount to every row, open a price history panel for a row, and open related transactions
 * through the navigation helper. ParentViewModel must be set before InitializeInternal, Map or the
 * cost properties run, since they read its model without a null check.
 */
using System.Collections.ObjectModel;
using System.Windows;
using OMS.Core.Base.Events;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.DetailedPanels;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Resources;
using System.Linq.Expressions;
using MoreLinq;

namespace OMS.ViewModels.Item.ItemVendor;

public class LinkedItemVendorsEditViewModel : ValidationViewModel, ILinkedItemVendorViewModel
{
    private readonly MessageDialog _messageDialog;
    private readonly ItemService _itemService;
    private readonly NavigationExplorer _navigationExplorer;
    
    /// <summary>
    /// Backing fields for the tab flag, the bulk discount and the select-all checkbox.
    /// </summary>
    private bool _isVendorsTabSelected;
    private decimal? _discount;
    
    private bool _selectAll;

    /// <summary>
    /// Number of blank rows Map keeps available for entering new vendors.
    /// </summary>
    private const int EmptyLinesCount = 35;

    #region Price History Related fields

    /// <summary>
    /// Backing state for the price history panel and its current and other vendor lists.
    /// </summary>
    private IList<ItemPriceHistoryDto> _priceHistory;
    private bool _showPriceHistoryPanel;
    private bool _isPriceHistoryLoading;
    private bool _noOtherPriceHistory;
    private bool _noCurrentPriceHistory;
    private ObservableCollection<ItemPriceHistoryDto> _otherPriceHistory;
    private ObservableCollection<ItemPriceHistoryDto> _currentPriceHistory;

    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    #endregion

    private ObservableCollection<LinkedItemVendorItemViewModel> _items;
    /// <summary>
    /// Held weakly so this child does not keep the item edit screen alive; ParentViewModel returns
    /// null once the target is collected.
    /// </summary>
    private WeakReferenceEx<ItemEditViewModel> _parentViewModel;

    /// <summary>
    /// Set once per instance from a new Guid, so each editor gets a group name no other instance
    /// shares.
    /// </summary>
    private string _preferredGroupName;

    private LinkedItemVendorItemViewModel _selectedVendor;
    public LinkedItemVendorsEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, MessageDialog messageDialog, ItemService itemService, NavigationExplorer navigationExplorer, ITransactionNavigationHelper transactionNavigationHelper)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        _messageDialog = messageDialog;
        _itemService = itemService;
        _navigationExplorer = navigationExplorer;
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    public DelegateCommand AddLinkedVendorCommand => GetCommand(() => AddLinkedVendorCommand, AddLinkedVendor);

    public DelegateCommand DeleteLinkedVendorCommand => GetCommand<DelegateCommand, LinkedItemVendorItemViewModel>(() => DeleteLinkedVendorCommand,
        DeleteLinkedVendor);

    public DelegateCommand ApplyDiscountCommand => GetCommand<DelegateCommand>(() => ApplyDiscountCommand, ApplyDiscount,
        CanApplyDiscount);

    public DelegateCommand UnassignItemCommand => GetCommand<DelegateCommand>(() => UnassignItemCommand, UnassignItem,
        CanUnasignItem);

    public ItemEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ItemEditViewModel>(value);
    }
    
    public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanelViewModel { get; set; }

    public ObservableCollection<LinkedItemVendorItemViewModel> Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    public LinkedItemVendorItemViewModel SelectedVendor
    {
        get => _selectedVendor;
        set
        {
            _selectedVendor = value;
            RaisePropertyChanged(() => SelectedVendor);
        }
    }

    public string PreferredGroupName
    {
        get => _preferredGroupName;
        set
        {
            _preferredGroupName = value;
            RaisePropertyChanged(() => PreferredGroupName);
        }
    }

    /// <summary>
    /// Setting true also switches the enclosing item window to the Vendors tab when that window is
    /// reachable; setting false leaves the window's tab alone.
    /// </summary>
    public bool IsVendorsTabSelected
    {
        get => _isVendorsTabSelected;
        set
        {
            _isVendorsTabSelected = value;
            RaisePropertyChanged(() => IsVendorsTabSelected);
            // The item window shows the vendors tab through its selected tab.
            if (value && ParentViewModel?.ParentViewModel is { } item)
                item.SelectedTabIndex = OMS.Domain.Enums.ItemTab.Vendors;
        }
    }

    /// <summary>
    /// Yields the Id of each row's chosen vendor; rows without a vendor are skipped, and repeated
    /// vendors or null Ids pass through as they are.
    /// </summary>
    public IEnumerable<long?> SelectedVendorIds => Items.Where(c => c.SelectedVendor != null)
        .Select(c => c.SelectedVendor.Id);

    /// <summary>
    /// Raises CanExecuteChanged because CanApplyDiscount depends on this value.
    /// </summary>
    public decimal? Discount
    {
        get => _discount;
        set
        {
            _discount = value;
            RaisePropertyChanged(() => Discount);
            RaiseCanExecuteChanged();
        }
    }

    public bool? ShareVendorListCost => ParentViewModel.Model.ShareVendorListCost;

    /// <summary>
    /// True for a non-parent item, or for a parent item whose model shares the vendor list cost; a
    /// parent with ShareVendorListCost null or false gets false.
    /// </summary>
    public bool CanChangeListCost => (ParentViewModel.Model.ShareVendorListCost.GetValueOrDefault() && ParentViewModel.IsParent) ||
                                      !ParentViewModel.IsParent;

    /// <summary>
    /// Pushes the new value onto every row's Selected flag, then refreshes command states so
    /// UnassignItemCommand reflects the new selection.
    /// </summary>
    public bool SelectAll
    {
        get => _selectAll;
        set
        {
            _selectAll = value;
            Items?.ForEach(x => x.Selected = value);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Called when a row's selection changes, so commands that depend on selection are
    /// re-evaluated.
    /// </summary>
    public void SelectionChanged()
    {
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Rows that are not filled, including placeholders, are left out of the saved list.
    /// </summary>
    public IList<LinkedItemVendorModel> GetLinkedItemVendorsToSave()
    {
        return Items.Where(c => c.IsFilled()).Select(c => c.Model).ToList();
    }

    /// <summary>
    /// Replaces Items with a fresh collection, so any rows built earlier are discarded. Each row
    /// gets this editor as parent, then its model, then Initialize.
    /// </summary>
    public void Map(IList<LinkedItemVendorModel> models)
    {
        Items = new ObservableCollection<LinkedItemVendorItemViewModel>();

        foreach (var model in models)
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<LinkedItemVendorItemViewModel>();
            item.ParentViewModel = this;
            item.Model = model;
            item.Initialize();

            Items.Add(item);
        }

        // Counts placeholders and tops the list up to EmptyLinesCount of them; with no placeholder
        // among the mapped rows, 35 blank rows are appended. Each blank row gets its own model
        // with an empty Notes collection.
        var count = Items?.Count(x => x.IsEmptyItem);

        if (count < EmptyLinesCount)
        {
            var emptyItems = new List<LinkedItemVendorItemViewModel>();

            for (var i = 0; i < EmptyLinesCount - count; i++)
            {
                var item = DependencyLocatorBase.DependencyContainer.Resolve<LinkedItemVendorItemViewModel>();
                item.ParentViewModel = this;
                item.IsEmptyItem = true;
                item.Model = new LinkedItemVendorModel
                {
                    Notes = new ObservableRangeCollection<OrderNoteModel>()
                };
                item.Initialize();
                emptyItems.Add(item);
            }

            Items.AddRange(emptyItems);
        }

        // Both cost properties read the parent model, so they are raised again after remapping.
        RaiseCanExecuteChanged();

        RaisePropertyChanged(() => ShareVendorListCost);
        RaisePropertyChanged(() => CanChangeListCost);
    }

    /// <summary>
    /// Starts the editor with one new vendor row and creates and initializes the price history
    /// panel it drives.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        PreferredGroupName = "PreferredGroup-" + Guid.NewGuid();

        Items = new ObservableCollection<LinkedItemVendorItemViewModel>();

        AddLinkedVendor();

        RaisePropertyChanged(() => ShareVendorListCost);
        RaisePropertyChanged(() => CanChangeListCost);

        PriceHistoryDetailedPanelViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemVendorPriceHistoryDetailedViewModel>(); 
        await PriceHistoryDetailedPanelViewModel.Initialize();
        
        return true;
    }

    /// <summary>
    /// Returns true only when the item type is not AssemblyService, no row is filled, and the user
    /// answers Yes; it then switches to the vendors tab. An empty Items list counts as having no
    /// filled row.
    /// </summary>
    public bool AskUserToAddVendors()
    {
        var result = false;

        if (ParentViewModel.SelectedItemType != ItemType.AssemblyService)
        {
            var hasFilledCostVendors = false;

            hasFilledCostVendors = Items.All(c => !c.IsFilled());

            if (hasFilledCostVendors)
            {
                if (_messageDialog.Show(OMS.Resources.Dictionary.m_AddVendors, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    IsVendorsTabSelected = true;

                    result = true;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// The new row takes its item id from the parent model, or 0 when the parent has none, and
    /// starts with the parent's item cost as list cost. Items is created on first use.
    /// </summary>
    private void AddLinkedVendor()
    {
        var item = DependencyLocatorBase.DependencyContainer.Resolve<LinkedItemVendorItemViewModel>();
        item.ParentViewModel = this;
        item.Initialize();
        item.Model.ItemId = ParentViewModel.Model?.Id ?? 0;
        item.Model.ListCost = ParentViewModel.ItemCost;

        item.Notes = new ObservableRangeCollection<OrderNoteModel>();

        Items ??= new ObservableCollection<LinkedItemVendorItemViewModel>();
        Items.Add(item);
    }

    private void DeleteLinkedVendor(LinkedItemVendorItemViewModel model)
    {
        Items.Remove(model);
    }

    /// <summary>
    /// The selected rows are copied with ToArray before removal, since removing from the collection
    /// while enumerating it would throw. The select-all flag is reset through its field so the
    /// setter does not loop over the remaining rows.
    /// </summary>
    private void UnassignItem()
    {
        foreach (var item in Items.Where(c => c.Selected).ToArray())
        {
            Items.Remove(item);
        }

        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);
        
        ParentViewModel?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Enabled only when at least one row is selected.
    /// </summary>
    private bool CanUnasignItem()
    {
        return Items != null && Items.Any(c => c.Selected);
    }

    /// <summary>
    /// Overwrites the discount on every row, placeholders included, with the editor's Discount.
    /// </summary>
    private async void ApplyDiscount()
    {
        Items.ForEach(x => x.Discount = Discount);
    }

    /// <summary>
    /// False for null or negative values; 0 is accepted.
    /// </summary>
    private bool CanApplyDiscount()
    {
        return Discount is >= 0;
    }

    #region Price History

    public DelegateCommand ViewItemPriceHistoryCommand => GetCommand<DelegateCommand, LinkedItemVendorItemViewModel>(() => ViewItemPriceHistoryCommand,
        ViewItemPriceHistory, CanViewItemPriceHistory);

    public DelegateCommand ClosePricesPanelCommand => GetCommand(() => ClosePricesPanelCommand, ClosePricesPanel,
        CanClosePricesPanel);

    public DelegateCommand OpenBillCommand => GetCommand<DelegateCommand, long?>(() => OpenBillCommand, OpenBill);

    public DelegateCommand OpenPoCommand => GetCommand<DelegateCommand, long?>(() => OpenPoCommand, OpenPo);

    public IList<ItemPriceHistoryDto> PriceHistory
    {
        get => _priceHistory;
        set
        {
            _priceHistory = value;
            RaisePropertyChanged(() => PriceHistory);
        }
    }

    public bool ShowPriceHistoryPanel
    {
        get => _showPriceHistoryPanel;
        set
        {
            _showPriceHistoryPanel = value;
            RaisePropertyChanged(() => ShowPriceHistoryPanel);
        }
    }

    public bool IsPriceHistoryLoading
    {
        get => _isPriceHistoryLoading;
        set
        {
            _isPriceHistoryLoading = value;
            RaisePropertyChanged(() => IsPriceHistoryLoading);
        }
    }

    public bool NoOtherPriceHistory
    {
        get => _noOtherPriceHistory;
        set
        {
            _noOtherPriceHistory = value;
            RaisePropertyChanged(() => NoOtherPriceHistory);
        }
    }

    public bool NoCurrentPriceHistory
    {
        get => _noCurrentPriceHistory;
        set
        {
            _noCurrentPriceHistory = value;
            RaisePropertyChanged(() => NoCurrentPriceHistory);
        }
    }

    public ObservableCollection<ItemPriceHistoryDto> OtherPriceHistory
    {
        get => _otherPriceHistory;
        set
        {
            _otherPriceHistory = value;
            RaisePropertyChanged(() => OtherPriceHistory);
        }
    }

    public ObservableCollection<ItemPriceHistoryDto> CurrentPriceHistory
    {
        get => _currentPriceHistory;
        set
        {
            _currentPriceHistory = value;
            RaisePropertyChanged(() => CurrentPriceHistory);
        }
    }
    
    /// <summary>
    /// An item without an id has no history, so PriceHistory is cleared and the panel is not
    /// opened. Otherwise the panel is shown for the item, the row's vendor and the item's unit of
    /// measure.
    /// </summary>
    private void ViewItemPriceHistory(LinkedItemVendorItemViewModel selectedModel)
    {
        var itemId = ParentViewModel.Model.Id;

        if (itemId is null)
        {
            PriceHistory = null;
            return;
        }

        var viewParams = new VendorPriceHistoryPanelInputParams()
        {
            ItemId = itemId.Value,
            VendorId = selectedModel.VendorId,
            UnitOfMeasureId = ParentViewModel?.Model.UnitOfMeasureId
        };
        
        PriceHistoryDetailedPanelViewModel.Show(viewParams);
    }

    /// <summary>
    /// Needs a row whose VendorId is not 0; a null VendorId still passes this check.
    /// </summary>
    private bool CanViewItemPriceHistory(LinkedItemVendorItemViewModel selectedModel) => selectedModel is not null && selectedModel.VendorId != (long?)0;

    /// <summary>
    /// Only hides the panel; the loaded history lists are kept.
    /// </summary>
    private void ClosePricesPanel()
    {
        ShowPriceHistoryPanel = false;
    }

    private bool CanClosePricesPanel() => ShowPriceHistoryPanel;
    
    /// <summary>
    /// A null id is ignored; otherwise the bill is opened through the transaction navigation
    /// helper.
    /// </summary>
    private void OpenBill(long? billId)
    {
        if (billId is null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Bill, billId);
    }
    
    /// <summary>
    /// A null id is ignored; otherwise the id is handed to the transaction navigation helper.
    /// </summary>
    private void OpenPo(long? poId)
    {
        if (poId is null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Bill, poId);
    }

    #endregion
}
