/*
 * Wraps one ship-order item row in the split panel. It exposes read-only values from the
 * ShipOrderItemListDto model, along with an editable split quantity or weight and a warehouse
 * choice. The row holds only a weak reference to its order row, and through that row it reaches
 * the panel whose selected split mode decides which split field SetSelection clears and validates.
 * After each selection change, the row asks both the order row and the panel to re-evaluate their
 * commands. Warehouse options come from a paged search whose store-type exclusion is set in
 * InitializeInternal from company settings.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.ShipOrders.DetailedPanels.Enums;
using System.Linq.Expressions;

namespace OMS.ViewModels.ShipOrders.DetailedPanels.Split;

public class SplitShipOrderListByItemsDetailedPanelItemViewModel : EditViewModel<ShipOrderItemListDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly WarehouseService _warehouseService;
    private readonly CompanySettingsProvider _companySettingsProvider;

    /// <summary>
    /// Held weakly so the item does not keep its order row alive; ParentViewModel returns null
    /// while no parent has been set.
    /// </summary>
    private WeakReferenceEx<SplitShipOrderListByItemsDetailedPanelOrderViewModel> _parentViewModel;

    private bool _canSelectWarehouse;
    private WarehouseDto _selectedWarehouse;
    private ObservableRangeCollection<WarehouseDto> _warehouses;

    private bool _selected;
    private decimal? _splitQty;
    private decimal? _splitWeight;

    public SplitShipOrderListByItemsDetailedPanelItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
        ITransactionNavigationHelper transactionNavigationHelper, WarehouseService warehouseService, CompanySettingsProvider companySettingsProvider) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
        _warehouseService = warehouseService;
        _companySettingsProvider = companySettingsProvider;
    }

    /// <summary>
    /// Feeds the warehouse dropdown; SearchWarehouses uses the filter's Skip to tell a first page
    /// from a later page.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehousesCommand, SearchWarehouses);

    /// <summary>
    /// The command parameter is a NameDto naming the transaction to open; a null parameter does
    /// nothing.
    /// </summary>
    public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, NameDto>(() => OpenOrderCommand, OpenOrder);

    public SplitShipOrderListByItemsDetailedPanelOrderViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;

        set => _parentViewModel = new WeakReferenceEx<SplitShipOrderListByItemsDetailedPanelOrderViewModel>(value);
    }

    public string ItemName => Model.ItemName;

    public ItemType ItemType => Model.ItemType;
    public bool IsGroupHeader => ItemType == ItemType.Group;
    /// <summary>
    /// True whenever the model carries a GroupId, independent of ItemType.
    /// </summary>
    public bool IsBillOfMaterial => Model.GroupId != null;

    public string ItemDescription => Model.ItemDescription;

    public SaleOrderItemStatus SaleOrderItemStatus => Model.SaleOrderItemStatus;

    public ShipOrderItemStatus ShipOrderItemStatus => Model.ShipOrderItemStatus;

    public IList<NameDto> LinkedShipmentLoadOrders => Model.LinkedShipmentLoadOrders;

    public decimal Qty => Model.Qty;

    public decimal? TotalWeight => Model.TotalWeight;

    public decimal ShippingAvailableQty => Model.ShippingAvailableQty;

    public UnitOfMeasureDto UnitOfMeasure => Model.UnitOfMeasure;

    public bool IsNotReadyToShip => Model.IsNotReadyToShip;

    public bool IsProcessed => Model.IsProcessed;
    public bool IsNotProcessed => !IsProcessed;

    public bool CanSelectWarehouse
    {
        get => _canSelectWarehouse;
        set
        {
            _canSelectWarehouse = value;
            RaisePropertyChanged(() => CanSelectWarehouse);
        }
    }

    public WarehouseDto SelectedWarehouse
    {
        get => _selectedWarehouse;
        set
        {
            _selectedWarehouse = value;
            RaisePropertyChanged(() => SelectedWarehouse);
        }
    }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set
        {
            _warehouses = value;
            RaisePropertyChanged(() => Warehouses);
        }
    }

    public bool Selected
    {
        get => _selected;
        set
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
    }

    /// <summary>
    /// Both rules are enabled by Selected, so an unselected row with an empty SplitQty reports no
    /// error; the second rule compares SplitQty with Qty.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(Selected))]
    [LessThanOrEqualsNumericRule(Order = 1, OppositeProperty = nameof(Qty), IsEnableValidationProperty = nameof(Selected))]
    public decimal? SplitQty
    {
        get => _splitQty;
        set => SetProperty(() => SplitQty, ref _splitQty, value);
    }

    /// <summary>
    /// Same gating as SplitQty, but the comparison is against the nullable TotalWeight.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(Selected))]
    [LessThanOrEqualsNumericRule(Order = 1, OppositeProperty = nameof(TotalWeight), IsEnableValidationProperty = nameof(Selected))]
    public decimal? SplitWeight
    {
        get => _splitWeight;
        set => SetProperty(() => SplitWeight, ref _splitWeight, value);
    }

    public decimal? PickedQty => Model.PickedQty;

    /// <summary>
    /// False until InitializeInternal has run, so a warehouse search started earlier passes false
    /// to the service.
    /// </summary>
    protected bool ExcludeWarehouseTypeStores { get; set; }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        var companySettings = await _companySettingsProvider.Get();
        // The setting is inverted: showing store-type warehouses in the dropdown means not
        // excluding them from the search.
        ExcludeWarehouseTypeStores = !companySettings.ShowWarehouseTypeStoreInStoreDropdown;

        return true;
    }

    /// <summary>
    /// The split mode is read through ParentViewModel.ParentViewModel without a null check, so both
    /// parents must be set before this is called. Deselecting clears the split value of the active
    /// mode, and that one field is then revalidated. Modes other than the two handled here change
    /// nothing in the row.
    /// </summary>
    public void SetSelection(bool value)
    {
        var splitMode = ParentViewModel.ParentViewModel.SelectedShipOrderSplitMode;
        switch (splitMode)
        {
            case ShipOrderSplitMode.SplitByItemQty:
                if (!value)
                {
                    SplitQty = default;
                }
                Validate(() => SplitQty);
                break;
            case ShipOrderSplitMode.SplitByWeight:
                if (!value)
                {
                    SplitWeight = default;
                }
                Validate(() => SplitWeight);
                break;
        }
        // Lets the commands of the order row and of the panel re-check whether they can run now
        // that selection or validity changed.
        ParentViewModel?.RaiseCanExecuteChanged();
        ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged();
    }

    private void OpenOrder(NameDto nameDto)
    {
        if (nameDto == null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(nameDto.BusinessObjectType, nameDto.Id);
    }

    /// <summary>
    /// Skip 0 replaces the list with the first page, while any other Skip appends to the existing
    /// list. The result tells whether the page had data; for example, an empty page at Skip 20
    /// returns false.
    /// </summary>
    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var data = await _warehouseService.Search(filter.GetNameFilter(),
            excludeWarehouseTypeStore: ExcludeWarehouseTypeStores
        );

        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>(data);
        }
        else
        {
            Warehouses.AddRange(data);
        }

        return data.Any();
    }
}
