/*
 * Backs a form for adding a value to a custom dictionary: it holds the typed name and asks the
 * server whether that name is unique under the chosen parent. Navigation parameters supply the
 * parent id and an optional search text, and that text becomes the starting name. Each change of
 * Name starts a server check whose answer is stored in IsNameUnique and then fed back into Name's
 * validation rules.
 */
using Microsoft.VisualStudio.Threading;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.CustomDictionary;

public class AddCustomDictionaryValueViewModel : EditViewModel
{
    private readonly NavigationExplorer _navigationExplorer;
    private readonly CustomDictionaryService _customDictionaryService;
    
    private bool _isNameUnique;
    private string _search;
    
    private long? _parentId;
    private string _name;
    private string _description;
    private int? _index;

    public AddCustomDictionaryValueViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        NavigationExplorer navigationExplorer,
        CustomDictionaryService customDictionaryService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _customDictionaryService = customDictionaryService;
    }

    #region Properties

    public long? ParentId => _parentId;
    public bool IsNameUnique
    {
        get => _isNameUnique;
        set => _isNameUnique = value;
    }

    /// <summary>
    /// The rules run by Order: required first, then server uniqueness read from the IsNameUnique
    /// flag, then the 50-character limit.
    /// </summary>
    [ServerUniqueRule(Order = 1, IsUniqueProperty = "IsNameUnique", ErrorMessage = "Name is not unique.")]
    [RequiredRule(Order = 0)]
    [StringLengthRule(50, null, Order = 2)]
    public string Name
    {
        get => _name;
        set
        {
            SetProperty(() => Name, ref _name, value);
            // The check starts without being awaited, so the setter returns before IsNameUnique is
            // updated, and validation re-runs once the answer arrives.
            ValidateNameUniqueAsync(value).Forget();
        }
    }

    public string Description => _description;
    
    public int? Index => _index;
    
    #endregion
    
    #region Methods

    protected override void InitViewParamsInternal()
    {
        // This Id parameter is the parent dictionary's id, not the new value's own Id. Without it
        // ParentId stays null and no uniqueness check ever runs.
        if (ViewParams.HasValue<long>(nameof(Id)))
        {
            _parentId = ViewParams.Get<long>(nameof(Id));
        }
        
        // Add new
        if (ViewParams.HasValue<string>("AddNewSearch"))
        {
            _search = ViewParams.Get<string>("AddNewSearch");
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Assigning through the property runs the setter, so a prefilled search text already
        // starts a check. The awaited call below makes sure a result is in place before base
        // initialization.
        Name = _search;
        
        if (!string.IsNullOrEmpty(Name))
        {
            await ValidateNameUniqueAsync(Name);
        }
        
        return await base.InitializeInternal();
    }
    
    private async Task ValidateNameUniqueAsync(string value)
    {
        // With no parent or a blank name there is nothing to compare, so IsNameUnique keeps its
        // previous value.
        if (!ParentId.HasValue || string.IsNullOrWhiteSpace(value))
        {
            return;
        }
        
        IsNameUnique = await _customDictionaryService.IsCustomDictionaryValueNameUnique(Id, ParentId.Value, value);
        Validate(() => Name);
    }

    #endregion
}
