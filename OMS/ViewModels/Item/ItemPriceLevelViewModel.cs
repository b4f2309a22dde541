/*
 * Holds one price level row of an item and keeps its selling price, percent, net costs and
 * discount consistent with costs read from the parent view model. Changing Percent recomputes the
 * selling price from the cost picked by PriceBase and the selected unit of measure. Changing
 * SellingPrice recomputes the percent and the net last and average costs. Map loads a row from
 * ItemPriceLevelDto and GetModel writes one back, both through the backing fields so that no
 * recalculation runs. Inherited and parent-level values from the model feed read-only properties
 * such as SummaryPrice, SummaryStatus and the watermarks, and their change notifications are
 * raised together by RaiseInheritanceDisplayChanged.
 */
using System;
using System.Linq.Expressions;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Attributes;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.Interfaces;
using OMS.Models.Shared.Item.Pricing;

namespace OMS.ViewModels.Item;

public class ItemPriceLevelViewModel : ValidationViewModel, ISelectableItemViewModel
{
    private decimal? _percent;
    private decimal? _sellingPrice;
    private decimal? _netLastCost;
    private decimal? _netAvgCost;
    private PriceLevelType _priceLevelType;
    private PriceBase _priceBase;
    /// <summary>
    /// Written only inside FillEmptyPriceLevelFields, which sets it back to false before returning,
    /// so it is false at the start of every call.
    /// </summary>
    private bool _isAlreadyChanged;
    /// <summary>
    /// True when the row has neither a selling price nor a percent. Map, CheckSellingPriceIsValid
    /// and FillEmptyPriceLevelFields recompute it, and DisableRequireValidation reads it for
    /// warehouse rows.
    /// </summary>
    private bool _isEmptyItem;
    private bool _isValidSellingPrice;
    private string _sellingPriceValidErrorMessage;
    private decimal? _discount;
    private DateTime? _discountPriceFrom;
    private DateTime? _discountPriceTo;
    /// <summary>
    /// Kept across calls to Map that pass null, so Clear leaves the form-builder requirement as it
    /// was.
    /// </summary>
    private bool _requiredByFormBuilder;
    /// <summary>
    /// Row whose values are shown as the *Tag hints. It is held through a WeakReferenceEx wrapper,
    /// and the getter returns null until a value has been assigned.
    /// </summary>
    private WeakReferenceEx<ItemPriceLevelViewModel> _parentItemPriceLevelViewModel;

    // Inheritance properties
    private bool _isInherited;
    private string _inheritedFromCustomerName;
    private decimal? _effectiveSellingPrice;
    private decimal? _effectiveDiscount;

    // Parent-level values
    private bool _hasParentValue;
    private decimal? _parentSellingPrice;
    private decimal? _parentDiscount;
    private bool _selected;
    
    public ItemPriceLevelViewModel(IValidationManager validationManager, NavigationManager navigationManager,
        Messenger messenger, ViewParams viewParams) : base(validationManager, navigationManager,
        messenger, viewParams)
    {
    }

    /// <summary>
    /// Owner of the row, which supplies costs, the unit of measure and markup mode, and receives
    /// command and validation refresh calls. Most recalculation methods dereference it without a
    /// null check, so it must be set before they run.
    /// </summary>
    private WeakReferenceEx<IItemPricesParentViewModel> _parentViewModel;
    public IItemPricesParentViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<IItemPricesParentViewModel>(value);
    }

    public bool Touched { get; set; }

    public long? Id { get; set; }
    public long? ItemId { get; set; }
    public long? PriceLevelId { get; set; }

    public bool IsEmptyItem => _isEmptyItem;
    public bool NeedValidate { get; set; }
    public bool Selected { get => _selected; set => SetProperty(() => Selected, ref _selected, value); }

    public PriceLevelType PriceLevelType => _priceLevelType;
    public string PriceLevelName { get; private set; }
    public string PriceLevelCode { get; private set; }

    public PriceBase PriceBase => _priceBase;

    /// <summary>
    /// Turns off the Required rules on Percent and SellingPrice. Rows with a warehouse skip them
    /// only while empty. Other rows skip them unless NeedValidate is set, which Map and
    /// CheckSellingPriceIsValid derive from the form-builder flag.
    /// </summary>
    public bool DisableRequireValidation
    {
        get
        {
            if (WarehouseId != null && WarehouseId.HasValue)
                return _isEmptyItem;
            return !NeedValidate;
        }
    }

    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(DisableRequireValidation))]
    public decimal? Percent { get => _percent; set { if (SetProperty(() => Percent, ref _percent, value)) ReevaluatePriceLevelProperties(); } }

    public ItemPriceLevelViewModel ParentItemPriceLevelViewModel
    {
        get => _parentItemPriceLevelViewModel?.Target;
        set => _parentItemPriceLevelViewModel = new WeakReferenceEx<ItemPriceLevelViewModel>(value);
    }

    /// <summary>
    /// Each tag formats the matching value of ParentItemPriceLevelViewModel and is null when there
    /// is no such row or the value is null. The tags raise no change notification of their own, so
    /// RaiseTags has to be called when the parent row changes.
    /// </summary>
    public string SellingPriceTag => ParentItemPriceLevelViewModel?.SellingPrice == null ? null : RoundHelper.FormatTotalStringWithCurrencySymbol(ParentItemPriceLevelViewModel.SellingPrice);
    public string DiscountTag => ParentItemPriceLevelViewModel?.Discount == null ? null : RoundHelper.FormatTotalString(ParentItemPriceLevelViewModel.Discount);

    public DateTime? DiscountPriceFromTag => ParentItemPriceLevelViewModel?.DiscountPriceFrom;

    public DateTime? DiscountPriceToTag => ParentItemPriceLevelViewModel?.DiscountPriceTo;

    public string PercentTag => ParentItemPriceLevelViewModel?.Percent == null ? null : RoundHelper.FormatTotalString(ParentItemPriceLevelViewModel.Percent);
    public string NetLastCostTag => ParentItemPriceLevelViewModel?.NetLastCost == null ? null : RoundHelper.FormatTotalStringWithCurrencySymbol(ParentItemPriceLevelViewModel.NetLastCost);
    public string FinalCostTag => ParentItemPriceLevelViewModel?.FinalCost == null ? null : RoundHelper.FormatTotalStringWithCurrencySymbol(ParentItemPriceLevelViewModel?.FinalCost);
    public string NetAvgCostTag => ParentItemPriceLevelViewModel?.NetAvgCost == null ? null : RoundHelper.FormatTotalStringWithCurrencySymbol(ParentItemPriceLevelViewModel?.NetAvgCost);

    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(DisableRequireValidation))]
    [NotNegativeRule(Order = 1)]
    public decimal? SellingPrice { get => _sellingPrice; set { if (SetProperty(() => SellingPrice, ref _sellingPrice, value) && value.HasValue && ParentViewModel?.ItemCost != null) SetSellingPrice(value.Value); } }

    [CheckFillingRangeRequiredRule( Discount = nameof(Discount), ErrorMessage = "Field is required.", StartDate = nameof(DiscountPriceFrom), EndDate = nameof(DiscountPriceTo), Order = 0)]
    public decimal? Discount { get => _discount; set => SetProperty(() => Discount, ref _discount, value); }
    [ActionRule(Order = 0, ValidateNullValue = true, Action = nameof(ValidateDiscountPriceFrom), ErrorMessage = "Should be filled with both dates")]
    public DateTime? DiscountPriceFrom { get => _discountPriceFrom; set { if (SetProperty(() => DiscountPriceFrom, ref _discountPriceFrom, value)) { Validate(() => DiscountPriceTo); Validate(() => Discount); } } }
    [ActionRule(Order = 0, ValidateNullValue = true, Action = nameof(ValidateDiscountPriceTo), ErrorMessage = "Should be filled with both dates")]
    [DateRangeRule(Order = 1, StartDate = nameof(DiscountPriceFrom), EndDate = nameof(DiscountPriceTo), ErrorMessage = "Sales price - date starting must be a date before Sales price-date finished")]
    public DateTime? DiscountPriceTo { get => _discountPriceTo; set { if (SetProperty(() => DiscountPriceTo, ref _discountPriceTo, value)) { Validate(() => DiscountPriceFrom); Validate(() => Discount); } } }

    public long? WarehouseId { get; set; }

    /// <summary>
    /// Selling price less the active discount as a percentage. For example, price 200 with an
    /// active discount of 10 gives 200 - 200*10/100 = 180. The ?? applies to the product, so an
    /// inactive or missing discount makes the deduction 0 and returns the price unchanged. A null
    /// price returns null.
    /// </summary>
    public decimal? FinalCost
    {
        get
        {
            decimal coef = 100;

            decimal? val1 = SellingPrice;
            decimal? val2 = (SellingPrice * GetDiscountPercent() ?? 0) / coef;

            if (val1.HasValue && val2.HasValue)
                return val1.Value - val2.Value;

            return null;
        }
    }

    public decimal? NetLastCost => _netLastCost;
    public decimal? NetAvgCost => _netAvgCost;
    public bool IsValidSellingPrice => _isValidSellingPrice;
    public string SellingPriceValidErrorMessage => _sellingPriceValidErrorMessage;


    public Guid UniqueIdentifier { get; set; }

    // Inheritance properties
    public bool IsInherited => _isInherited;
    public string InheritedFromCustomerName => _inheritedFromCustomerName;
    public decimal? EffectiveSellingPrice => _effectiveSellingPrice;
    public decimal? EffectiveDiscount => _effectiveDiscount;

    // Parent-level value properties
    public bool HasParentValue => _hasParentValue;
    public decimal? ParentSellingPrice => _parentSellingPrice;
    public decimal? ParentDiscount => _parentDiscount;

    // Computed properties
    public string InheritedFromLabel
    {
        get
        {
            if (!HasParentValue || string.IsNullOrEmpty(_inheritedFromCustomerName))
                return null;
            return string.Format(OMS.Resources.Dictionary.l_InheritedFromFormat, _inheritedFromCustomerName);
        }
    }

    /// <summary>
    /// With an own override, Cost rows use their own SellingPrice while other rows keep the
    /// EffectiveSellingPrice from the model, because only Discount counts as their override.
    /// Without an override, the parent value takes precedence over the effective one.
    /// </summary>
    public decimal? EffectiveActiveSellingPrice
    {
        get
        {
            if (HasOwnOverride)
                return PriceLevelType == PriceLevelType.Cost ? SellingPrice : EffectiveSellingPrice;
            if (HasParentValue)
                return ParentSellingPrice;
            return EffectiveSellingPrice;
        }
    }

    public decimal? EffectiveActiveDiscount
    {
        get
        {
            if (HasOwnOverride)
                return Discount;
            if (HasParentValue)
                return ParentDiscount;
            return EffectiveDiscount;
        }
    }

    /// <summary>
    /// Applies EffectiveActiveDiscount as a plain percentage, so price 80 with discount 25 gives 80
    /// - 80*25/100 = 60. The discount date window is not consulted here, unlike FinalCost.
    /// </summary>
    public decimal? SummaryPrice
    {
        get
        {
            if (EffectiveActiveSellingPrice == null) return null;
            return EffectiveActiveSellingPrice.Value - 
                   EffectiveActiveSellingPrice.Value * (EffectiveActiveDiscount ?? 0) / 100;
        }
    }

    public string SummaryStatus
    {
        get
        {
            if (HasOwnOverride)
                return OMS.Resources.Dictionary.l_YourOverride;
            return InheritedFromLabel;
        }
    }

    public string SellingPriceWatermark
    {
        get
        {
            // Only show watermark for Cost price item
            if (PriceLevelType != PriceLevelType.Cost) return null;
            if (HasOwnOverride || !HasParentValue || ParentSellingPrice == null) return null;
            return RoundHelper.FormatTotalString(ParentSellingPrice);
        }
    }

    public string DiscountWatermark =>
        !HasOwnOverride && HasParentValue && ParentDiscount != null
            ? RoundHelper.FormatTotalString(ParentDiscount)
            : null;

    public bool ShowUseParentPriceButton => HasOwnOverride && HasParentValue;

    /// <summary>
    /// Other price level types count only Discount as an override. Their SellingPrice and Percent
    /// are not treated as owned values.
    /// </summary>
    public bool HasOwnOverride
    {
        get
        {
            // Cost price item owns its values when any of them is set
            if (PriceLevelType == PriceLevelType.Cost)
                return SellingPrice.HasValue || Discount.HasValue || Percent.HasValue;
            return Discount.HasValue;
        }
    }

    /// <summary>
    /// Writes the backing fields directly so that the Percent and SellingPrice setters do not
    /// recalculate from costs. Afterwards HasOwnOverride is false for every type, so the effective
    /// values fall back to the parent or to the effective model values. ParentViewModel must be
    /// set, because both CheckSellingPriceIsValid and the last call use it.
    /// </summary>
    public void UseParentPrice()
    {
        _sellingPrice = null;
        _discount = null;
        _percent = null;
        _netLastCost = null;
        _netAvgCost = null;
        RaisePropertyChanged(() => SellingPrice);
        RaisePropertyChanged(() => Discount);
        RaisePropertyChanged(() => Percent);
        RaisePropertyChanged(() => NetLastCost);
        RaisePropertyChanged(() => NetAvgCost);
        RaisePropertyChanged(() => FinalCost);
        CheckSellingPriceIsValid();
        Validate(() => SellingPrice);
        Validate(() => Percent);
        Validate(() => Discount);
        RaiseInheritanceDisplayChanged();
        ParentViewModel.RaiseCanExecuteChangedParentViewModel();
    }

    /// <summary>
    /// These properties have no backing fields and are computed from override, parent and effective
    /// values, so they must be raised whenever any of those change.
    /// </summary>
    public void RaiseInheritanceDisplayChanged()
    {
        RaisePropertyChanged(() => InheritedFromLabel);
        RaisePropertyChanged(() => HasOwnOverride);
        RaisePropertyChanged(() => EffectiveActiveSellingPrice);
        RaisePropertyChanged(() => EffectiveActiveDiscount);
        RaisePropertyChanged(() => SummaryPrice);
        RaisePropertyChanged(() => SummaryStatus);
        RaisePropertyChanged(() => SellingPriceWatermark);
        RaisePropertyChanged(() => DiscountWatermark);
        RaisePropertyChanged(() => ShowUseParentPriceButton);
    }

    public void RaiseTags()
    {
        RaisePropertyChanged(() => SellingPriceTag);
        RaisePropertyChanged(() => DiscountTag);
        RaisePropertyChanged(() => DiscountPriceFromTag);
        RaisePropertyChanged(() => DiscountPriceToTag);
        RaisePropertyChanged(() => NetLastCostTag);
        RaisePropertyChanged(() => FinalCostTag);
        RaisePropertyChanged(() => NetAvgCostTag);
        RaisePropertyChanged(() => PercentTag);
    }

    /// <summary>
    /// Percent is recomputed first, then the net costs use the cost in the selected unit of
    /// measure, or the base cost when none is selected. For example, price 120 with last cost 100
    /// and average cost 90 gives NetLastCost 20 and NetAvgCost 30. A null cost leaves the matching
    /// net value null. SellingPrice is raised last, after validation and the parent command
    /// refresh.
    /// </summary>
    public void SetSellingPrice(decimal price)
    {
        _sellingPrice = price;
        _percent = RecalculatePercent();

        // When no unit of measure is selected and the item has no cost, the last cost is null and
        // the margin against it stays null.
        decimal? itemCost = ParentViewModel.SelectedPriceUom != null ? ParentViewModel.ItemCostInUom : ParentViewModel.ItemCost;
        decimal? avgCost = ParentViewModel.SelectedPriceUom == null ? ParentViewModel.AvgCost : ParentViewModel.AvgCostInUom;

        _netLastCost = SellingPrice.Value - itemCost;
        _netAvgCost = SellingPrice.Value - avgCost;
        
        RaisePropertyChanged(() => Percent);
        RaisePropertyChanged(() => NetLastCost);
        RaisePropertyChanged(() => NetAvgCost);
        RaisePropertyChanged(() => FinalCost);
        Validate(() => Percent);

        ParentViewModel.RaiseCanExecuteChangedParentViewModel();
        RaisePropertyChanged(() => SellingPrice);
    }

    /// <summary>
    /// Does nothing when the parent has no item cost. A set Percent first produces a new selling
    /// price, and that price then yields a recalculated percent. The net costs are updated only
    /// when both values are present.
    /// </summary>
    public void ReevaluatePriceLevelProperties()
    {
        if (ParentViewModel.ItemCost == null)
            return;

        if (Percent != null)
        {
            _sellingPrice = RecalculateSellingPrice();
            RaisePropertyChanged(() => SellingPrice);
        }

        if (SellingPrice != null)
        {
            _percent = RecalculatePercent();
            RaisePropertyChanged(() => Percent);
        }

        if (SellingPrice != null && Percent != null)
        {
            var itemCost = ParentViewModel.SelectedPriceUom != null ? ParentViewModel.ItemCostInUom : ParentViewModel.ItemCost;
            var avgCost = ParentViewModel.SelectedPriceUom == null ? ParentViewModel.AvgCost : ParentViewModel.AvgCostInUom;
            _netLastCost = SellingPrice.Value - itemCost;
            RaisePropertyChanged(() => NetLastCost);
            _netAvgCost = SellingPrice.Value - avgCost;
            RaisePropertyChanged(() => NetAvgCost);
        }

        ParentViewModel?.CheckValidationStatus();
    }

    public void SetPriceBase(PriceBase priceBase)
    {
        _priceBase = priceBase;
    }

    /// <summary>
    /// Stores the values without recalculation, then raises all properties and reruns the selling
    /// price check, which also refreshes the emptiness and NeedValidate flags.
    /// </summary>
    public void SetEmptyValues(decimal? sellingPrice, decimal? netLastCost, decimal? netAvgCost, decimal? percent, PriceBase priceBase)
    {
        _sellingPrice = sellingPrice;
        _netLastCost = netLastCost;
        _netAvgCost = netAvgCost;
        _percent = percent;
        _priceBase = priceBase;
        RaisePropertiesChanged();
        CheckSellingPriceIsValid();
    }

    /// <summary>
    /// Valid only when the base validation reports neither unhandled errors nor ordinary errors.
    /// </summary>
    public bool IsValid()
    {
        return !HasUnhandledErrors && !HasErrors;
    }

    /// <summary>
    /// Copies the stored identity, pricing, discount and inheritance values into the model.
    /// FinalCost, UniqueIdentifier, Selected and the tags are not included.
    /// </summary>
    public ItemPriceLevelDto GetModel()
    {
        ItemPriceLevelDto model = new ItemPriceLevelDto
        {
            Id = Id,
            ItemId = ItemId,
            PriceLevelId = PriceLevelId,
            PriceLevelType = PriceLevelType,
            PriceLevelName = PriceLevelName,
            PriceLevelCode = PriceLevelCode,
            SellingPrice = SellingPrice,
            NetLastCost = NetLastCost,
            NetAvgCost = NetAvgCost,
            Percent = Percent,
            PriceBase = PriceBase,
            Discount = Discount,
            DiscountPriceFrom = DiscountPriceFrom,
            DiscountPriceTo = DiscountPriceTo,
            WarehouseId = WarehouseId,
            // Inheritance properties
            IsInherited = IsInherited,
            InheritedFromCustomerName = InheritedFromCustomerName,
            EffectiveSellingPrice = EffectiveSellingPrice,
            EffectiveDiscount = EffectiveDiscount,
            HasParentValue = HasParentValue,
            ParentSellingPrice = ParentSellingPrice,
            ParentDiscount = ParentDiscount
        };
        return model;
    }

    /// <summary>
    /// Assigns backing fields rather than setters, so loading a row triggers no recalculation, and
    /// gives the row a fresh UniqueIdentifier on each call.
    /// </summary>
    public void Map(ItemPriceLevelDto model, bool? requiredByFormBuilder)
    {
        Id = model.Id;
        ItemId = model.ItemId;
        PriceLevelId = model.PriceLevelId;
        _percent = model.Percent;
        _priceLevelType = model.PriceLevelType;
        PriceLevelName = model.PriceLevelName;
        PriceLevelCode = model.PriceLevelCode;
        _netLastCost = model.NetLastCost;
        _netAvgCost = model.NetAvgCost;
        _sellingPrice = model.SellingPrice;
        _priceBase = model.PriceBase;
        _discount = model.Discount;
        _discountPriceFrom = model.DiscountPriceFrom;
        _discountPriceTo = model.DiscountPriceTo;
        WarehouseId = model.WarehouseId;
        UniqueIdentifier = Guid.NewGuid();

        // Inheritance properties
        _isInherited = model.IsInherited;
        _inheritedFromCustomerName = model.InheritedFromCustomerName;
        _effectiveSellingPrice = model.EffectiveSellingPrice;
        _effectiveDiscount = model.EffectiveDiscount;

        // Parent-level values
        _hasParentValue = model.HasParentValue;
        _parentSellingPrice = model.ParentSellingPrice;
        _parentDiscount = model.ParentDiscount;

        // Rows without a warehouse are never marked empty, and their validation follows the
        // form-builder flag. Rows with a warehouse are empty when both price and percent are null.
        if (WarehouseId == null)
        {
            if (requiredByFormBuilder.HasValue)
                _requiredByFormBuilder = requiredByFormBuilder.Value;
            _isEmptyItem = false;
            NeedValidate = _requiredByFormBuilder;
        }
        else
            _isEmptyItem = SellingPrice == null && Percent == null;

        // Runs validation on the whole row after loading.
        Validate();
    }

    /// <summary>
    /// FillEmptyPriceLevelFields returns true on every path. It also fills null parent item costs
    /// and unit-of-measure average costs with zero, which is why the .Value reads on the next lines
    /// do not meet null.
    /// </summary>
    public void RecalculateByPriceBase()
    {
        if (FillEmptyPriceLevelFields())
        {
            decimal itemCost = ParentViewModel.SelectedPriceUom != null ? ParentViewModel.ItemCostInUom.Value : ParentViewModel.ItemCost.Value;
            decimal avgCost = ParentViewModel.SelectedPriceUom == null ? ParentViewModel.AvgCost : ParentViewModel.AvgCostInUom.Value;

            _percent = RecalculatePercent();
            _netLastCost = SellingPrice.Value - itemCost;
            _netAvgCost = SellingPrice.Value - avgCost;

            RaisePropertyChanged(() => SellingPrice);
            RaisePropertyChanged(() => Percent);
            RaisePropertyChanged(() => NetLastCost);
            RaisePropertyChanged(() => NetAvgCost);
            RaisePropertyChanged(() => FinalCost);
        }
    }

    /// <summary>
    /// Rebuilds the row from a model that carries only its identity fields, so prices, discounts,
    /// dates and inheritance values return to the model's defaults. Passing null keeps the stored
    /// form-builder flag.
    /// </summary>
    public void Clear()
    {
        var model = new ItemPriceLevelDto
        {
            WarehouseId = WarehouseId, 
            PriceLevelType = PriceLevelType, 
            PriceLevelName = PriceLevelName, 
            PriceLevelCode = PriceLevelCode,
            PriceLevelId = PriceLevelId,
            SellingPrice = null
        };

        Map(model, null);
        RaisePropertiesChanged();
    }

    /// <summary>
    /// Comparisons against null are false, so a missing price or cost never marks the row invalid.
    /// The last cost check applies only to a LastCost base, and the average cost check applies to
    /// AverageCost or BookCost. For example, a LastCost base with cost 100 and price 100 is
    /// invalid. When both checks fail, the average cost message is the one kept.
    /// </summary>
    public void CheckSellingPriceIsValid()
    {
        _isValidSellingPrice = true;

        decimal? itemCost = ParentViewModel.SelectedPriceUom != null ? ParentViewModel.ItemCostInUom : ParentViewModel.ItemCost;
        decimal? avgCost = ParentViewModel.SelectedPriceUom == null ? ParentViewModel.AvgCost : ParentViewModel.AvgCostInUom;
        if (itemCost != null && SellingPrice <= itemCost && PriceBase == PriceBase.LastCost)
        {
            _sellingPriceValidErrorMessage = "Selling Price equals or less than last cost";
            _isValidSellingPrice = false;
        }
            
        if (SellingPrice <= avgCost && SellingPrice != null && avgCost != null)
        {
            if (PriceBase == PriceBase.AverageCost || PriceBase == PriceBase.BookCost)
            {
                _sellingPriceValidErrorMessage = "Selling Price equals or less than avg cost";
                _isValidSellingPrice = false;
            }
        }

        RaisePropertyChanged(() => IsValidSellingPrice);
        // Recomputes emptiness so that an empty row is validated only when the form builder
        // requires it.
        _isEmptyItem = SellingPrice == null && Percent == null;
        NeedValidate = _requiredByFormBuilder || !_isEmptyItem;
    }

    /// <summary>
    /// Every successful property change also asks the parent to refresh its command states, unless
    /// the caller skips CanExecute raising.
    /// </summary>
    protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
    {
        var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
        if (result && !skipCanExecuteRaise)
            ParentViewModel?.RaiseCanExecuteChangedParentViewModel();
        return result;
    }

    /// <summary>
    /// Picks the cost for AverageCost, LastCost or ListCost, reading ListCost only when the parent
    /// has one. For any other base, or a missing list cost, the current selling price is used as
    /// the cost. The result comes from CustomerPriceHelper.CalculateRate using the percent and the
    /// parent's markup mode.
    /// </summary>
    private decimal? RecalculateSellingPrice()
    {
        decimal? costPerUom = null;
        if (PriceBase == PriceBase.AverageCost)
            costPerUom = ParentViewModel.SelectedPriceUom == null ? ParentViewModel.AvgCost : ParentViewModel.AvgCostInUom.Value;
        if (PriceBase == PriceBase.LastCost)
            costPerUom = ParentViewModel.SelectedPriceUom == null ? ParentViewModel.ItemCost.Value : ParentViewModel.ItemCostInUom.Value;
        if (PriceBase == PriceBase.ListCost && ParentViewModel.ListCost != null)
            costPerUom = ParentViewModel.SelectedPriceUom == null ? ParentViewModel.ListCost.Value : ParentViewModel.ListCostInUom.Value;

        var cost = costPerUom ?? SellingPrice;

        return OMS.Shared.Common.Helpers.CustomerPriceHelper.CalculateRate(cost, Percent, ParentViewModel.IsMarkupMode);
    }

    private decimal? RecalculatePercent()
    {
        // Returns zero when a LastCost base has a missing or zero item cost, or when any other
        // base has a zero AvgCost. BookCost uses the same average cost as AverageCost.
        if((PriceBase == PriceBase.LastCost && (ParentViewModel?.ItemCost == null || ParentViewModel.ItemCost.Value == decimal.Zero))
           || (PriceBase != PriceBase.LastCost && ParentViewModel.AvgCost == decimal.Zero))
            return decimal.Zero;
        decimal? costPerUom = null;
        if (PriceBase == PriceBase.LastCost)
            costPerUom = ParentViewModel.SelectedPriceUom == null ? ParentViewModel.ItemCost : ParentViewModel.ItemCostInUom;
        if (PriceBase == PriceBase.AverageCost)
            costPerUom = ParentViewModel.SelectedPriceUom == null ? ParentViewModel.AvgCost : ParentViewModel.AvgCostInUom;
        if (PriceBase == PriceBase.BookCost)
            costPerUom = ParentViewModel.SelectedPriceUom == null ? ParentViewModel.AvgCost : ParentViewModel.AvgCostInUom;
        if (PriceBase == PriceBase.ListCost)
            costPerUom = ParentViewModel.SelectedPriceUom == null ? ParentViewModel.ListCost : ParentViewModel.ListCostInUom;

        if (costPerUom.HasValue)
            return CustomerPriceHelper.CalculatePercentByRate(SellingPrice, costPerUom, ParentViewModel.IsMarkupMode);
        return decimal.Zero;
    }

    /// <summary>
    /// Replaces a null percent and selling price with zero, and a null parent item cost or
    /// unit-of-measure cost with zero, then fills missing net costs from those values. For example,
    /// price 0 with item cost 50 gives NetLastCost -50.
    /// </summary>
    private bool FillEmptyPriceLevelFields()
    {
        _isEmptyItem = false;
        if (!_isAlreadyChanged)
        {
            if (Percent == null)
                _percent = decimal.Zero;
            if (SellingPrice == null)
                _sellingPrice = decimal.Zero;
            if (ParentViewModel.ItemCost == null)
                ParentViewModel.ItemCost = decimal.Zero;
            if (ParentViewModel.ItemCostInUom == null)
                ParentViewModel.ItemCostInUom = decimal.Zero;
            if (ParentViewModel.AvgCostInUom == null)
                ParentViewModel.AvgCostInUom = decimal.Zero;

            decimal itemCost = ParentViewModel.SelectedPriceUom != null ? ParentViewModel.ItemCostInUom.Value : ParentViewModel.ItemCost.Value;
            decimal avgCost = (decimal) (ParentViewModel.SelectedPriceUom != null ? ParentViewModel.AvgCostInUom.Value : ParentViewModel.AvgCost);

            if (NetLastCost == null)
                _netLastCost = SellingPrice.Value - itemCost;
            if (NetAvgCost == null)
                _netAvgCost = SellingPrice.Value - avgCost;

            if (ParentViewModel.ItemCost != null)
                _isAlreadyChanged = true;
        }

        _isAlreadyChanged = false;
        _isEmptyItem = Percent == null && SellingPrice == null;
        if (IsEmptyItem)
        {
            _netLastCost = null;
            _netAvgCost = null;
        }

        // The parent's validation status is refreshed whenever the fields were filled.
        ParentViewModel?.CheckValidationStatus();
        return true;
    }

    /// <summary>
    /// Method for updating empty price levels when user change item cost at Item Details
    /// </summary>
    private void UpdateEmptyPriceLevelsByPriceLevelA()
    {
        if (PriceLevelType == PriceLevelType.PriceLevelA)
        {
            ParentViewModel.UpdateEmptyPriceLevels(this);
            Validate(() => SellingPrice);
            Validate(() => Percent);
            Validate(() => NetLastCost);
            Validate(() => NetAvgCost);
        }

        CheckSellingPriceIsValid();
    }

    /// <summary>
    /// The discount applies with no dates, or when today lies within both dates inclusive. If only
    /// one date is set, the lifted comparison is false and no discount applies, so From today with
    /// no To returns null.
    /// </summary>
    private decimal? GetDiscountPercent()
    {
        if (DiscountPriceFrom == null && DiscountPriceTo == null)
            return Discount;

        if (DiscountPriceFrom <= DateTime.Now.Date && DiscountPriceTo >= DateTime.Now.Date)
            return Discount;

        return null;
    }

    /// <summary>
    /// Fails only when DiscountPriceTo is set and DiscountPriceFrom is missing.
    /// ValidateDiscountPriceTo mirrors this, so each date field reports the half that is missing.
    /// </summary>
    private bool ValidateDiscountPriceFrom()
    {
        if (DiscountPriceFrom == null && DiscountPriceTo == null)
            return true;
        if (DiscountPriceFrom != null)
            return true;
        return false;
    }

    private bool ValidateDiscountPriceTo()
    {
        if (DiscountPriceFrom == null && DiscountPriceTo == null)
            return true;
        if (DiscountPriceTo != null)
            return true;
        return false;
    }
}
