/*
 * View model for one item row in a stock suggestion list. It exposes the item's figures, forecast
 * and per-store breakdown figures, and an editable order quantity and rate. The parent list fills
 * it in: ApplySuggestion loads the server's forecast and breakdowns, and assigning
 * AdditionalInfoModel builds the price level list that Rate matching and the minimum-rate rule
 * depend on. The row reports selection changes back to the parent and asks the parent to show the
 * detailed breakdown panel. In transfer-order mode some quantity rules compare OrderQty with the
 * source store's available quantity, and the date-requests dialog is unavailable.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PurchaseOrder.Suggest;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Core.SuggestStock;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.PurchaseOrders;
using OMS.View.Core.Models;
using OMS.Models.Shared.PurchaseOrder;
using OMS.ECommerce.Models;

namespace OMS.ViewModels.SuggestPurchaseOrder;

public partial class SuggestStockItemViewModel : EditViewModel<ItemListModel>, IBaseListItemModel, ISelectableItemViewModel
{
    #region Fields

    /// <summary>
    /// Weak link to the owning list, so the parent can be collected without this row keeping it
    /// alive; reads go through ParentViewModel and may yield null.
    /// </summary>
    private WeakReferenceEx<SuggestStockViewModel> _parentViewModel;

    private readonly INavigationExplorer _navigationExplorer;

    private bool _selected;

    private bool _isOpenBreakdownsPopup;

    private NameDto _warehouse;

    #region Breakdowns columns

    public decimal? _availableQty;

    private decimal? _suggestQty;

    private decimal? _actualSold;

    private decimal? _income;

    private decimal? _requested;

    private decimal? _sltQty;

    private decimal? _forecast;

    private decimal? _orderQty;

    private bool _poReq;

    private bool _transferOrderQtyNotEnough;

    #endregion

    #region FromStoreBreakdowns columns

    private decimal? _fromStoreAvailableQty;

    private decimal? _fromStoreSafetyStock;

    private decimal? _fromStoreActualSold;

    private decimal? _fromStoreIncome;

    private decimal? _fromStoreRequested;

    private decimal? _fromStoreSltQty;

    #endregion

    #region Breakdowns

    private IList<SuggestPurchaseOrderBreakdownDto> _breakdowns;

    #endregion

    private decimal? _rate;
    private PriceLevelType _priceLevelType;
    private ObservableRangeCollection<PriceLevelRateViewModel> _priceLevelRates;
    private PriceLevelRateViewModel _selectedPriceLevelRate;
    private SellingItemAdditionalInfoModel _additionalInfoModel;
    private string _rateInfoMessage;
    /// <summary>
    /// Floor for Rate used by the MoreThanOrEqualsNumericRule; it stays -1 until MapPriceLevels
    /// runs and replaces it with the lowest non-null level rate.
    /// </summary>
    public decimal MinItemRate { get; set; } = -1.0M;
    /// <summary>
    /// When true, the minimum-rate check on Rate is switched off through
    /// DisableRateMoreOrEqualsValidation.
    /// </summary>
    public bool CanSetRateLowerThanPriceLevels { get; set; } = true;

    #endregion Fields

    #region Constructors

    public SuggestStockItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, INavigationExplorer navigationExplorer) : base(
        validationManager, viewParams, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        // Starts empty so OpenDateRequests falls back to seeding dates from Breakdowns until the
        // dialog has returned a result.
        RequestDates = new List<SuggestStockDateRequestItemModel>();
    }

    #endregion

    #region Commands

    public DelegateCommand ShowBreakdownsPopupCommand =>
        GetCommand(() => ShowBreakdownsPopupCommand, ShowBreakdownsPopup);

    public DelegateCommand ShowBreakdownsDetailedPanelCommand => GetCommand(() => ShowBreakdownsDetailedPanelCommand,
        ShowBreakdownsDetailedPanel);

    public DelegateCommand OpenDateRequestsCommand =>
        GetCommand(() => OpenDateRequestsCommand, OpenDateRequests, CanOpenDateRequests);

    #endregion

    #region Properties

    #region Model Properties

    public SuggestStockViewModel ParentViewModel
    {
        // Returns null when no parent was set or the weak reference's target is gone, so callers
        // must null-check.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SuggestStockViewModel>(value);
    }

    /// <summary>
    /// SetProperty returns true only on an actual change, so the parent recounts selection only
    /// when the value really flips; the selection also switches the Rate validations on and off.
    /// </summary>
    public bool Selected { get => _selected; set { if (SetProperty(() => Selected, ref _selected, value)) ParentViewModel?.SelectionChanged(); } }

    public bool IsOpenBreakdownsPopup
    {
        get => _isOpenBreakdownsPopup;
        set
        {
            _isOpenBreakdownsPopup = value;
            // Raised on every assignment, even when the value is unchanged.
            RaisePropertyChanged(nameof(IsOpenBreakdownsPopup), false, true);
        }
    }

    public string ItemName => Model.Name;

    public string Description => Model.Description;

    public long? ImageId => Model.ImageId;

    public string ManufacturerPartNumber => Model.ManufacturerPartNumber;

    public long? UnitOfMeasureId => Model.UnitOfMeasureId;

    public string UnitOfMeasureAbbreviation => Model.UnitOfMeasureName;

    public decimal? ItemCost => Model.ItemCost;
    public decimal? ItemListCost => Model.ItemListCost;

    public decimal Allocated => Model.Allocated;

    public decimal? NotReserved => Model.NotReserved;

    public decimal? SoldLast30Days => Model.SoldLast30Days;

    public decimal? SoldMore30Less60Days => Model.SoldMore30Less60Days;

    public decimal? SoldMore60Less90Days => Model.SoldMore60Less90Days;

    public decimal? SoldMore90Days => Model.SoldMore90Days;

    public decimal? SoldQty => Model.SoldQty;

    public decimal? SalePriceA => Model.SalePriceA;

    public decimal? SafetyStock => Model.SafetyStock;

    public bool UnderSafetyStock => Model.UnderSafetyStock;
    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    public long? ItemId => Model.Id;
    
    #endregion

    #region ViewModel Properties
    
    public NameDto Warehouse
    {
        get => _warehouse;
        set
        {
            _warehouse = value;
            RaisePropertyChanged(nameof(Warehouse), false, true);
        }
    }

    public List<SuggestStockDateRequestItemModel> RequestDates { get; set; }

    #region Breakdowns columns

    public decimal? AvailableQty
    {
        get => _availableQty;
        set
        {
            _availableQty = value;
            RaisePropertyChanged(nameof(AvailableQty), false, true);
        }
    }

    /// <summary>
    /// Read-only; it changes only through ApplySuggestion, which raises the change notification
    /// itself.
    /// </summary>
    public decimal? SuggestQty => _suggestQty;

    public decimal? ActualSold
    {
        get => _actualSold;
        set
        {
            _actualSold = value;
            RaisePropertyChanged(nameof(ActualSold), false, true);
        }
    }

    public decimal? Income
    {
        get => _income;
        set
        {
            _income = value;
            RaisePropertyChanged(nameof(Income), false, true);
        }
    }

    public decimal? Requested
    {
        get => _requested;
        set
        {
            _requested = value;
            RaisePropertyChanged(nameof(Requested), false, true);
        }
    }

    public decimal? SltQty
    {
        get => _sltQty;
        set
        {
            _sltQty = value;
            RaisePropertyChanged(nameof(SltQty), false, true);
        }
    }

    public decimal? Forecast => _forecast;

    /// <summary>
    /// Required on every row; the dates dialog and the transfer checks also treat a null quantity
    /// as not entered.
    /// </summary>
    [RequiredRule(Order = 0)]
    public decimal? OrderQty
    {
        get => _orderQty;
        set => SetProperty(() => OrderQty, ref _orderQty, value);
    }

    public bool PoReq
    {
        get => _poReq;
        set
        {
            _poReq = value;
            RaisePropertyChanged(nameof(PoReq), false, true);
        }
    }

    /// <summary>
    /// Shown when TransferOrderQtyNotEnough is set; it reads the source store's current available
    /// quantity at the time it is built.
    /// </summary>
    public string MaxTransferQtyErrorMessage => $"Not enough items in stock, current Avail. Qty is {FromStoreAvailableQty.FormatQtyShortString()}";

    public bool TransferOrderQtyNotEnough
    {
        get => _transferOrderQtyNotEnough;
        set
        {
            _transferOrderQtyNotEnough = value;
            RaisePropertyChanged(nameof(TransferOrderQtyNotEnough), false, true);
        }
    }

    #endregion

    #region FromStoreBreakdowns columns

    public decimal? FromStoreAvailableQty
    {
        get => _fromStoreAvailableQty;
        set
        {
            _fromStoreAvailableQty = value;
            RaisePropertyChanged(nameof(FromStoreAvailableQty), false, true);
        }
    }

    public decimal? FromStoreSafetyStock => _fromStoreSafetyStock;

    public decimal? FromStoreActualSold
    {
        get => _fromStoreActualSold;
        set
        {
            _fromStoreActualSold = value;
            RaisePropertyChanged(nameof(FromStoreActualSold), false, true);
        }
    }

    public decimal? FromStoreIncome
    {
        get => _fromStoreIncome;
        set
        {
            _fromStoreIncome = value;
            RaisePropertyChanged(nameof(FromStoreIncome), false, true);
        }
    }

    public decimal? FromStoreRequested
    {
        get => _fromStoreRequested;
        set
        {
            _fromStoreRequested = value;
            RaisePropertyChanged(nameof(FromStoreRequested), false, true);
        }
    }

    public decimal? FromStoreSltQty
    {
        get => _fromStoreSltQty;
        set
        {
            _fromStoreSltQty = value;
            RaisePropertyChanged(nameof(FromStoreSltQty), false, true);
        }
    }

    /// <summary>
    /// Lifted comparison on nullables: false when either value is null, so PoReq can be enabled
    /// only when a quantity above the source's availability has been entered, e.g. OrderQty 12
    /// against FromStoreAvailableQty 10.
    /// </summary>
    public bool IsPoReqEnabled => OrderQty > FromStoreAvailableQty;

    #endregion

    #region Breakdowns

    public IList<SuggestPurchaseOrderBreakdownDto> Breakdowns => _breakdowns;

    #endregion

    public decimal? OutboundQty => Model.OutboundQty;

    /// <summary>
    /// The minimum-rate rule applies only to selected rows and only when rates below the price
    /// levels are not allowed.
    /// </summary>
    public bool DisableRateMoreOrEqualsValidation => CanSetRateLowerThanPriceLevels || !Selected;
    
    /// <summary>
    /// Rate is required only while the row is Selected, and it must be at least MinItemRate unless
    /// DisableRateMoreOrEqualsValidation is true.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(Selected))]
    [MoreThanOrEqualsNumericRule(Order = 1, OppositeProperty = nameof(MinItemRate),
        IsDisableValidationProperty = nameof(DisableRateMoreOrEqualsValidation), ErrorMessage = "Can not be less than {0:#,0.#####}")]
    
    public decimal? Rate
    {
        get => _rate;
        // Every assignment from the view also re-matches the price level and raises notifications,
        // since both flags passed are false.
        set => SetRate(value, false, false);
    }
    public PriceLevelType PriceLevelType => _priceLevelType;
    public ObservableRangeCollection<PriceLevelRateViewModel> PriceLevelRates => _priceLevelRates;
    public PriceLevelRateViewModel SelectedPriceLevelRate
    {
        get => _selectedPriceLevelRate;
        set
        {
            _selectedPriceLevelRate = value;
            RaisePropertyChanged(nameof(SelectedPriceLevelRate), false, true);
        }
    }
    public SellingItemAdditionalInfoModel AdditionalInfoModel
    {
        get => _additionalInfoModel;
        set
        {
            _additionalInfoModel = value;
            // The price level list is built from the item's additional info.
            _priceLevelRates = MapPriceLevels(value);
            RaisePropertyChanged(nameof(AdditionalInfoModel), false, true);
            RaisePropertyChanged(nameof(PriceLevelRates), false, true);
        }
    }
    public string RateInfoMessage => _rateInfoMessage;
    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Builds four levels in a fixed order, A, B, C, then Custom; a null model gives an empty list
    /// and leaves MinItemRate as it was.
    /// </summary>
    public ObservableRangeCollection<PriceLevelRateViewModel> MapPriceLevels(SellingItemAdditionalInfoModel model)
    {
        if (model == null)
        {
            return new ObservableRangeCollection<PriceLevelRateViewModel>();
        }

        ObservableRangeCollection<PriceLevelRateViewModel> result = new ObservableRangeCollection<PriceLevelRateViewModel>();

        result.Add(MapPriceLevelViewModel(new SellingItemPriceLevelModel
            {
                PriceLevelType = PriceLevelType.PriceLevelA,
                SalesPrice = model.SalesPriceA
            }
        ));
        result.Add(MapPriceLevelViewModel(new SellingItemPriceLevelModel
            {
                PriceLevelType = PriceLevelType.PriceLevelB,
                SalesPrice = model.SalesPriceB
            }
        ));
        result.Add(MapPriceLevelViewModel(new SellingItemPriceLevelModel
            {
                PriceLevelType = PriceLevelType.PriceLevelC,
                SalesPrice = model.SalesPriceC
            }
        ));
        // The custom price is nullable on the source model, so it is passed as zero when missing.
        result.Add(MapPriceLevelViewModel(new SellingItemPriceLevelModel
            {
                PriceLevelType = PriceLevelType.PriceLevelCustom,
                SalesPrice = model.SalesPriceCustom.GetValueOrDefault()
            }
        ));

        // Side effect: MinItemRate becomes the lowest non-null Rate among the built levels, e.g.
        // rates 10, 8 and 6 plus one null give 6.
        MinItemRate = result.Where(x => x.Rate != null).Min(x => (decimal)x.Rate);
        return result;
    }

    /// <summary>
    /// Takes the forecast figures the server computed for this item: suggested quantity,
    /// forecast, safety stock and the period breakdowns; fillOrderQty also sets the order
    /// quantity to the suggested one.
    /// </summary>
    public void ApplySuggestion(SuggestPurchaseOrderDto suggestion, bool fillOrderQty)
    {
        _suggestQty = suggestion.SuggestQty;
        _forecast = suggestion.Forecast;
        // A null breakdown list is stored as empty so Breakdowns can be enumerated later, as
        // OpenDateRequests does.
        _breakdowns = suggestion.Breakdowns ?? new List<SuggestPurchaseOrderBreakdownDto>();

        // SuggestQty, Forecast and Breakdowns have no setters, so their bindings refresh only
        // through these explicit notifications.
        RaisePropertyChanged(nameof(SuggestQty), false, true);
        RaisePropertyChanged(nameof(Forecast), false, true);
        RaisePropertyChanged(nameof(Breakdowns), false, true);

        if (fillOrderQty)
        {
            // Goes through the OrderQty setter, so validation and change notification run as for
            // user input.
            OrderQty = suggestion.SuggestQty;
        }
    }

    /// <summary>
    /// Stores the rate and marks the price level it equals, Custom when it equals none;
    /// skipPriceLevel keeps the marked level and skipNotify skips the view refresh of the rate
    /// and price level that otherwise follows.
    /// </summary>
    private void SetRate(decimal? value, bool skipPriceLevel, bool skipNotify)
    {
        SetProperty(() => Rate, ref _rate, value);

        if (!skipPriceLevel)
        {
            // Only the fixed levels are matched; with levels A=10, B=8, C=6 a rate of 8 selects B
            // and a rate of 7 selects none, giving Custom. Two nulls compare equal here, so a null
            // rate matches the first fixed level whose rate is null.
            var priceLevel = PriceLevelRates?.FirstOrDefault(x => x.PriceLevelType != PriceLevelType.PriceLevelCustom && x.Rate == value);
            // _priceLevelType is written directly, so PriceLevelType listeners learn of it only
            // through the notification below.
            _priceLevelType = priceLevel?.PriceLevelType ?? PriceLevelType.PriceLevelCustom;
        }

        if (!skipNotify)
        {
            // Rate is announced again after SetProperty so the view refreshes even when the value
            // was unchanged but the level was re-matched.
            RaisePropertyChanged(nameof(Rate), false, true);
            RaisePropertyChanged(nameof(PriceLevelType), false, true);
        }
    }

    #region Calculate methods

    /// <summary>
    /// Order matters: PoReq is updated first, then IsPoReqEnabled is re-announced so the view reads
    /// the new state.
    /// </summary>
    protected virtual void Calculate()
    {
        CalculatePoRq();

        RaisePropertyChanged(nameof(IsPoReqEnabled), false, true);
    }

    #endregion

    #region Handle Methods

    private void ShowBreakdownsPopup()
    {
        // Each call flips the popup's open state, so the same command both opens and closes it.
        IsOpenBreakdownsPopup = !IsOpenBreakdownsPopup;
    }

    private void ShowBreakdownsDetailedPanel()
    {
        // Hands this row's breakdowns to the parent, which owns the detailed panel; this needs
        // ParentViewModel to be set.
        ParentViewModel.ShowBreakdownsDetailedPanel(Breakdowns);
    }

    private void CalculatePoRq()
    {
        // Outside transfer-order mode, or with no parent, PoReq is left as it is.
        if (ParentViewModel == null || ParentViewModel.SuggestStockMode != SuggestStockMode.TransferOrder)
        {
            return;
        }

        // Either strict difference between the order quantity and the source's available quantity
        // clears PoReq; equal quantities, or a null on either side, leave it unchanged.
        if (OrderQty < FromStoreAvailableQty)
        {
            PoReq = false;
        }
        else if (OrderQty > FromStoreAvailableQty)
        {
            PoReq = false;
        }
    }

    private void ValidateTransferQty()
    {
        // The shortage flag is only meaningful when transferring between stores, so it is cleared
        // in every other mode.
        if (ParentViewModel == null || ParentViewModel.SuggestStockMode != SuggestStockMode.TransferOrder)
        {
            TransferOrderQtyNotEnough = false;
            return;
        }

        // Nothing to check when no quantity is entered or the shortage is covered by a purchase
        // request.
        if (OrderQty == null || OrderQty == 0 || PoReq)
        {
            TransferOrderQtyNotEnough = false;
            return;
        }

        // Flags a shortage when the source store has less than requested, e.g. 4 available against
        // an OrderQty of 6; a null availability compares false and clears the flag.
        TransferOrderQtyNotEnough = FromStoreAvailableQty < OrderQty;
    }
    #endregion

    #region Navigation Methods

    private void OpenDateRequests()
    {
        List<SuggestStockDateRequestItemModel> dates = new List<SuggestStockDateRequestItemModel>();

        if (RequestDates?.Count > 0)
        {
            // Works on a copy, so the dialog cannot change the stored dates unless its result is
            // accepted below.
            dates = new List<SuggestStockDateRequestItemModel>(RequestDates);
        }
        else
        {
            // First opening: one proposed date per breakdown period with a positive suggested
            // quantity, dated at the period start and carrying its incoming and requested figures
            // for display.
            dates = Breakdowns.Where(x => x.SuggestQty > 0).Select(x => new SuggestStockDateRequestItemModel
            {
                Date = x.DateFrom,
                Qty = x.SuggestQty,
                IncomingQty = x.Income,
                RequestedQty = x.Requested
            }).ToList();
        }
        SuggestStockDateRequestInputModel inputModel = new SuggestStockDateRequestInputModel
        {
            ItemId = (long)ItemId,
            Dates = dates,
            TotalQty = (decimal)OrderQty
        };
        // The dialog reads its input from ViewParams, so this must be set before the dialog is
        // shown.
        ViewParams["InputModel"] = inputModel;
        DialogResult dialogResult = _navigationExplorer.ShowShowSuggestStockDates();
        // Cancelling the dialog leaves RequestDates and OrderQty unchanged.
        if (dialogResult.HasOutputResult<List<SuggestStockDateRequestItemModel>>())
        {
            List<SuggestStockDateRequestItemModel> outputResult = dialogResult.GetOutputResult<List<SuggestStockDateRequestItemModel>>();
            RequestDates = new List<SuggestStockDateRequestItemModel>();
            foreach (var item in outputResult)
            {
                // Only the date and quantity are kept; incoming and requested figures are dropped
                // from the stored dates.
                var model = new SuggestStockDateRequestItemModel
                {
                    Date = item.Date,
                    Qty = item.Qty,
                };
                RequestDates.Add(model);
            }
            // The order quantity becomes the total of the chosen dates, e.g. dates with 5 and 3
            // give an OrderQty of 8.
            OrderQty = outputResult.Sum(x => (decimal)x.Qty);
        }
    }
    #endregion

    #endregion

    #region Can Execute methods

    /// <summary>
    /// Needs an entered order quantity because OpenDateRequests casts it to a total; the dialog is
    /// not offered in transfer-order mode.
    /// </summary>
    private bool CanOpenDateRequests()
    {
        return OrderQty != null && ParentViewModel != null &&
               ParentViewModel.SuggestStockMode != SuggestStockMode.TransferOrder;
    }

    #endregion
    private PriceLevelRateViewModel MapPriceLevelViewModel(SellingItemPriceLevelModel model)
    {
        // Each level gets its own instance from the container and is initialized before its model
        // is attached.
        PriceLevelRateViewModel viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PriceLevelRateViewModel>();
        viewModel.Initialize();
        viewModel.Model = model;
        return viewModel;
    }
    /// <summary>
    /// Explicit interface member that forwards the list-item id to the base view model's Id.
    /// </summary>
    long? IIdModel.Id
    {
        get => base.Id;
        set => base.Id = value;
    }
}
