/*
 * Shows the selling items that match a point-of-sale query which found nothing, and closes its
 * owner dialog with whatever the user picks. That can be the chosen item or items, a quick-add or
 * misc-add request, a flag to search the archive, or null on cancel. The query, customer and
 * warehouse are read from the view params into fields. ApplySearchParams copies them into the
 * filter, and LoadInternal adds fixed flags just before each base load. Adding a barcode runs
 * through the command execution manager under the "AddBarcodeCommand" key, and row ticks come back
 * through SelectionChanged.
 */
using System.Linq;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Client.Data;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Core.Providers;
using OMS.Models.Shared.Item.Barcode;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

public class PointOfSaleItemNotFoundDialogViewModel : ListViewModel<SellingItemModel, SellingItemFilter, SellingItemViewModel>, ISelectableBaseViewModel
{
    private readonly ItemBarcodeService _itemBarcodeService;
    private readonly NavigationManager _navigationManager;
    private readonly OMS.Navigation.NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly ItemService _itemService;
    private readonly CommandExecutionManager _commandExecutionManager;
    /// <summary>
    /// Comes from "InputParameter" and is reused as Filter.Name and as the name in the quick-add
    /// and misc-add results.
    /// </summary>
    private string _searchQuery;
    private readonly CompanySettingsProvider _companySettingsProvider;
    
    public PointOfSaleItemNotFoundDialogViewModel(
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService,
        ItemBarcodeService itemBarcodeService,
        MessageDialog messageDialog,
        CommandExecutionManager commandExecutionManager,
        CompanySettingsProvider companySettingsProvider,
        OMS.Navigation.NavigationExplorer navigationExplorer
    ) : base(viewParams, itemService, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _navigationManager = navigationManager;
        _itemBarcodeService = itemBarcodeService;
        _messageDialog = messageDialog;
        _itemService = itemService;
        _commandExecutionManager = commandExecutionManager;
        _companySettingsProvider = companySettingsProvider;
    }

    public DelegateCommand CancelDialogCommand => GetCommand(() => CancelDialogCommand, CancelDialog);
    public DelegateCommand QuickAddCommand => GetCommand(() => QuickAddCommand, QuickAdd);
    public DelegateCommand AddMiscCommand => GetCommand(() => AddMiscCommand, AddMisc);
    public DelegateCommand SearchArchiveCommand => GetCommand(() => SearchArchiveCommand, SearchArchive);
    /// <summary>
    /// Whether the command can run is decided by the execution manager under the
    /// "AddBarcodeCommand" key, and SetAddBarcodeCommandFinished releases that key.
    /// </summary>
    public AsyncDelegateCommand<SellingItemModel> AddBarcodeCommand => GetAsyncCommand(() => AddBarcodeCommand, AddBarcode, CanAddBarcode);
    public DelegateCommand AddItemToOrderCommand => GetCommand(() => AddItemToOrderCommand, AddItemToOrder, CanAddItemToOrder);
    public bool SelectedAll => _selectedAll;
    public string SearchQuery => _searchQuery;
    public bool UseBrands { get; set; }
    /// <summary>
    /// Formats the current Filter.Name into the resource text, so ApplySearchParams raises a change
    /// for it after it sets the name.
    /// </summary>
    public override string NoItemsMessage => string.Format(Resources.Dictionary.m_systemCouldNotFindItem, Filter.Name);

    protected override void InitViewParamsInternal()
    {
        // Each key is read only when present, so a missing key leaves its field unchanged (null at
        // first).
        if (ViewParams.HasValue<string>("InputParameter")) 
            _searchQuery = ViewParams.Get<string>("InputParameter");
        if (ViewParams.HasValue<long?>("CustomerId")) 
            _customerId = ViewParams.Get<long?>("CustomerId");
        if (ViewParams.HasValue<long?>("Warehouse")) 
            _warehouseId = ViewParams.Get<long?>("Warehouse");
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        Filter.Name = _searchQuery;
        Filter.UomType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.Item;
        Filter.IncludeGroups = true;
        Filter.IncludeAssemblyItems = true;
        Filter.CustomerId = _customerId;
        Filter.WarehouseId = _warehouseId;
        Filter.CalculateRate = true;
        // A null, empty or whitespace query sets NeedToClearItems, while any other text leaves it
        // false.
        NeedToClearItems = string.IsNullOrWhiteSpace(_searchQuery);
        RaisePropertyChanged(() => NoItemsMessage);
    }

    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();

        var settings = await _companySettingsProvider.Get();
        // Brands show only when both settings are true, and the change is raised by hand because
        // the auto-property does not raise it.
        UseBrands = settings.CustomerUseBrands && settings.DisplayBrandOnPosSearchAndScan;
        RaisePropertyChanged(() => UseBrands);
        return result;
    }

    protected override IEnumerable<SellingItemViewModel> MapSearchResultToItems(IEnumerable<SellingItemModel> items)
    {
        // Every row receives this view model as its second argument.
        return items.Select(x => new SellingItemViewModel(x, this));
    }

    private async Task<bool> AddBarcode(SellingItemModel item)
    {
        // With no Id there is nothing to attach a barcode to, so the item dialog opens instead.
        // The item dialogs open modally above this dialog.
        if (item.Id is null)
        {
            ViewParams["Id"] = item.Id;
            _navigationExplorer.ShowItemEditDialog();
            // Because the editor is modal, this runs only after it closes, so the command stays
            // blocked while the editor is open.
            SetAddBarcodeCommandFinished();
            return true;
        }

        // If the item already has one or more barcodes, no editor opens and the command is only
        // released below.
        var barcode = await _itemBarcodeService.LoadByItemId(item.Id.Value);

        if (barcode == null)
        {
            return true;
        }

        if (barcode.Count <= 0)
        {
            // The item opens on its barcodes tab, where the barcode is added.
            ViewParams["Id"] = item.Id.Value;
            ViewParams["ItemId"] = item.Id.Value;
            ViewParams["TabIndex"] = OMS.Domain.Enums.ItemTab.Barcodes;
            _navigationExplorer.ShowItemEditDialog();
            // The editor has read them once it closes; left behind, they would open every later item editor on its
            // barcodes.
            ViewParams.Remove("TabIndex");
            ViewParams.Remove("ItemId");
        }

        SetAddBarcodeCommandFinished();
        return true;
    }

    private void SetAddBarcodeCommandFinished()
    {
        _commandExecutionManager.SetCommandFinished("AddBarcodeCommand");
        RefreshViewParams();
    }

    private void AddItemToOrder()
    {
        var dialog = _navigationManager.FindOwnerDialogByViewModel(this);
        // With a focused unlocked row and no ticked rows, the result is that single model; in
        // every other case it is a list of models. Callers must therefore handle both types. For
        // example, three ticked rows with one locked give a list of two.
        if (SelectedModel != null && !SelectedModel.Model.Locked)
        {
            var countSelected = Items.Count(x => x.Selected);
            if (countSelected == 0)
            {
                dialog?.DialogContainer.SetResult(SelectedModel.Model);
                return;
            }
        }
        
        // Locked rows are dropped from the list. CanAddItemToOrder keeps this from running when
        // the only candidates are locked.
        dialog?.DialogContainer.SetResult(Items.Where(x => x.Selected && !x.Model.Locked).Select(x => x.Model).ToList());
    }
    
    private bool CanAddItemToOrder()
    {
        // Returns false when at least one row is ticked and every ticked row is locked. Otherwise
        // it returns true if any row is ticked or the focused row is unlocked. For example, two
        // ticked rows with one locked give true, while no ticked rows and a locked focused row
        // give false.
        var selected = Items.Where(x => x.Selected).ToList();
        if (selected.Count > 0)
        {
            if (selected.All(x => x.Model.Locked))
            {
                return false;
            }
        }

        return selected.Any() || (SelectedModel != null && !SelectedModel.Model.Locked);
    }

    private void CancelDialog(BaseDialogContent dialog)
    {
        // Null is the cancel result.
        dialog?.DialogContainer.SetResult(null);
    }

    private void QuickAdd(BaseDialogContent dialog)
    {
        // IsPosAdd is set only here, which separates a quick add from the misc add below, where it
        // keeps its default.
        dialog?.DialogContainer.SetResult(new AddItemDialogModel
        {
            Name = SearchQuery,
            IsMisc = false,
            IsPosAdd = true
        });
    }
    private void AddMisc(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(new AddItemDialogModel
        {
            Name = SearchQuery,
            IsMisc = true
        });
    }
    private void SearchArchive(BaseDialogContent dialog)
    {
        // A true result tells the caller to move on to the archive search.
        dialog?.DialogContainer.SetResult(true);
    }
    /// <summary>
    /// The item argument is ignored, so availability depends only on the manager's state for this
    /// key.
    /// </summary>
    private bool CanAddBarcode(SellingItemModel item) => _commandExecutionManager.CheckCommandCanExecute("AddBarcodeCommand");

    private bool _selectedAll;
    private long? _customerId;
    private long? _warehouseId;

    public void SelectionChanged()
    {
        // On an empty list All returns true, so SelectedAll is true when there are no rows.
        _selectedAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectedAll);
        // Ticks change the result of CanAddItemToOrder, so the command availability is re-queried
        // here.
        RaiseCanExecuteChanged();
    }

    public Task ItemChanged()
    {
        // Does nothing and completes at once.
        return Task.CompletedTask;
    }

    protected override async Task LoadInternal(bool concat = false, bool isSearch = false, bool forceLoader = false)
    {
        // Set on every load, ahead of base.LoadInternal, which receives the call's arguments
        // unchanged.
        Filter.ExcludeItemForCurrentStoreOnPOSnMobile = true;
        Filter.LoadAdditionalInfo = true;
        await base.LoadInternal(concat, isSearch, forceLoader);
    }
}
