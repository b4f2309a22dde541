/*
 * Gathers a name, a brand and notes for a new offer catalog, checks them, and submits the catalog
 * and its prepared lines through OfferCatalogService. The lines, counts, brands, rate options and
 * incoming PO ids arrive once through the "InputModel" view parameter. Create checks that the name
 * is present, that lines exist and that the name is unused. It then writes resolved rates onto the
 * lines through CreateCatalogOfferRateRule, calls the service, and sets a CreateOfferCatalogResult
 * on the dialog container. Each failure, including a service exception, is shown in the single
 * name error label.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Crm;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.CrmInventoryOverview.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.Models.Shared.Crm.OfferCatalog;
using OMS.Remote.Services;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.Remote.Services.Crm;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using OMS.ViewModels.CrmInventoryOverview.Models;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;

public class CreateOfferCatalogDialogViewModel : EditViewModel
{
    private readonly OfferCatalogService _offerCatalogService;
    /// <summary>
    /// Produces both the rate summary text and the rate for each line, and both depend on
    /// UseCurrentPriceForMissingRates.
    /// </summary>
    private readonly CreateCatalogOfferRateRule _offerRateRule;

    private IList<NameDto> _brands;

    private IList<CreateOfferCatalogLineModel> _lines;

    /// <summary>
    /// Starts as an empty list so the summary and HasRateSummary work before input is read.
    /// InitViewParamsInternal also replaces a null input list with an empty one.
    /// </summary>
    private IList<CreateCatalogRateOption> _rateOptions = new List<CreateCatalogRateOption>();

    private string _selectedIncomingPoIds;

    private int _itemCount;

    private int _incomingPoCount;

    private string _catalogName = default;

    private long? _brandId = default;

    private string _notes = default;
    
    // Inline error label on the dialog's name field.
    private string _nameError;

    private bool _isNameErrorVisible;

    /// <summary>
    /// Starts as true, so missing rates fall back to the current price unless the rule decides
    /// otherwise.
    /// </summary>
    private bool _useCurrentPriceForMissingRates = true;

    private string _rateSummaryText;

    public CreateOfferCatalogDialogViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger, 
        OfferCatalogService offerCatalogService, 
        CreateCatalogOfferRateRule offerRateRule) 
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _offerCatalogService = offerCatalogService;
        _offerRateRule = offerRateRule;
    }

    public AsyncDelegateCommand<BaseDialogContent> CreateCommand =>
        GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(
            () => CreateCommand, Create, CanCreate);

    public DelegateCommand CancelCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(
            () => CancelCommand, Cancel);

    /// <summary>
    /// The attribute feeds HasErrors, which CanCreate checks. Create still trims the name and
    /// checks it again, because it submits the trimmed value.
    /// </summary>
    [RequiredRule]
    public string CatalogName { get => _catalogName; set => SetProperty(() => CatalogName, ref _catalogName, value); }

    public long? BrandId { get => _brandId; set { _brandId = value; RaisePropertyChanged(() => BrandId); } }

    public IList<NameDto> Brands => _brands;

    public string Notes { get => _notes; set { _notes = value; RaisePropertyChanged(() => Notes); } }

    public int ItemCount => _itemCount;

    public int IncomingPoCount => _incomingPoCount;

    /// <summary>
    /// A count of 1 uses the singular resource. Any other count, including 0, goes through the
    /// plural format.
    /// </summary>
    public string ItemCountText =>
        ItemCount == 1
            ? OMS.Resources.Dictionary.l_CrmCatalogItemCountOne
            : string.Format(OMS.Resources.Dictionary.l_CrmCatalogItemCountMany, ItemCount);

    /// <summary>
    /// When there are no incoming POs, the "none" resource is used instead of formatting a count of
    /// 0.
    /// </summary>
    public string IncomingPoSummaryText =>
        IncomingPoCount > 0
            ? string.Format(OMS.Resources.Dictionary.l_CrmCatalogIncomingPosIncluded, IncomingPoCount)
            : OMS.Resources.Dictionary.l_CrmCatalogIncomingPosNone;

    public string NameError
    {
        get => _nameError;
        set { _nameError = value; RaisePropertyChanged(() => NameError); }
    }

    public bool IsNameErrorVisible
    {
        get => _isNameErrorVisible;
        set { _isNameErrorVisible = value; RaisePropertyChanged(() => IsNameErrorVisible); }
    }

    /// <summary>
    /// Changing the flag recomputes the summary at once, because the same flag decides how missing
    /// rates are resolved on the lines.
    /// </summary>
    public bool UseCurrentPriceForMissingRates { get => _useCurrentPriceForMissingRates; set { _useCurrentPriceForMissingRates = value; RaisePropertyChanged(() => UseCurrentPriceForMissingRates); RefreshRateSummary(); } }

    public string RateSummaryText
    {
        // Computed lazily on first read; the flag's setter recomputes it through RefreshRateSummary.
        get => _rateSummaryText ??= ComputeRateSummaryText();
        set { _rateSummaryText = value; RaisePropertyChanged(() => RateSummaryText); }
    }

    public bool HasRateSummary => _rateOptions != null && _rateOptions.Count > 0;

    private string ComputeRateSummaryText()
    {
        // Summarise and DescribeSummary both get the current flag, so the text matches what
        // ApplyResolvedRatesToLines will write.
        var summary = _offerRateRule.Summarise(_rateOptions, UseCurrentPriceForMissingRates);
        return _offerRateRule.DescribeSummary(summary, UseCurrentPriceForMissingRates);
    }

    private void RefreshRateSummary()
    {
        RateSummaryText = ComputeRateSummaryText();
        // HasRateSummary is raised here because it has no setter of its own to notify bindings.
        RaisePropertyChanged(() => HasRateSummary);
    }

    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<CreateOfferCatalogInput>("InputModel"))
        {
            var input = ViewParams.Get<CreateOfferCatalogInput>("InputModel");
            _brands = input.Brands;
            _itemCount = input.ItemCount;
            _incomingPoCount = input.IncomingPoCount;
            _lines = input.Lines;
            _rateOptions = input.RateOptions ?? new List<CreateCatalogRateOption>();
            _selectedIncomingPoIds = input.SelectedIncomingPoIds;
        }
    }

    private async Task<bool> Create(BaseDialogContent dialog)
    {
        // Errors from an earlier attempt are cleared first, so a retry does not show a stale
        // message.
        NameError = null;
        IsNameErrorVisible = false;
        var name = CatalogName?.Trim();
        if (string.IsNullOrWhiteSpace(name))
        {
            ShowNameError(OMS.Resources.Dictionary.v_CrmCatalogNameRequired);
            return false;
        }
        // Missing lines are also reported through the name error label, because the dialog has
        // only one error slot.
        if (_lines == null || _lines.Count == 0)
        {
            ShowNameError(OMS.Resources.Dictionary.v_CrmCatalogNoItems);
            return false;
        }

        // Local duplicate-name pre-check: archived catalogs count too, and
        // names are compared trimmed and case-insensitively.
        var existing = await _offerCatalogService.Search(new OfferCatalogFilter
        {
            Name = name,
            IncludeArchived = true,
            Skip = 0,
            Take = 50
        });
        // The exact comparison is what decides a duplicate. For example, an existing "  Summer Set
        // " blocks a new "summer set". Archived catalogs count, and only the first 50 search
        // results are compared.
        if (existing is not null && existing.Any(
                c => string.Equals(c.Name?.Trim(), name, System.StringComparison.OrdinalIgnoreCase)))
        {
            ShowNameError(OMS.Resources.Dictionary.v_CrmCatalogNameDuplicate);
            return false;
        }

        // Rates are resolved at submit time, so the final value of the flag is the one applied.
        ApplyResolvedRatesToLines();

        var request = new CreateOfferCatalogModel
        {
            Name = name,
            BrandId = BrandId,
            Notes = Notes,
            SelectedIncomingPoIds = _selectedIncomingPoIds,
            Lines = _lines
        };

        try
        {
            var id = await _offerCatalogService.Create(request);
            
            // The result carries the id the service returned, the trimmed name, and the brand and
            // notes as submitted.
            dialog?.DialogContainer.SetResult(
                new CreateOfferCatalogResult
                {
                    NewCatalogId = id,
                    CatalogName = name,
                    BrandId = BrandId,
                    Notes = Notes
                });
            
            return true;
        }
        catch (System.Exception ex)
        {
            // The exception message is shown as it is in the name error label.
            ShowNameError(ex.Message);
            return false;
        }
    }

    private bool CanCreate(BaseDialogContent dialog)
    {
        return !HasErrors;
    }

    private void Cancel(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(null);
    }

    private void ShowNameError(string message)
    {
        NameError = message;
        IsNameErrorVisible = true;
    }
    
    /// <summary>
    /// Sets each line's Rate from the rate option with the same ItemId, using the rule and the
    /// current flag. Null options are skipped, and for duplicate ItemIds the first option wins. For
    /// options A(item 5), B(item 5) and C(item 7), the index is {5: A, 7: C}.
    /// </summary>
    private void ApplyResolvedRatesToLines()
    {
        if (_lines == null || _rateOptions == null)
            return;

        // Build a quick-lookup index over the rate options.
        var optionByItemId = _rateOptions
            .Where(x => x != null)
            .GroupBy(x => x.ItemId)
            .ToDictionary(g => g.Key, g => g.First());

        foreach (var line in _lines)
        {
            // A line with no matching option, such as item 9 in that example, keeps the Rate it
            // already had.
            if (!optionByItemId.TryGetValue(line.ItemId, out var option))
                continue;

            line.Rate = _offerRateRule.ResolveRate(option, UseCurrentPriceForMissingRates);
        }
    }
}
