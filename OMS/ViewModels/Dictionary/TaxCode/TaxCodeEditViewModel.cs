/*
 * Edits a single tax code: loads it by Id, keeps a server-side uniqueness flag for Code current as
 * the user types, pages tax items into a searchable list, and saves through the tax code service.
 * The Code setter starts a fire-and-forget uniqueness check that stores its answer in IsNameUnique
 * and re-validates Code, which the ServerUniqueRule reads. After a save, an AddedTaxCode message
 * carries the returned model to listeners and edit mode ends.
 */
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;
using OMS.Resources;

namespace OMS.ViewModels.Dictionary.TaxCode;

public class TaxCodeEditViewModel : EditViewModel<TaxCodeDto>
{

    private readonly TaxCodeService _taxCodeService;
    private readonly TaxItemService _taxItemService;

    private ObservableRangeCollection<TaxItemDto> _taxItems;
    private bool _isEditMode = true;

    /// <summary>
    /// Starts false; InitializeInternal computes it before the form is used.
    /// </summary>
    private bool _isNameUnique;

    public TaxCodeEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, TaxCodeService taxCodeService, TaxItemService taxItemService) : base(validationManager, viewParams, navigationManager, messenger)
    {

        _taxCodeService = taxCodeService;
        _taxItemService = taxItemService;

        
    }
    
    public AsyncDelegateCommand<SearchFilterModel> SearchTaxItemsByNameCommand => GetAsyncCommand(() => SearchTaxItemsByNameCommand, SearchTaxItemsByName);
    
    /// <summary>
    /// Rules run in Order: required first, then string length, then the server uniqueness rule that
    /// reads IsNameUnique.
    /// </summary>
    [RequiredRule(Order = 0)]
    [StringLengthRule(3, Order = 1)]
    [ServerUniqueRule(Order = 2, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
    public string Code
    {
        get => Model.Code;
        set
        {
            SetProperty(() => Code, () => Model.Code, Model, value);
            // Forget discards the task, so the setter returns before the server answers;
            // IsNameUnique and the validation for Code update later, when the call completes.
            ValidateNameUniqueAsync().Forget();
        }
    }
    
    public bool IsNameUnique
    {
        get => _isNameUnique;
        set
        {
            _isNameUnique = value;
            RaisePropertyChanged(() => IsNameUnique);
        }
    }
    
    public string Description => Model.Description;
    
    public TaxCodeType Type => Model.Type;

    public bool IsInactive => Model.IsInactive;
    
    public ObservableRangeCollection<TaxItemDto> TaxItems
    {
        get => _taxItems;
        set
        {
            _taxItems = value;
            RaisePropertyChanged(() => TaxItems);
        }
    }
    public TaxItemDto TaxItem => Model.TaxItem;

    /// <summary>
    /// True while the form is being edited; a successful save ends it.
    /// </summary>
    public bool IsEditMode
    {
        get => _isEditMode;
        set => SetProperty(() => IsEditMode, ref _isEditMode, value);
    }
    public decimal? TaxRate => TaxItem?.TaxRate;
    
   
    protected override void InitViewParamsInternal()
    {
        // Id stays unset when the view params carry no Id, and Save treats a null Id as a new
        // code.
        if (ViewParams.HasValue<long?>(nameof(Id)))
        {
            Id = ViewParams.Get<long?>(nameof(Id));
        }
    }
    
    protected override async Task<bool> InitializeInternal()
    {
        // Model must be loaded first, because the uniqueness check reads Code from it.
        Model = await _taxCodeService.GetByIdAsync(Id);

        await ValidateNameUniqueAsync();
        // The first page of tax items is loaded with an empty search so the picker has options
        // when the form opens.
        await SearchTaxItemsByName(new SearchFilterModel());
        await base.InitializeInternal();
        return true;
    }

 
    protected override async Task<bool> Save(BaseChildControl window)
    {
        if (!HasErrors)
        {
            // A null Id means create; the returned Model carries the server-assigned Id and goes
            // out with the message.
            if (Id == null)
            {
                 Model =await _taxCodeService.SaveAsync(Model);
                 Messenger.Send(EventMessageTypes.AddedTaxCode, Model);
            }
            else
            {
                Model = await _taxCodeService.SaveAsync(Model);
                Messenger.Send(EventMessageTypes.AddedTaxCode, Model);
            }

            // Edit mode ends only after a successful save; a form with errors returns false below
            // and stays editable.
            IsEditMode = false;
            return true;
        }

        return false;
    }

    
    /// <summary>
    /// A Skip of 0 starts a new result list and any other Skip appends the page to the current one;
    /// for example, Skip 0 then Skip 20 with Take 20 yields up to 40 items. ActiveState All
    /// includes inactive tax items in the picker.
    /// </summary>
    private async Task<bool> SearchTaxItemsByName(SearchFilterModel filter)
    {
        var items = await _taxItemService.Search(new TaxItemFilter { Name = filter.Search, OrderBy = filter.OrderBy, OrderDirection = filter.OrderDirection, UpdatedFrom = filter.UpdatedFrom, UpdatedTo = filter.UpdatedTo, ActiveState = Shared.Common.Enums.ActiveState.All, Skip = filter.Skip, Take = filter.Take });

        if (filter.Skip == 0)
        {
            TaxItems = new ObservableRangeCollection<TaxItemDto>(items);
        }
        else
        {
            TaxItems.AddRange(items);
        }

        return true;
    }

    private async Task ValidateNameUniqueAsync()
    {
        // An empty Code counts as unique, so only the required rule reports it.
        if (string.IsNullOrEmpty(Code))
        {
            IsNameUnique = true;
        }
        else
        {
            // Both the current Id and Code go to the service; a new code sends a null Id.
            IsNameUnique = await _taxCodeService.NameUnique(Id,Code);
        }

        Validate(() => Code);
        // Re-raising command state lets Save's availability follow the new validation result.
        RaiseCanExecuteChanged();
    }
}
