/*
 * Edits one lot row of a parent lot-to-order screen by wrapping a PackingItemBase model and
 * exposing lot, pallet, location, expiration and quantity inputs, with the quantity checked by
 * ordered attribute rules. Most state lives in Model, and the parent is read for warehouse, item,
 * location, adjustment direction and totals. Each setter goes through the overridden SetProperty,
 * which refreshes derived flags, asks the parent to re-evaluate its commands and re-runs
 * validation. Three paged search commands fill the lot, pallet and location lists from remote
 * services. ParentViewModel must be set before use, since several members dereference it without a
 * null check.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.FreightPacking;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Packing;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using Dictionary = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Packing.Lots;

public class AddLotToOrderItemViewModel :
    EditViewModel<PackingItemBase>
{
    #region Services
    private readonly FreightPackingService _freightPackingService;
    private readonly InventoryLocationService _inventoryLocationService;
    private readonly PalletService _palletService;
    #endregion

    #region Managers
    private readonly MessageDialog _messageDialog;
    private readonly ICartonCaseManager _cartonCaseManager;
    #endregion

    #region Private fields
    /// <summary>
    /// The parent is stored through WeakReferenceEx and read back through its Target by the
    /// ParentViewModel property.
    /// </summary>
    private WeakReferenceEx<AddLotToOrderViewModel> _parentViewModel;
    private ObservableRangeCollection<FreightPackingDto> _lotNumbers;
    /// <summary>
    /// Typed lot name kept outside Model; InitializeInternal seeds it from the model's lot so a
    /// loaded row shows its existing name.
    /// </summary>
    private string _lotNumberName;
    private ObservableRangeCollection<InventoryLocationDto> _inventoryLocations;
    private ObservableRangeCollection<PalletListDto> _pallets;
    #endregion

    #region Constructors
    public AddLotToOrderItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        FreightPackingService freightPackingService,
        InventoryLocationService inventoryLocationService,
        PalletService palletService,
        ICartonCaseManager cartonCaseManager,
        MessageDialog messageDialog)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _freightPackingService = freightPackingService;
        _inventoryLocationService = inventoryLocationService;
        _palletService = palletService;
        _cartonCaseManager = cartonCaseManager;
        _messageDialog = messageDialog;
    }
    #endregion

    #region Commands
    /// <summary>
    /// Each search command hands its filter to a paged handler whose bool result says whether the
    /// requested page returned any rows.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchLotNumbersByNameCommand =>
        GetAsyncCommand(() => SearchLotNumbersByNameCommand, SearchLotNumbersByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchPalletsCommand =>
        GetAsyncCommand(() => SearchPalletsCommand, SearchPalletsAsync);

    public AsyncDelegateCommand<SearchFilterModel> SearchLocationsCommand =>
        GetAsyncCommand(() => SearchLocationsCommand, SearchLocationAsync);
    #endregion

    #region Public properties
    public AddLotToOrderViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<AddLotToOrderViewModel>(value);
    }

    public ObservableRangeCollection<FreightPackingDto> LotNumbers => _lotNumbers;

    /// <summary>
    /// The four Disable flags switch off a rule when true, and an empty row switches off all of
    /// them. With NegativeAdjustment true, the not-negative rule is off while the negative and
    /// pallet stock rules run; with it false, the not-negative rule runs and the other two are off.
    /// </summary>
    public bool DisableNotNegativeQtyValidation => IsEmptyItem || ParentViewModel.NegativeAdjustment;

    public bool DisableNotPositiveQtyValidation => IsEmptyItem || !ParentViewModel.NegativeAdjustment;

    public bool DisableValidatePalletQtyValidation => IsEmptyItem || !ParentViewModel.NegativeAdjustment;

    /// <summary>
    /// Once the parent allows a greater quantity, the total check against the parent is skipped.
    /// </summary>
    public bool DisableValidatePositiveQtyValidation => IsEmptyItem || ParentViewModel.AllowGreaterQty;

    /// <summary>
    /// Pallet stock takes precedence over lot stock; with neither selected the limit shown is 0.
    /// </summary>
    public decimal PalletQty => SelectedPallet?.InStockQty ?? SelectedLotNumber?.InStockQty ?? 0;

    /// <summary>
    /// For example, NegativeAdjustment true and TotalUnits 12 produce "Qty should not be less than
    /// 12", with the number formatted by the qty mask.
    /// </summary>
    public string QtyErrorMessage => $"Qty should not be {(ParentViewModel.NegativeAdjustment ? "less" : "greater")} " +
        $"than {ParentViewModel.TotalUnits.ToString(RoundConstants.QtyStringMask)}";

    public string PalletQtyErrorMessage =>
        $"Max qty to decrease is {PalletQty.ToString(RoundConstants.QtyStringMask)}";

    /// <summary>
    /// Rules run by Order: required, not zero, then the sign rule for the adjustment direction,
    /// then the parent total check, then the pallet stock check; each is skipped while its disable
    /// property is true.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(IsEmptyItem), Order = 0)]
    [NotZeroQtyRule(IsDisableValidationProperty = nameof(IsEmptyItem), Order = 1)]
    [NotNegativeRule(IsDisableValidationProperty = nameof(DisableNotNegativeQtyValidation), Order = 2)]
    [NegativeRule(IsDisableValidationProperty = nameof(DisableNotPositiveQtyValidation), Order = 3)]
    [ActionRule(Action = nameof(ValidateQty), ErrorMessageProperty = nameof(QtyErrorMessage),
        IsDisableValidationProperty = nameof(DisableValidatePositiveQtyValidation),
        ValidateNullValue = false,
        Order = 4)]
    [ActionRule(Action = nameof(ValidatePalletQty), ErrorMessageProperty = nameof(PalletQtyErrorMessage),
        IsDisableValidationProperty = nameof(DisableValidatePalletQtyValidation),
        ValidateNullValue = false,
        Order = 5)]
    public decimal? Qty
    {
        get => Model.Qty;
        // The parent's lot total and the other rows' qty checks follow the typed qty.
        set { if (SetProperty(() => Qty, () => Model.Qty, Model, value)) ParentViewModel?.QtyChanged(); }
    }

    /// <summary>
    /// The case-pack quantity is editable only on an editable parent whose package rule has no case
    /// unit of measure; a missing package rule also counts as having none.
    /// </summary>
    public bool CanEditQtyCasePack => ParentViewModel.CanEdit && ParentViewModel.PackageRule?.CaseUnitOfMeasure == null;
    public decimal? QtyCasePack => Model.QtyCasePack;

    public decimal? CasePack => Model.CasePack;

    /// <summary>
    /// A typed new lot name lifts the lot's required rule and makes the row count, as the row's
    /// other inputs do through SetProperty.
    /// </summary>
    public string LotNumberName
    {
        get => _lotNumberName;
        set
        {
            if (!SetProperty(() => LotNumberName, ref _lotNumberName, value)) return;
            RaisePropertyChanged(() => IsEmptyItem);
            ParentViewModel?.RaiseCanExecuteChanged();
            this.Validate();
            RaiseErrorsChanged();
        }
    }

    /// <summary>
    /// A lot pick is required only on a filled row of a lot-numbered item with no typed lot name.
    /// If the parent is null, the middle test is false, so it does not lift the rule.
    /// </summary>
    public bool DisableSelectedLotNumberRequiredValidationProperty =>
        IsEmptyItem || ParentViewModel?.IsLotNumberedItem == false || !string.IsNullOrWhiteSpace(LotNumberName);

    public ObservableRangeCollection<InventoryLocationDto> InventoryLocations => _inventoryLocations;

    public InventoryLocationDto SelectedInventoryLocation
    {
        get => Model.InventoryLocation;
        set => SetProperty(() => SelectedInventoryLocation, () => Model.InventoryLocation, Model, value);
    }

    public ObservableRangeCollection<PalletListDto> Pallets => _pallets;

    public PalletListDto SelectedPallet
    {
        get => Model.Pallet;
        // Choosing a pallet starts a location refresh without awaiting it, so the setter returns
        // before the location changes.
        set { if (SetProperty(() => SelectedPallet, () => Model.Pallet, Model, value)) _ = RefreshLocationAsync(); }
    }

    [RequiredRule(IsDisableValidationProperty = nameof(DisableSelectedLotNumberRequiredValidationProperty))]
    public FreightPackingDto SelectedLotNumber
    {
        get => Model.FreightPacking;
        set => SetProperty(() => SelectedLotNumber, () => Model.FreightPacking, Model, value);
    }

    public DateTime? ExpirationDate
    {
        get => Model.ExpirationDate;
        set => SetProperty(() => ExpirationDate, () => Model.ExpirationDate, Model, value);
    }

    /// <summary>
    /// Pallet and location are not part of this test, so a row with only those chosen still counts
    /// as empty and skips its quantity rules.
    /// </summary>
    public bool IsEmptyItem => ExpirationDate is null
                                && SelectedLotNumber is null
                                && string.IsNullOrWhiteSpace(LotNumberName)
                                && Qty is null;
    #endregion

    #region Protected methods
    /// <summary>
    /// Derived flags are raised and validation runs even when the value is unchanged; the parent is
    /// asked to refresh its commands only when the value changed and the caller did not pass
    /// skipCanExecuteRaise.
    /// </summary>
    protected override bool SetProperty(Expression<Func<object>> firstExpression,
        Expression<Func<object>> secondExpression,
        object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
    {
        var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
        RaisePropertyChanged(() => CanEditQtyCasePack);
        RaisePropertyChanged(() => IsEmptyItem);
        if (result && !skipCanExecuteRaise)
        {
            ParentViewModel?.RaiseCanExecuteChanged();
        }
        this.Validate();
        RaiseErrorsChanged();
        return result;
    }

    protected override Task<bool> InitializeInternal()
    {
        // Writes the field directly so the LotNumberName setter's raise, parent refresh and
        // validation do not run during initialization.
        _lotNumberName = Model.FreightPacking?.Name;
        return base.InitializeInternal();
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Copies the parent's expiration date only into a row that has none; a date already on the row
    /// is kept. It writes Model directly, so no validation runs.
    /// </summary>
    private void GetExpirationDate()
    {
        if (ExpirationDate is null)
        {
            Model.ExpirationDate = ParentViewModel.ExpirationDate;
            RaisePropertyChanged(() => ExpirationDate);
        }
    }

    private async Task<bool> SearchPalletsAsync(SearchFilterModel filter)
    {
        // The pallet filter prefers the row's chosen location over the parent's, and loads
        // quantities only for negative adjustments.
        var searchFilter = new PalletFilter
        {
            Name = filter.Search,
            WarehouseId = ParentViewModel.WarehouseId,
            InventoryLocationId = SelectedInventoryLocation?.Id ?? ParentViewModel.InventoryLocationId,
            ItemId = ParentViewModel.ItemId,
            LoadQty = ParentViewModel.NegativeAdjustment,
            Status = PalletStatus.Active,
            Skip = filter.Skip,
            Take = filter.Take
        };

        var pallets = await _palletService.Search(searchFilter);
        // Skip 0 marks a first page: a new collection replaces the old one and Pallets is raised
        // so bindings pick up the new instance, while later pages append to the current one.
        if (filter.Skip == 0)
        {
            _pallets = new ObservableRangeCollection<PalletListDto>(pallets);
            RaisePropertyChanged(() => Pallets);
        }
        else
        {
            Pallets.AddRange(pallets);
        }

        return pallets.Any();
    }

    private async Task<bool> SearchLocationAsync(SearchFilterModel filter)
    {
        // With a fixed parent location, the list holds just that location, whatever the search
        // text or page, and the method reports true.
        if (ParentViewModel.InventoryLocationId is not null)
        {
            var location = await _inventoryLocationService.LoadById(ParentViewModel.InventoryLocationId.Value);
            _inventoryLocations = new ObservableRangeCollection<InventoryLocationDto> { location };
            RaisePropertyChanged(() => InventoryLocations);
            return true;
        }

        var searchFilter = new InventoryReceiveLocationFilter
        {
            Name = filter.Search,
            WarehouseId = ParentViewModel.WarehouseId,
            Skip = filter.Skip,
            Take = filter.Take
        };

        // Searches receive locations in the parent's warehouse by name, with the same
        // replace-or-append paging as the other searches.
        var locations = await _inventoryLocationService.SearchForReceive(searchFilter);
        if (filter.Skip == 0)
        {
            _inventoryLocations = new ObservableRangeCollection<InventoryLocationDto>(locations);
            RaisePropertyChanged(() => InventoryLocations);
        }
        else
        {
            InventoryLocations.AddRange(locations);
        }

        return locations.Any();
    }

    private async Task<bool> SearchLotNumbersByName(SearchFilterModel filter)
    {
        // Limits results to case-type freight packings for the parent's item and location, with
        // in-stock quantities loaded so PalletQty can use them.
        var searchFilter = new FreightPackingFilter
        {
            Name = filter.Search,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            Types = new[] { FreightPackingType.Case },
            ItemId = ParentViewModel.ItemId,
            InventoryLocationId = ParentViewModel.InventoryLocationId,
            LoadQty = true,
            Skip = filter.Skip,
            Take = filter.Take
        };
        var lotNumbers = await _freightPackingService.Search(searchFilter);
        if (filter.Skip == 0)
        {
            _lotNumbers = new ObservableRangeCollection<FreightPackingDto>(lotNumbers);
            RaisePropertyChanged(() => LotNumbers);
        }
        else
        {
            LotNumbers.AddRange(lotNumbers);
        }

        return lotNumbers.Any();
    }

    private bool ValidatePalletQty()
    {
        // A read-only parent skips the stock check entirely.
        if (!ParentViewModel.CanEdit)
        {
            return true;
        }

        var palletQty = SelectedPallet?.InStockQty ?? SelectedLotNumber?.InStockQty ?? 0;
        var qty = Qty ?? 0;
        // Compares magnitudes, so the sign of an adjustment does not matter. With stock 10, a Qty
        // of -12 fails because 10 >= 12 is false, while -8 passes. An empty Qty counts as 0 and
        // always passes.
        return Math.Abs(palletQty) >= Math.Abs(qty);
    }

    private bool ValidateQty()
    {
        if (!ParentViewModel.CanEdit)
        {
            return true;
        }

        // The total check is delegated to the parent, which sees every row; it fails if the parent
        // is gone.
        return ParentViewModel?.QtyValid() ?? false;
    }

    private async Task RefreshLocationAsync()
    {
        // Runs only when the parent has a warehouse and a pallet is chosen.
        if (ParentViewModel.WarehouseId.HasValue && SelectedPallet is not null)
        {
            var location = await _inventoryLocationService.Get(SelectedPallet.InventoryLocationId);
            // Writes a trimmed copy of the pallet's location straight into Model, bypassing
            // SetProperty, so no validation or parent refresh follows; only the raise below
            // updates the view.
            Model.InventoryLocation = new InventoryLocationDto
            {
                Id = location.Id,
                Name = location.Name,
                WarehouseId = location.Warehouse.Id.Value,
                LocationType = location.LocationType
            };

            RaisePropertyChanged(() => SelectedInventoryLocation);
        }
    }

    private void CheckQtyValidation()
    {
        // Once greater quantities are allowed, the user is not asked again.
        if (ParentViewModel.AllowGreaterQty)
        {
            return;
        }

        // Asks only when pallet totals exceed the parent's TotalUnits and the parent allows
        // updating them; a Yes sets AllowGreaterQty, and any other case clears it.
        if (ParentViewModel.TotalUnitsOnPallets() > ParentViewModel.TotalUnits && ParentViewModel.AllowUpdateTotalUnits)
        {
            ParentViewModel.AllowGreaterQty = _messageDialog.Show(GetIncreaseQtyMessage(),
                MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }
        else
        {
            ParentViewModel.AllowGreaterQty = false;
        }

        // Re-validates Qty because DisableValidatePositiveQtyValidation reads AllowGreaterQty,
        // which may have just changed.
        this.Validate(() => Qty);
    }

    private string GetIncreaseQtyMessage()
    {
        // Customer credits get their own wording; every other case uses the message for the other
        // flow.
        if (ParentViewModel.IsCustomerCredit)
        {
            return Resources.Dictionary.m_ManagePallets_IncreaseQtyOnCustomerCredit;
        }

        return Resources.Dictionary.m_ManagePallets_IncreaseQtyOnIRC;
    }

    private CartonCaseManagerModel GetCartonCaseManagerModel()
    {
        // Builds a snapshot of the row's case-pack values and the parent's package rule;
        // UnitOfMeasure is null when there is no package rule.
        return new CartonCaseManagerModel
        {
            QtyCasePack = Model.QtyCasePack,
            CasePack = Model.CasePack,
            Qty = Qty,
            CartonCbmRule = ParentViewModel.PackageRule,
            UnitOfMeasure = ParentViewModel.PackageRule?.CaseUnitOfMeasure
        };
    }
    #endregion
}
