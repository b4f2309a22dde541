/*
 * Binds the fields of an LTL carrier settings object of type T for the view. Each property getter
 * reads straight from Model, and each setter goes through SetProperty, which writes into Model;
 * when a value really changes, SetProperty re-validates the whole view model and refreshes its
 * errors. Assigning a new Model first runs the OnModelLoaded hook, so subclasses can remember
 * loaded values, and then calls RaisePropertiesChanged. WasExplicitlyCleared is true only when the
 * stored flag is set, the settings came from the server, and a reflection check finds Model equal
 * to a freshly created T.
 */
using OMS.Models.Shared.LtlSettings;
using OMS.Models.Shared.Enums;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using System.Linq.Expressions;
using System.Reflection;

namespace OMS.ViewModels.LtlSettings;

/// <summary>
/// Represents a Ltl Settings View Model
/// </summary>
public class BaseLtlViewModel<T> : ValidationViewModel where T : BaseLtlSettingsDto, new()
{
    /// <summary>
    /// Starts as a new T in the constructor, so Model is not null unless a caller assigns null to
    /// it.
    /// </summary>
    private T _model;
    private bool _wasExplicitlyCleared;
    /// <summary>
    /// Filled only by the ParentViewModel setter, which wraps each parent in a new WeakReferenceEx;
    /// until then the field is null, so ParentViewModel must be set before it is read.
    /// </summary>
    private WeakReferenceEx<LtlSettingsViewModel> _parentViewModel = default!;

    public BaseLtlViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger? messenger,
        ViewParams viewParams)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        _model = new T();
    }

    /// <summary>
    /// A reference to the parent view model
    /// </summary>
    public LtlSettingsViewModel ParentViewModel
    {
        get => _parentViewModel.Target;
        set => _parentViewModel = new WeakReferenceEx<LtlSettingsViewModel>(value);
    }

    public T Model
    {
        get => _model;
        set
        {
            // OnModelLoaded runs before RaisePropertiesChanged so that values a subclass takes
            // from the new model, such as the loaded client id or API key, are already in place
            // when bindings re-read properties like ClientSecretIsSet.
            _model = value;
            OnModelLoaded();
            RaisePropertiesChanged();
        }
    }

    /// <summary>
    /// Indicates whether or not the LTL settings in this property has been loaded from the server
    /// </summary>
    public bool WasLoadedFromServer { get; set; }

    /// <summary>
    /// Indicated whether the model was explicitly cleared of values by the user
    /// </summary>
    public bool WasExplicitlyCleared { get => _wasExplicitlyCleared && WasLoadedFromServer && IsModelBlank(); set => _wasExplicitlyCleared = value; }

    #region FedEx
    public bool OverrideCompanyBillingSettings
    {
        get => Model.OverrideCompanyBillingSettings;
        set => SetProperty(() => OverrideCompanyBillingSettings, () => Model.OverrideCompanyBillingSettings, Model, value);
    }
    public LtlCarrierCompanyNameSource LtlCarrierCompanyNameSource
    {
        get => Model.LtlCarrierCompanyNameSource;
        set => SetProperty(() => LtlCarrierCompanyNameSource, () => Model.LtlCarrierCompanyNameSource, Model, value);
    }

    /// <summary>
    /// These seven billing fields carry a required rule that applies only while
    /// OverrideCompanyBillingSettings is true; with the override off, they may stay empty and still
    /// pass.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(OverrideCompanyBillingSettings))]
    public string? CompanyName
    {
        get => Model.CompanyName;
        set => SetProperty(() => CompanyName, () => Model.CompanyName, Model, value);
    }

    [RequiredRule(IsEnableValidationProperty = nameof(OverrideCompanyBillingSettings))]
    public string? BillingAddress
    {
        get => Model.BillingAddress;
        set => SetProperty(() => BillingAddress, () => Model.BillingAddress, Model, value);
    }

    [RequiredRule(IsEnableValidationProperty = nameof(OverrideCompanyBillingSettings))]
    public string? BillingAddressState
    {
        get => Model.BillingAddressState;
        set => SetProperty(() => BillingAddressState, () => Model.BillingAddressState, Model, value);
    }

    [RequiredRule(IsEnableValidationProperty = nameof(OverrideCompanyBillingSettings))]
    public string? BillingAddressCity
    {
        get => Model.BillingAddressCity;
        set => SetProperty(() => BillingAddressCity, () => Model.BillingAddressCity, Model, value);
    }

    [RequiredRule(IsEnableValidationProperty = nameof(OverrideCompanyBillingSettings))]
    public string? BillingAddressZipCode
    {
        get => Model.BillingAddressZipCode;
        set => SetProperty(() => BillingAddressZipCode, () => Model.BillingAddressZipCode, Model, value);
    }

    [RequiredRule(IsEnableValidationProperty = nameof(OverrideCompanyBillingSettings))]
    public string? BillingAddressCountry
    {
        get => Model.BillingAddressCountry;
        set => SetProperty(() => BillingAddressCountry, () => Model.BillingAddressCountry, Model, value);
    }

    [RequiredRule(IsEnableValidationProperty = nameof(OverrideCompanyBillingSettings))]
    public string? BillingAddressPhone
    {
        get => Model.BillingAddressPhone;
        set => SetProperty(() => BillingAddressPhone, () => Model.BillingAddressPhone, Model, value);
    }

    #endregion

    /// <summary>
    /// True only when there are neither ordinary nor unhandled errors; LtlCredentialsViewModel uses
    /// it as the can-execute condition of AuthorizeCommand.
    /// </summary>
    public bool IsValid => !HasErrors && !HasUnhandledErrors;

    /// <summary>
    /// One field can make the others required (FieldsAreRequired and the like), so a change
    /// re-validates the credential as a whole and refreshes each field's errors.
    /// </summary>
    protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
    {
        // Validation and the errors refresh run only when the base reports a change, so assigning
        // the same value again does no work; the base result is returned unchanged.
        var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
        if (result)
        {
            Validate();
            ValidationManager.RaiseErrorsChanged(this);
        }

        return result;
    }

    /// <summary>
    /// Called from the Model setter for every assigned model, before property-change notifications;
    /// the base version does nothing.
    /// </summary>
    protected virtual void OnModelLoaded()
    {
    }

    /// <summary>
    /// Returns true when every public instance property that can be both read and written, apart
    /// from WarehouseId, equals its value on a new T; the first mismatch returns false. Value types
    /// are boxed and compared with object.Equals, so they compare by value.
    /// </summary>
    private bool IsModelBlank()
    {
        // Create a fresh instance to compare against
        var blankModel = new T();
        
        foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            // Skip properties that can't be read or are not used
            if (!property.CanRead || !property.CanWrite || property.Name == "WarehouseId")
            {
                continue;
            }

            var currentValue = property.GetValue(Model);
            var blankValue = property.GetValue(blankModel);

            // Compare values with special handling for strings
            if (property.PropertyType == typeof(string))
            {
                // A null string and an empty string count as equal: for example, CompanyName "" on
                // Model against null on the blank model gives "" and "", so they match. A string
                // of spaces, however, does not match.
                currentValue = (string?)currentValue ?? string.Empty;
                blankValue = (string?)blankValue ?? string.Empty;
            }

            // If any property doesn't match the blank model's value, it's not blank
            if (!Equals(currentValue, blankValue))
            {
                return false;
            }
        }

        return true;
    }
}
