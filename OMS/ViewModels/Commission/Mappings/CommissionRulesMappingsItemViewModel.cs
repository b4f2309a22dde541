/*
 * Wraps one commission rules mapping for a grid row. The Has flags read straight from the model
 * and report false while no model is set. Priority reads from and writes to the model's own
 * Priority, so edits land on the shared object.
 */
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Commission.Mappings;

public class CommissionRulesMappingsItemViewModel : ValidationViewModel
{
    private CommissionSettingsRulesMappingDto _model;

    public CommissionRulesMappingsItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) 
        : base(validationManager, navigationManager, messenger, viewParams)
    {
    }

    public CommissionSettingsRulesMappingDto Model { get => _model; set => SetProperty(() => Model, ref _model, value); }

    public bool HasUserGroup => Model?.HasUserGroup ?? false;
    public bool HasCategory => Model?.HasCategory ?? false;
    public bool HasUser => Model?.HasUser ?? false;
    public bool HasItem => Model?.HasItem ?? false;

    public int? Priority
    {
        get => Model?.Priority;
        // The setter writes through to Model.Priority, so Model must be set before Priority is
        // assigned.
        set => SetProperty(() => Priority, () => Model.Priority, Model, value);
    }

    /// <summary>
    /// Any unhandled error or any validation error makes the row invalid.
    /// CommissionRulesMappingsViewModel uses this to enable saving.
    /// </summary>
    public bool IsValid()
    {
        if (HasUnhandledErrors)
        {
            return false;
        }

        return !HasErrors;
    }
}
