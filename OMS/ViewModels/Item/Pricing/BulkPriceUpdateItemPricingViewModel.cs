/*
 * View model for a bulk price update dialog that collects up to three price tiers (A, B and C), a
 * warehouse selection and a discount date range, then sends them to the item service in one
 * request. InitializeInternal reads the company's markup-or-margin setting to pick the percent
 * column headers. It also picks up an optional filter passed in under "InputModel" and builds a
 * warehouse list that starts with an "All Stores" entry. The apply command is enabled only while
 * validation reports no errors. When run, it clears half-filled tiers, builds a
 * BulkPriceUpdateItemPricingDto, awaits the service, then broadcasts ItemPricingUpdated and closes
 * the window.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
namespace OMS.ViewModels.Item.Pricing;

public class BulkPriceUpdateItemPricingViewModel : ValidationViewModel
{
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly WarehouseService _warehouseService;
    private readonly ItemService _itemService;

    public BulkPriceUpdateItemPricingViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        CompanySettingsProvider companySettingsProvider,
        WarehouseService warehouseService,
        ItemService itemService)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        _companySettingsProvider = companySettingsProvider;
        _warehouseService = warehouseService;
        _itemService = itemService;
    }

    /// <summary>
    /// Enablement comes from CanApplyItemPricingAsync; the task from ApplyItemPricingAsync is
    /// discarded with Forget, so the command returns before the update finishes.
    /// </summary>
    public DelegateCommand ApplyItemPricingCommand => GetCommand<DelegateCommand, BaseChildControl>(() => ApplyItemPricingCommand, window => ApplyItemPricingAsync(window).Forget(), CanApplyItemPricingAsync);

    #region properties

    /// <summary>
    /// Assigned only in InitializeInternal and only when more than one warehouse exists; otherwise
    /// it stays null and the apply step sends a single null warehouse id.
    /// </summary>
    private ObservableRangeCollection<WarehouseDto>? _selectedWarehouses;
    public ObservableRangeCollection<WarehouseDto>? SelectedWarehouses { get => _selectedWarehouses; set => _selectedWarehouses = value; }

    private ObservableRangeCollection<WarehouseDto>? _warehouses;
    public ObservableRangeCollection<WarehouseDto>? Warehouses { get => _warehouses; set => _warehouses = value; }

    private const string SellingPriceHeader = "Selling Price";

    private decimal? _percentA;
    /// <summary>
    /// Each tier's percent pairs with its SelectedPriceBase; on apply, if either one is null, both
    /// are cleared before the request is built.
    /// </summary>
    public decimal? PercentA { get => _percentA; set => SetProperty(() => PercentA, ref _percentA, value); }
    private decimal? _percentB;
    public decimal? PercentB { get => _percentB; set => SetProperty(() => PercentB, ref _percentB, value); }
    private decimal? _percentC;
    public decimal? PercentC { get => _percentC; set => SetProperty(() => PercentC, ref _percentC, value); }

    private bool _saveAsFixedA;
    public bool SaveAsFixedA { get => _saveAsFixedA; set => _saveAsFixedA = value; }
    private bool _saveAsFixedB;
    public bool SaveAsFixedB { get => _saveAsFixedB; set => _saveAsFixedB = value; }
    private bool _saveAsFixedC;
    public bool SaveAsFixedC { get => _saveAsFixedC; set => _saveAsFixedC = value; }

    private PriceBaseEx? _selectedPriceBaseA;
    public PriceBaseEx? SelectedPriceBaseA { get => _selectedPriceBaseA; set => _selectedPriceBaseA = value; }
    private PriceBaseEx? _selectedPriceBaseB;
    public PriceBaseEx? SelectedPriceBaseB { get => _selectedPriceBaseB; set => _selectedPriceBaseB = value; }
    private PriceBaseEx? _selectedPriceBaseC;
    public PriceBaseEx? SelectedPriceBaseC { get => _selectedPriceBaseC; set => _selectedPriceBaseC = value; }

    private DiscountType _marginTypeA;
    public DiscountType MarginTypeA { get => _marginTypeA; set => _marginTypeA = value; }
    private DiscountType _marginTypeB;
    public DiscountType MarginTypeB { get => _marginTypeB; set => _marginTypeB = value; }
    private DiscountType _marginTypeC;
    public DiscountType MarginTypeC { get => _marginTypeC; set => _marginTypeC = value; }

    public string PercentHeaderA { get; set; }
    public string PercentHeaderB { get; set; }
    public string PercentHeaderC { get; set; }

    private bool _addDiscountA;
    public bool AddDiscountA { get => _addDiscountA; set => _addDiscountA = value; }
    private bool _addDiscountB;
    public bool AddDiscountB { get => _addDiscountB; set => _addDiscountB = value; }
    private bool _addDiscountC;
    public bool AddDiscountC { get => _addDiscountC; set => _addDiscountC = value; }

    private decimal? _discountA;
    /// <summary>
    /// The required check is tied to AddDiscountA through IsEnableValidationProperty, so an empty
    /// discount only counts as an error for a tier whose discount flag is on; B and C follow the
    /// same pattern.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(AddDiscountA))]
    public decimal? DiscountA { get => _discountA; set => SetProperty(() => DiscountA, ref _discountA, value); }
    private decimal? _discountB;
    [RequiredRule(IsEnableValidationProperty = nameof(AddDiscountB))]
    public decimal? DiscountB { get => _discountB; set => SetProperty(() => DiscountB, ref _discountB, value); }
    private decimal? _discountC;
    [RequiredRule(IsEnableValidationProperty = nameof(AddDiscountC))]
    public decimal? DiscountC { get => _discountC; set => SetProperty(() => DiscountC, ref _discountC, value); }

    private DiscountType _discountTypeA;
    public DiscountType DiscountTypeA { get => _discountTypeA; set => _discountTypeA = value; }
    private DiscountType _discountTypeB;
    public DiscountType DiscountTypeB { get => _discountTypeB; set => _discountTypeB = value; }
    private DiscountType _discountTypeC;
    public DiscountType DiscountTypeC { get => _discountTypeC; set => _discountTypeC = value; }

    /// <summary>
    /// A non-null Discount makes DiscountDateRange mandatory through ValidateDiscountDateRange; the
    /// request sends it with DiscountPriceType fixed to ExtendedPrice.
    /// </summary>
    private decimal? _discount;
    public decimal? Discount { get => _discount; set => _discount = value; }

    private bool _roundupA;
    public bool RoundupA { get => _roundupA; set => _roundupA = value; }
    private bool _roundupB;
    public bool RoundupB { get => _roundupB; set => _roundupB = value; }
    private bool _roundupC;
    public bool RoundupC { get => _roundupC; set => _roundupC = value; }

    private RoundupOption? _roundupOptionA;
    /// <summary>
    /// The rounding option is required only while RoundupA is set; B and C mirror this.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(RoundupA))]
    public RoundupOption? RoundupOptionA { get => _roundupOptionA; set => SetProperty(() => RoundupOptionA, ref _roundupOptionA, value); }
    private RoundupOption? _roundupOptionB;
    [RequiredRule(IsEnableValidationProperty = nameof(RoundupB))]
    public RoundupOption? RoundupOptionB { get => _roundupOptionB; set => SetProperty(() => RoundupOptionB, ref _roundupOptionB, value); }
    private RoundupOption? _roundupOptionC;
    [RequiredRule(IsEnableValidationProperty = nameof(RoundupC))]
    public RoundupOption? RoundupOptionC { get => _roundupOptionC; set => SetProperty(() => RoundupOptionC, ref _roundupOptionC, value); }

    /// <summary>
    /// Read by GetDefaultPercentHeader, so it has to be assigned before the headers are built.
    /// </summary>
    public bool IsMarkupMode { get; set; }

    private DateRange? _discountDateRange;
    /// <summary>
    /// ValidateNullValue makes the rule run even when no range is chosen, which is the case where a
    /// Discount without dates must fail.
    /// </summary>
    [ActionRule(Action = nameof(ValidateDiscountDateRange), ValidateNullValue = true, ErrorMessageCode = nameof(OMS.Resources.Dictionary.v_RequiredMessage))]
    public DateRange? DiscountDateRange { get => _discountDateRange; set => SetProperty(() => DiscountDateRange, ref _discountDateRange, value); }

    /// <summary>
    /// Stays null unless the view was opened with an "InputModel" parameter; it drives warehouse
    /// preselection and is passed through unchanged as the request's Filter.
    /// </summary>
    private BulkPriceUpdateFilter? _filter;
    #endregion

    protected override async Task<bool> InitializeInternal()
    {
        // The finally block clears the busy state even if loading settings or warehouses throws.
        Wait(true);
        try
        {
            var companySetting = await _companySettingsProvider.Get();
            IsMarkupMode = companySetting.UseMarkupForSellingPrice;
            // These calls come after IsMarkupMode is set, because GetDefaultPercentHeader reads
            // that flag.
            PercentHeaderA = GetDefaultPercentHeader();
            PercentHeaderB = GetDefaultPercentHeader();
            PercentHeaderC = GetDefaultPercentHeader();

            if (ViewParams.HasValue<BulkPriceUpdateFilter>("InputModel"))
            {
                _filter = ViewParams.Get<BulkPriceUpdateFilter>("InputModel");
            }
            var warehouses = await _warehouseService.GetAll(true);
            // With zero or one warehouse no list is offered, so Warehouses and SelectedWarehouses
            // remain null.
            if (warehouses.Count > 1)
            {
                // The synthetic entry is inserted into the list returned by the service, placing
                // it first in the choices.
                warehouses.Insert(0, GenerateEmptyWarehouse());
                Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
                // A missing filter or WarehouseId falls back to -1, which selects "All Stores".
                // For example, WarehouseId 5 selects the warehouse with Id 5, and the selection is
                // empty if no such warehouse is listed.
                SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(warehouses.Where(x => x.Id == (_filter?.WarehouseId ?? -1)));
            }
        }
        finally
        {
            Wait(false);
        }
        // Base initialization runs only after the busy state has been cleared.
        return await base.InitializeInternal();
    }

    private string GetDefaultPercentHeader()
    {
        return IsMarkupMode ? OMS.Resources.Dictionary.m_Markup : OMS.Resources.Dictionary.m_Margin;
    }

    private WarehouseDto GenerateEmptyWarehouse()
    {
        var emptyWarehouse = new WarehouseDto();
        // -1 is the marker that ApplyItemPricingAsync turns into a null warehouse id.
        emptyWarehouse.Id = -1;
        emptyWarehouse.Name = "All Stores";
        return emptyWarehouse;
    }

    private bool CanApplyItemPricingAsync(BaseChildControl window)
    {
        // HasErrors reflects the validation rules on this class, so any failing RequiredRule or
        // ActionRule disables the command.
        return !HasErrors && !HasUnhandledErrors;
    }

    private async Task ApplyItemPricingAsync(BaseChildControl window)
    {
        Wait(true);
        try
        {
            // A tier needs both a base and a percent. If only one was entered, both are nulled so
            // the request carries neither. For example, base chosen but percent empty gives
            // PriceBaseA null and PriceValueA null, while that tier's discount and rounding fields
            // are still sent as they stand.
            if (SelectedPriceBaseA == null || PercentA == null)
            {
                SelectedPriceBaseA = null;
                PercentA = null;
            }
            if (SelectedPriceBaseB == null || PercentB == null)
            {
                SelectedPriceBaseB = null;
                PercentB = null;
            }
            if (SelectedPriceBaseC == null || PercentC == null)
            {
                SelectedPriceBaseC = null;
                PercentC = null;
            }
            var dto = new BulkPriceUpdateItemPricingDto
            {
                PriceBaseA = SelectedPriceBaseA,
                SaveAsFixedA = SaveAsFixedA,
                PriceValueA = PercentA,
                MarginTypeA = MarginTypeA,
                AddDiscountA = AddDiscountA,
                DiscountA = DiscountA,
                DiscountTypeA = DiscountTypeA,
                RoundupA = RoundupA,
                RoundupOptionA = RoundupOptionA,
                PriceBaseB = SelectedPriceBaseB,
                SaveAsFixedB = SaveAsFixedB,
                PriceValueB = PercentB,
                MarginTypeB = MarginTypeB,
                AddDiscountB = AddDiscountB,
                DiscountB = DiscountB,
                DiscountTypeB = DiscountTypeB,
                RoundupB = RoundupB,
                RoundupOptionB = RoundupOptionB,
                PriceBaseC = SelectedPriceBaseC,
                SaveAsFixedC = SaveAsFixedC,
                PriceValueC = PercentC,
                MarginTypeC = MarginTypeC,
                AddDiscountC = AddDiscountC,
                DiscountC = DiscountC,
                DiscountTypeC = DiscountTypeC,
                RoundupC = RoundupC,
                RoundupOptionC = RoundupOptionC,
                Discount = Discount,
                DiscountPriceFrom = DiscountDateRange?.StartDate,
                DiscountPriceTo = DiscountDateRange?.EndDate,
                DiscountPriceType = DiscountType.ExtendedPrice,
                Filter = _filter,
                WarehouseIds = SelectedWarehouses?.Where(x => x.Id != null).Select(x => x.Id == -1 ? null : x.Id).ToList(),
            };
            // This replaces the WarehouseIds set in the initializer. Entries with a null Id are
            // skipped and -1 becomes null. For example, selecting All Stores and store 7 gives
            // [null, 7], while a null or empty selection gives [null].
            if (SelectedWarehouses?.Count > 0)
            {
                dto.WarehouseIds = SelectedWarehouses.Where(x => x.Id != null).Select(x => x.Id == -1 ? null : x.Id).ToList();
            }
            else
            {
                dto.WarehouseIds = new List<long?> { null };
            }
            // If this call throws, the busy state is still cleared, but the message and window
            // close below are skipped.
            await _itemService.BulkPriceUpdateItemPricing(dto);
        }
        finally
        {
            Wait(false);
        }
        // Sent only after the service call has completed, so listeners see the updated prices.
        Messenger.Send<object>(EventMessageTypes.ItemPricingUpdated, null);
        // IsCancel false reports the dialog as confirmed, not dismissed.
        NavigationManager.CloseWindow(window, new CloseParameter
        {
            IsCancel = false
        });
    }

    private bool ValidateDiscountDateRange()
    {
        // Valid when there is no Discount or the range is non-empty. For example, a Discount of 10
        // with a null range yields false and produces the required-value error.
        return Discount is null || DiscountDateRange?.IsEmpty == false;
    }
}
