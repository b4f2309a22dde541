/*
 * A panel that edits one set of field values and applies them to many items at once. InitData
 * takes the chosen item list, and each editable value is paired with an Apply flag. GetUpdateModel
 * sends a value only when its flag is set and sends null or default otherwise. The ActionRule
 * validators require a value only while its flag is on. Four autocomplete commands fill the tax
 * code, duty, tariff and replace-on-sync lookup lists one page at a time, and Save sends the model
 * through the item service.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Utils;
using System.Linq.Expressions;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Dictionaries.DutyTariff;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MessagesResource = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Item.DetailedPanels;

/// <summary>
/// The panel's parameter is the list of items to update, and the same edits go to every item in it
/// that has an Id.
/// </summary>
public class BulkItemsUpdateDetailedPanelViewModel : DetailedPanelViewModel<List<ItemListModel>>
{
    /// <summary>
    /// Lookup service used only by the tax code autocomplete search.
    /// </summary>
    private readonly TaxCodeService _taxCodeService;
    /// <summary>
    /// One service serves both the duty and the tariff searches, told apart by the DutyTariffType
    /// passed to Search.
    /// </summary>
    private readonly DutyTariffService _dutyTariffService;
    /// <summary>
    /// Used both for the bulk update call and for the replace-on-sync item search.
    /// </summary>
    private readonly ItemService _itemService;

    /// <summary>
    /// Fields stay unset until InitData runs; the lookup collections stay null until the first
    /// search with Skip 0 fills them.
    /// </summary>
    public BulkItemsUpdateDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, TaxCodeService taxCodeService, DutyTariffService dutyTariffService, ItemService itemService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _taxCodeService = taxCodeService;
        _dutyTariffService = dutyTariffService;
        _itemService = itemService;
    }

    #region Bound properties

    /// <summary>
    /// Backing store for Items, filled by InitData from the panel parameter and nulled by
    /// ClearDataInternal.
    /// </summary>
    private ObservableCollection<ItemListModel> _items;
    /// <summary>
    /// Runs SearchTaxCodes with the paging filter the view supplies; the handler returns whether
    /// the page had any rows.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchTaxCodesCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTaxCodesCommand, SearchTaxCodes);

    public AsyncDelegateCommand<SearchFilterModel> SearchDutiesCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDutiesCommand, SearchDuties);

    public AsyncDelegateCommand<SearchFilterModel> SearchTariffsCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTariffsCommand, SearchTariffs);
    #region Search Items (AutocompleteBox - Replace On Sync Item)
    /// <summary>
    /// Feeds the replace-on-sync autocomplete, which only offers items the filter marks as
    /// replace-on-sync items.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByNameAsync);
    #endregion

    /// <summary>
    /// CanSave and GetUpdateModel read this collection, and only the entries with a non-null Id
    /// take part.
    /// </summary>
    public ObservableCollection<ItemListModel> Items
    {
        get => _items;
        set => SetProperty(() => Items, ref _items, value);
    }

    /// <summary>
    /// No validation rule is attached, so with ApplySafetyStock on and an empty box, null is sent
    /// together with ApplySafetyStock true.
    /// </summary>
    private decimal? _safetyStock;
    public decimal? SafetyStock
    {
        get => _safetyStock;
        set => SetProperty(() => SafetyStock, ref _safetyStock, value);
    }

    private bool _applySafetyStock;
    public bool ApplySafetyStock
    {
        get => _applySafetyStock;
        set => SetProperty(() => ApplySafetyStock, ref _applySafetyStock, value);
    }

    /// <summary>
    /// Like SafetyStock, this has no rule, so an empty value can be sent while ApplyListCost is
    /// true.
    /// </summary>
    private decimal? _listCost;
    public decimal? ListCost
    {
        get => _listCost;
        set => SetProperty(() => ListCost, ref _listCost, value);
    }

    private bool _applyListCost;
    public bool ApplyListCost
    {
        get => _applyListCost;
        set => SetProperty(() => ApplyListCost, ref _applyListCost, value);
    }

    /// <summary>
    /// Rebuilt by a search with Skip 0 and extended by later pages.
    /// </summary>
    private ObservableRangeCollection<TaxCodeDto> _taxCodes;
    public ObservableRangeCollection<TaxCodeDto> TaxCodes
    {
        get => _taxCodes;
        set => SetProperty(() => TaxCodes, ref _taxCodes, value);
    }

    private TaxCodeDto _selectedTaxCode;
    /// <summary>
    /// ValidateTaxCode passes when ApplyTaxCode is off or a code is selected. ValidateNullValue is
    /// set so that a null selection is checked too, and that is the case this rule exists for.
    /// </summary>
    [ActionRule(Action = nameof(ValidateTaxCode), ErrorMessageCode = nameof(MessagesResource.v_RequiredMessage), ValidateNullValue = true)]
    public TaxCodeDto SelectedTaxCode
    {
        get => _selectedTaxCode;
        set => SetProperty(() => SelectedTaxCode, ref _selectedTaxCode, value);
    }

    private bool _applyTaxCode;
    public bool ApplyTaxCode
    {
        get => _applyTaxCode;
        set => SetProperty(() => ApplyTaxCode, ref _applyTaxCode, value);
    }

    /// <summary>
    /// Nullable so that "not chosen" (null) differs from an explicit false; the rule rejects null
    /// only while ApplyOverrideVendorMarkup is on.
    /// </summary>
    private bool? _overrideVendorMarkup;
    [ActionRule(Action = nameof(ValidateOverrideVendorMarkup), ErrorMessageCode = nameof(MessagesResource.v_RequiredMessage), ValidateNullValue = true)]
    public bool? OverrideVendorMarkup
    {
        get => _overrideVendorMarkup;
        set => SetProperty(() => OverrideVendorMarkup, ref _overrideVendorMarkup, value);
    }

    private bool _applyOverrideVendorMarkup;
    public bool ApplyOverrideVendorMarkup
    {
        get => _applyOverrideVendorMarkup;
        set => SetProperty(() => ApplyOverrideVendorMarkup, ref _applyOverrideVendorMarkup, value);
    }

    private bool? _useListCostPercent;
    [ActionRule(Action = nameof(ValidateUseListCostPercent), ErrorMessageCode = nameof(MessagesResource.v_RequiredMessage), ValidateNullValue = true)]
    public bool? UseListCostPercent
    {
        get => _useListCostPercent;
        set => SetProperty(() => UseListCostPercent, ref _useListCostPercent, value);
    }

    private bool _applyUseListCostPercent;
    public bool ApplyUseListCostPercent
    {
        get => _applyUseListCostPercent;
        set => SetProperty(() => ApplyUseListCostPercent, ref _applyUseListCostPercent, value);
    }

    private bool? _purchaseInSoUom;
    [ActionRule(Action = nameof(ValidatePurchaseInSoUom), ErrorMessageCode = nameof(MessagesResource.v_RequiredMessage), ValidateNullValue = true)]
    public bool? PurchaseInSoUom
    {
        get => _purchaseInSoUom;
        set => SetProperty(() => PurchaseInSoUom, ref _purchaseInSoUom, value);
    }

    private bool _applyPurchaseInSoUom;
    public bool ApplyPurchaseInSoUom
    {
        get => _applyPurchaseInSoUom;
        set => SetProperty(() => ApplyPurchaseInSoUom, ref _applyPurchaseInSoUom, value);
    }

    /// <summary>
    /// GetUpdateModel dereferences this with ! whenever ApplyDiscount is set, so it depends on
    /// ValidateDiscountType having passed before Save.
    /// </summary>
    private DiscountType? _discountType;
    [ActionRule(Action = nameof(ValidateDiscountType), ErrorMessageCode = nameof(MessagesResource.v_RequiredMessage), ValidateNullValue = true)]
    public DiscountType? DiscountType
    {
        get => _discountType;
        set => SetProperty(() => DiscountType, ref _discountType, value);
    }

    /// <summary>
    /// Shares ApplyDiscount with DiscountType, but only DiscountType has a required rule.
    /// </summary>
    private decimal? _discountPrice;
    public decimal? DiscountPrice
    {
        get => _discountPrice;
        set => SetProperty(() => DiscountPrice, ref _discountPrice, value);
    }

    private bool _applyDiscount;
    public bool ApplyDiscount
    {
        get => _applyDiscount;
        set => SetProperty(() => ApplyDiscount, ref _applyDiscount, value);
    }

    /// <summary>
    /// Required only when the range is applied and DiscountPriceTo is filled, so leaving both dates
    /// empty still passes.
    /// </summary>
    private DateTime? _discountPriceFrom;
    [ActionRule(Action = nameof(ValidateDiscountPriceFromRequired), ErrorMessageCode = nameof(MessagesResource.v_RequiredMessage), ValidateNullValue = true, Order = ValidationOrder.SelfFirst)]
    public DateTime? DiscountPriceFrom
    {
        get => _discountPriceFrom;
        set => SetProperty(() => DiscountPriceFrom, ref _discountPriceFrom, value);
    }

    private DateTime? _discountPriceTo;
    /// <summary>
    /// The first rule mirrors the From rule. The second checks To against From and is ordered after
    /// the per-field checks.
    /// </summary>
    [ActionRule(Action = nameof(ValidateDiscountPriceToRequired), ErrorMessageCode = nameof(MessagesResource.v_RequiredMessage), ValidateNullValue = true, Order = ValidationOrder.SelfFirst)]
    [ActionRule(
        Action = nameof(ValidateDiscountPriceToGreater),
        ErrorMessage = "To date must by equal or greater then from date",
        ValidateNullValue = true,
        Order = ValidationOrder.CrossFormAfterSelf)]
    public DateTime? DiscountPriceTo
    {
        get => _discountPriceTo;
        set => SetProperty(() => DiscountPriceTo, ref _discountPriceTo, value);
    }

    /// <summary>
    /// Controls From and To together; both are sent as null when it is off.
    /// </summary>
    private bool _applyDiscountPriceDateRange;
    public bool ApplyDiscountPriceDateRange
    {
        get => _applyDiscountPriceDateRange;
        set => SetProperty(() => ApplyDiscountPriceDateRange, ref _applyDiscountPriceDateRange, value);
    }

    private bool? _orderable;
    [ActionRule(Action = nameof(ValidateOrderable), ErrorMessageCode = nameof(MessagesResource.v_RequiredMessage), ValidateNullValue = true)]
    public bool? Orderable
    {
        get => _orderable;
        set => SetProperty(() => Orderable, ref _orderable, value);
    }

    private bool _applyOrderable;
    public bool ApplyOrderable
    {
        get => _applyOrderable;
        set => SetProperty(() => ApplyOrderable, ref _applyOrderable, value);
    }

    private bool? _requireCustomerAcknowledgment;
    [ActionRule(Action = nameof(ValidateRequireCustomerAcknowledgment), ErrorMessageCode = nameof(MessagesResource.v_RequiredMessage), ValidateNullValue = true)]
    public bool? RequireCustomerAcknowledgment
    {
        get => _requireCustomerAcknowledgment;
        set => SetProperty(() => RequireCustomerAcknowledgment, ref _requireCustomerAcknowledgment, value);
    }

    private bool _applyRequireCustomerAcknowledgment;
    public bool ApplyRequireCustomerAcknowledgment
    {
        get => _applyRequireCustomerAcknowledgment;
        set => SetProperty(() => ApplyRequireCustomerAcknowledgment, ref _applyRequireCustomerAcknowledgment, value);
    }

    /// <summary>
    /// Rebuilt or extended by SearchItemsByNameAsync; the selection below is what the update sends.
    /// </summary>
    private ObservableRangeCollection<SellingItemModel> _replaceOnSyncItems;
    public ObservableRangeCollection<SellingItemModel> ReplaceOnSyncItems
    {
        get => _replaceOnSyncItems;
        set => SetProperty(() => ReplaceOnSyncItems, ref _replaceOnSyncItems, value);
    }

    /// <summary>
    /// No rule is attached, so applying replace-on-sync with nothing selected sends a null
    /// ReplaceOnSyncItemId.
    /// </summary>
    private SellingItemModel _selectedReplaceOnSyncItem;
    public SellingItemModel SelectedReplaceOnSyncItem
    {
        get => _selectedReplaceOnSyncItem;
        set => SetProperty(() => SelectedReplaceOnSyncItem, ref _selectedReplaceOnSyncItem, value);
    }

    private bool _applyReplaceOnSync;
    public bool ApplyReplaceOnSync
    {
        get => _applyReplaceOnSync;
        set => SetProperty(() => ApplyReplaceOnSync, ref _applyReplaceOnSync, value);
    }

    private ObservableRangeCollection<DutyListItemDto> _duties;
    public ObservableRangeCollection<DutyListItemDto> Duties
    {
        get => _duties;
        set => SetProperty(() => Duties, ref _duties, value);
    }

    /// <summary>
    /// Nullable selection without a rule, so ApplyDuty can be sent as true with a null DutyId.
    /// </summary>
    private DutyListItemDto? _selectedDuty;
    public DutyListItemDto? SelectedDuty
    {
        get => _selectedDuty;
        set => SetProperty(() => SelectedDuty, ref _selectedDuty, value);
    }

    private bool _applyDuty;
    public bool ApplyDuty
    {
        get => _applyDuty;
        set => SetProperty(() => ApplyDuty, ref _applyDuty, value);
    }

    private ObservableRangeCollection<DutyListItemDto> _tariffs;
    public ObservableRangeCollection<DutyListItemDto> Tariffs
    {
        get => _tariffs;
        set => SetProperty(() => Tariffs, ref _tariffs, value);
    }

    /// <summary>
    /// Same as SelectedDuty: no rule, and a null selection sends TariffId null with ApplyTariff
    /// true.
    /// </summary>
    private DutyListItemDto? _selectedTariff;
    public DutyListItemDto? SelectedTariff
    {
        get => _selectedTariff;
        set => SetProperty(() => SelectedTariff, ref _selectedTariff, value);
    }

    private bool _applyTariff;
    public bool ApplyTariff
    {
        get => _applyTariff;
        set => SetProperty(() => ApplyTariff, ref _applyTariff, value);
    }

    private bool _applyInternalNote;
    public bool ApplyInternalNote
    {
        get => _applyInternalNote;
        set => SetProperty(() => ApplyInternalNote, ref _applyInternalNote, value);
    }

    /// <summary>
    /// Sent as is when ApplyInternalNote is set, including null or empty text.
    /// </summary>
    private string? _internalNote;
    public string? InternalNote
    {
        get => _internalNote;
        set => SetProperty(() => InternalNote, ref _internalNote, value);
    }

    private bool _applyLotNumberedItem;
    public bool ApplyLotNumberedItem
    {
        get => _applyLotNumberedItem;
        set => SetProperty(() => ApplyLotNumberedItem, ref _applyLotNumberedItem, value);
    }

    private bool? _lotNumberedItem;
    [ActionRule(Action = nameof(ValidateLotNumberedItem), ErrorMessageCode = nameof(MessagesResource.v_RequiredMessage), ValidateNullValue = true)]
    public bool? LotNumberedItem
    {
        get => _lotNumberedItem;
        set => SetProperty(() => LotNumberedItem, ref _lotNumberedItem, value);
    }

    private bool _applyLotNumberedExpirationDateItem;
    public bool ApplyLotNumberedExpirationDateItem
    {
        get => _applyLotNumberedExpirationDateItem;
        set => SetProperty(() => ApplyLotNumberedExpirationDateItem, ref _applyLotNumberedExpirationDateItem, value);
    }

    private bool? _lotNumberedExpirationDateItem;
    [ActionRule(Action = nameof(ValidateLotNumberedExpirationDateItem), ErrorMessageCode = nameof(MessagesResource.v_RequiredMessage), ValidateNullValue = true)]
    public bool? LotNumberedExpirationDateItem
    {
        get => _lotNumberedExpirationDateItem;
        set => SetProperty(() => LotNumberedExpirationDateItem, ref _lotNumberedExpirationDateItem, value);
    }
    #endregion

    /// <summary>
    /// A null parameter leaves Items unset, so CanSave stays false. Otherwise the list is copied
    /// into a new ObservableCollection, so later changes to the panel's collection do not change
    /// the caller's list.
    /// </summary>
    protected override void InitData(List<ItemListModel> param)
    {
        if (param != null)
        {
            Items = new ObservableCollection<ItemListModel>(param);
        }
    }

    /// <summary>
    /// Writes backing fields directly instead of going through the setters, so no per-field change
    /// events fire; one RaisePropertiesChanged at the end refreshes the view. The lookup lists are
    /// nulled as well, so the next search must start at Skip 0.
    /// </summary>
    protected override void ClearDataInternal()
    {
        _items = null;

        _safetyStock = null;
        _applySafetyStock = false;

        _listCost = null;
        _applyListCost = false;

        _taxCodes = null;
        _selectedTaxCode = null;
        _applyTaxCode = false;

        _overrideVendorMarkup = null;
        _applyOverrideVendorMarkup = false;

        _useListCostPercent = null;
        _applyUseListCostPercent = false;

        _purchaseInSoUom = null;
        _applyPurchaseInSoUom = false;

        _discountType = null;
        _discountPrice = null;
        _applyDiscount = false;
        _discountPriceFrom = null;
        _discountPriceTo = null;
        _applyDiscountPriceDateRange = false;

        _orderable = null;
        _applyOrderable = false;

        _requireCustomerAcknowledgment = null;
        _applyRequireCustomerAcknowledgment = false;

        _selectedReplaceOnSyncItem = null;
        _replaceOnSyncItems = null;
        _applyReplaceOnSync = false;

        _duties = null;
        _selectedDuty = null;
        _applyDuty = false;

        _tariffs = null;
        _selectedTariff = null;
        _applyTariff = false;

        _internalNote = null;
        _applyInternalNote = false;

        _applyLotNumberedItem = false;
        _lotNumberedItem = null;

        _applyLotNumberedExpirationDateItem = false;
        _lotNumberedExpirationDateItem = null;

        // Needed because the direct field writes above raised no notifications of their own.
        RaisePropertiesChanged();
    }

    /// <summary>
    /// Saving needs the base checks plus at least one item with an Id. Example: Ids {null, 5} gives
    /// true, while {null} or an empty list gives false.
    /// </summary>
    protected override bool CanSave()
    {
        if (base.CanSave() && Items != null)
        {
            return Items.Any(x => x.Id != null);
        }

        return false;
    }

    /// <summary>
    /// The model is built from the current fields, and base.Save runs only when BulkItemUpdate
    /// returns true.
    /// </summary>
    protected override async Task Save()
    {
        var updateModel = GetUpdateModel();

        if (await _itemService.BulkItemUpdate(updateModel))
        {
            await base.Save();
        }
    }

    private BulkItemUpdateModel GetUpdateModel()
    {
        // Items without an Id are dropped, so Ids {3, null, 7} become [3, 7].
        var itemIds = Items.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();

        // Some fields travel with their Apply flag (SafetyStock, ListCost, TaxCode, Discount, date
        // range, Duty, Tariff, InternalNote). The others carry only the value, which is null when
        // its flag is off. DiscountType falls back to the enum default when the discount is not
        // applied.
        var updateModel = new BulkItemUpdateModel
        {
            ItemIds = itemIds,
            SafetyStock = ApplySafetyStock ? SafetyStock : null,
            ApplySafetyStock = ApplySafetyStock,
            ListCost = ApplyListCost ? ListCost : null,
            ApplyListCost = ApplyListCost,
            TaxCodeId = ApplyTaxCode ? SelectedTaxCode?.Id : null,
            ApplyTaxCode = ApplyTaxCode,
            OverrideVendorMarkup = ApplyOverrideVendorMarkup ? OverrideVendorMarkup : null,
            UseListCostPercent = ApplyUseListCostPercent ? UseListCostPercent : null,
            PurchaseInSoUom = ApplyPurchaseInSoUom ? PurchaseInSoUom : null,
            DiscountPrice = ApplyDiscount ? DiscountPrice : null,
            DiscountType = ApplyDiscount ? DiscountType!.Value : default,
            ApplyDiscount = ApplyDiscount,
            DiscountPriceFrom = ApplyDiscountPriceDateRange ? DiscountPriceFrom : null,
            DiscountPriceTo = ApplyDiscountPriceDateRange ? DiscountPriceTo : null,
            ApplyDiscountPriceDateRange = ApplyDiscountPriceDateRange,
            Orderable = ApplyOrderable ? Orderable : null,
            RequireCustomerAcknowledgment = ApplyRequireCustomerAcknowledgment ? RequireCustomerAcknowledgment : null,
            ReplaceOnSyncItemId = ApplyReplaceOnSync ? SelectedReplaceOnSyncItem?.Id : null,
            DutyId = ApplyDuty ? SelectedDuty?.Id : null,
            ApplyDuty = ApplyDuty,
            TariffId = ApplyTariff ? SelectedTariff?.Id : null,
            ApplyTariff = ApplyTariff,
            InternalNote = ApplyInternalNote ? InternalNote : null,
            ApplyInternalNote = ApplyInternalNote,
            LotNumberedItem = ApplyLotNumberedItem ? LotNumberedItem : null,
            LotNumberedExpirationDateItem = ApplyLotNumberedExpirationDateItem ? LotNumberedExpirationDateItem : null,
        };

        return updateModel;
    }

    /// <summary>
    /// Skip 0 starts a new result list; any other Skip appends. Example: Skip 0, Take 20 replaces
    /// TaxCodes, then Skip 20 adds the next 20 rows. The return value reports whether this page had
    /// any rows.
    /// </summary>
    private async Task<bool> SearchTaxCodes(SearchFilterModel filter)
    {
        var taxCodes = await _taxCodeService.Search(filter, true);

        if (filter.Skip == 0)
        {
            TaxCodes = new ObservableRangeCollection<TaxCodeDto>(taxCodes);
        }
        else
        {
            // Relies on an earlier Skip 0 call having created TaxCodes, since ClearDataInternal
            // leaves it null.
            TaxCodes.AddRange(taxCodes);
        }

        return taxCodes.Any();
    }

    /// <summary>
    /// Same paging as SearchTaxCodes, but the duty/tariff search is limited to DutyTariffType.Duty.
    /// </summary>
    private async Task<bool> SearchDuties(SearchFilterModel filter)
    {
        var duties = await _dutyTariffService.Search(filter, DutyTariffType.Duty);

        if (filter.Skip == 0)
        {
            Duties = new ObservableRangeCollection<DutyListItemDto>(duties);
        }
        else
        {
            // Appending needs a Duties collection created by an earlier Skip 0 call.
            Duties.AddRange(duties);
        }

        return duties.Any();
    }

    /// <summary>
    /// Same as SearchDuties but asks for DutyTariffType.Tariff and fills Tariffs.
    /// </summary>
    private async Task<bool> SearchTariffs(SearchFilterModel filter)
    {
        var tariffs = await _dutyTariffService.Search(filter, DutyTariffType.Tariff);

        if (filter.Skip == 0)
        {
            Tariffs = new ObservableRangeCollection<DutyListItemDto>(tariffs);
        }
        else
        {
            // Appending needs a Tariffs collection created by an earlier Skip 0 call.
            Tariffs.AddRange(tariffs);
        }

        return tariffs.Any();
    }

    /// <summary>
    /// Every required validator below follows this pattern: an unapplied field always passes, and
    /// an applied one passes only when its value is non-null.
    /// </summary>
    private bool ValidateTaxCode()
    {
        return !ApplyTaxCode || SelectedTaxCode != null;
    }

    private bool ValidateOverrideVendorMarkup()
    {
        return !ApplyOverrideVendorMarkup || OverrideVendorMarkup != null;
    }

    private bool ValidateUseListCostPercent()
    {
        return !ApplyUseListCostPercent || UseListCostPercent != null;
    }

    private bool ValidatePurchaseInSoUom()
    {
        return !ApplyPurchaseInSoUom || PurchaseInSoUom != null;
    }

    /// <summary>
    /// Covers the whole discount block through its type only; DiscountPrice may still be null.
    /// </summary>
    private bool ValidateDiscountType()
    {
        return !ApplyDiscount || DiscountType != null;
    }

    private bool ValidateOrderable()
    {
        return !ApplyOrderable || Orderable != null;
    }

    private bool ValidateRequireCustomerAcknowledgment()
    {
        return !ApplyRequireCustomerAcknowledgment || RequireCustomerAcknowledgment != null;
    }

    /// <summary>
    /// Fails only in one case: the range is applied, To is set and From is null. Two empty dates
    /// pass.
    /// </summary>
    private bool ValidateDiscountPriceFromRequired()
    {
        return !ApplyDiscountPriceDateRange || DiscountPriceTo == null || DiscountPriceFrom != null;
    }

    /// <summary>
    /// Mirror of the From check: fails only when the range is applied, From is set and To is null.
    /// </summary>
    private bool ValidateDiscountPriceToRequired()
    {
        return !ApplyDiscountPriceDateRange || DiscountPriceFrom == null || DiscountPriceTo != null;
    }

    /// <summary>
    /// Lifted comparison on nullable DateTime gives false when To is null. So with From set and To
    /// empty, this rule fails as well, alongside ValidateDiscountPriceToRequired. Equal dates pass.
    /// </summary>
    private bool ValidateDiscountPriceToGreater()
    {
        return !ApplyDiscountPriceDateRange || DiscountPriceFrom == null ||
               DiscountPriceTo >= DiscountPriceFrom;
    }

    /// <summary>
    /// Same required pattern, tied to ApplyLotNumberedItem.
    /// </summary>
    private bool ValidateLotNumberedItem()
    {
        return !ApplyLotNumberedItem || LotNumberedItem != null;
    }

    /// <summary>
    /// Same required pattern, tied to ApplyLotNumberedExpirationDateItem.
    /// </summary>
    private bool ValidateLotNumberedExpirationDateItem()
    {
        return !ApplyLotNumberedExpirationDateItem || LotNumberedExpirationDateItem != null;
    }

    #region Search Items (AutocompleteBox - Replace On Sync Item)
    /// <summary>
    /// Copies the text and paging from the autocomplete filter into a SellingItemFilter limited to
    /// replace-on-sync items. It then follows the same Skip 0 replace, otherwise append, paging as
    /// the other searches.
    /// </summary>
    private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
    {
        var itemFilter = new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
        {
            ReplaceOnSyncItemsOnly = true
        };

        var items = await _itemService.Search(itemFilter);

        if (filter.Skip == 0)
        {
            ReplaceOnSyncItems = new ObservableRangeCollection<SellingItemModel>(items);
        }
        else
        {
            // Appending needs a ReplaceOnSyncItems collection created by an earlier Skip 0 search.
            ReplaceOnSyncItems.AddRange(items);
        }

        return items.Any();
    }
    #endregion
}
