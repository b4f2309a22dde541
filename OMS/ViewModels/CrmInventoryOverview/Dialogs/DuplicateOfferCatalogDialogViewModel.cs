/*
 * Copies an existing offer catalog under a new name through OfferCatalogService. The source id,
 * original name, item count, brand and notes come once from the "InputModel" view parameter. The
 * user types the new name and may edit the prefilled notes. Duplicate rejects a blank or
 * already-used name, calls the service, and on success sets a DuplicateOfferCatalogResult on the
 * dialog container; Cancel sets null. IsSubmitting stays set for the whole round trip and blocks
 * both the method and its command.
 */
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter.Crm;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Models.Shared.Crm.OfferCatalog;
using OMS.Remote.Services;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.Remote.Services.Crm;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;

public class DuplicateOfferCatalogDialogViewModel : EditViewModel
{
    private readonly OfferCatalogService _offerCatalogService;

    /// <summary>
    /// Identifies the catalog to copy. It is read only when the duplicate request is built.
    /// </summary>
    private long _sourceCatalogId;

    private string _originalName = default;

    private int _itemCount;

    private string _brandDisplay = default;

    private string _newName = default;

    private string _notes = default;

    private string _errorMessage;
    
    private bool _isSubmitting;

    public DuplicateOfferCatalogDialogViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        OfferCatalogService offerCatalogService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _offerCatalogService = offerCatalogService;
    }

    public AsyncDelegateCommand<BaseDialogContent> DuplicateCommand =>
        GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(
            () => DuplicateCommand, Duplicate, CanDuplicate);

    public DelegateCommand CancelCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(
            () => CancelCommand, Cancel);

    public string OriginalName => _originalName;

    public int ItemCount => _itemCount;

    public string BrandDisplay => _brandDisplay;

    [RequiredRule]
    public string NewName { get => _newName; set => SetProperty(() => NewName, ref _newName, value); }

    public string Notes { get => _notes; set { _notes = value; RaisePropertyChanged(() => Notes); } }

    public string ErrorMessage
    {
        get => _errorMessage;
        set { _errorMessage = value; RaisePropertyChanged(() => ErrorMessage); }
    }

    public bool IsSubmitting
    {
        get => _isSubmitting;
        set { _isSubmitting = value; RaisePropertyChanged(() => IsSubmitting); }
    }

    protected override void InitViewParamsInternal()
    {
        if (!ViewParams.HasValue<DuplicateOfferCatalogInput>("InputModel"))
        {
            return;
        }

        var input = ViewParams.Get<DuplicateOfferCatalogInput>("InputModel");

        _sourceCatalogId = input.SourceCatalogId;
        _originalName = input.OriginalName;
        _itemCount = input.ItemCount;
        // A blank brand is turned into an em dash once, here, rather than in a getter.
        _brandDisplay = string.IsNullOrWhiteSpace(input.BrandDisplay) ? "—" : input.BrandDisplay;
        _notes = input.OriginalNotes;
        // The field is set directly, so the setter, its notification and its validation do not
        // run. The user starts with an empty name.
        _newName = null;
    }

    private async Task<bool> Duplicate(BaseDialogContent dialog)
    {
        // Stops a second run while a request is still pending.
        if (IsSubmitting)
            return false;

        ErrorMessage = null;

        var name = NewName?.Trim();
        // A blank name returns false and sets no message.
        if (string.IsNullOrWhiteSpace(name))
            return false;
        
        IsSubmitting = true;
        try
        {
            var existing = await _offerCatalogService.Search(new OfferCatalogFilter
            {
                Name = name,
                IncludeArchived = true,
                Skip = 0,
                Take = 50
            });
            // Names are compared trimmed and case-insensitively over the first 50 results,
            // archived catalogs included. For example, an existing "Basics " blocks a new
            // "basics".
            if (existing.Any(x => string.Equals(x.Name?.Trim(), name, System.StringComparison.OrdinalIgnoreCase)))
            {
                ErrorMessage = "A catalog with this name already exists.";
                return false;
            }

            long newId;
            // Only the duplicate call is wrapped, so its failure message goes to ErrorMessage. An
            // exception from Search propagates out, and the finally block still clears
            // IsSubmitting.
            try
            {
                newId = await _offerCatalogService.Duplicate(
                    new DuplicateOfferCatalogModel
                    {
                        SourceCatalogId = _sourceCatalogId,
                        Name = name,
                        Notes = Notes
                    });

            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }

            dialog?.DialogContainer.SetResult(
                new DuplicateOfferCatalogResult
                {
                    NewCatalogId = newId,
                    NewName = name,
                    Notes = Notes
                });

            return true;
        }
        finally
        {
            // Runs on every exit, including the early duplicate-name return, so the command
            // becomes available again.
            IsSubmitting = false;
        }
    }

    private bool CanDuplicate(BaseDialogContent dialog)
    {
        // The command is disabled while a request is in flight or while validation reports errors.
        return !IsSubmitting && !HasErrors;
    }

    private void Cancel(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(null);
    }
}
