/*
 * Edits one preset time entry of the company settings: a display name and a From and optional To
 * time of day. The times are stored in the DTO as DateTime values on the minimum date. Every rule
 * lets a row pass when all three fields are blank, so empty rows are valid. Once any field is
 * filled, the name and From are required, and To is required unless the model's NotUseRange flag
 * is set. The same check methods back both the per-property ActionRule attributes and Validate.
 */
using OMS.Models.Shared.PresetSettings;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Settings;

public class PresetTimeSettingViewModel : EditViewModel<PresetTimeSettingDto>
{
    public PresetTimeSettingViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public CompanySettingsEditViewModel ParentViewModel { get; set; }

    [ActionRuleAttribute(Order = 0, Action = nameof(ValidateDisplayName), ErrorMessageCode = "v_RequiredMessage", ValidateNullValue = true)]
    public string DisplayName { get => Model.DisplayName; set => SetProperty(() => DisplayName, () => Model.DisplayName, Model, value); }

    [ActionRuleAttribute(Order = 0, Action = nameof(ValidatePresetTimeFrom), ErrorMessageCode = "v_RequiredMessage", ValidateNullValue = true)]
    [ActionRuleAttribute(Order = 1, Action = nameof(ValidatePresetTimes), ErrorMessage = "Can't be more than 'To'", ValidateNullValue = true)]
    public TimeSpan? PresetTimeFrom { get => Model.PresetTimeFrom?.TimeOfDay; set => SetProperty(() => PresetTimeFrom, () => Model.PresetTimeFrom, Model, DateTime.MinValue + value); }

    [ActionRuleAttribute(Order = 0, Action = nameof(ValidatePresetTimeTo), ErrorMessageCode = "v_RequiredMessage", ValidateNullValue = true)]
    [ActionRuleAttribute(Order = 1, Action = nameof(ValidatePresetTimes), ErrorMessage = "Can't be less than 'From'", ValidateNullValue = true)]
    public TimeSpan? PresetTimeTo { get => Model.PresetTimeTo?.TimeOfDay; set => SetProperty(() => PresetTimeTo, () => Model.PresetTimeTo, Model, DateTime.MinValue + value); }

    public bool NotUseRange => Model.NotUseRange;

    public bool Deleted { get => Model.Deleted; set { Model.Deleted = value; RaisePropertyChanged(() => Deleted); } }

    public bool IsEmptyAllRequiredFields => string.IsNullOrEmpty(DisplayName)
        && !PresetTimeFrom.HasValue
        && !PresetTimeTo.HasValue;

    public override ValidationResult Validate()
    {
        // The checks short-circuit in this order, so the first failing one decides the result.
        if (!ValidateDisplayName() || !ValidatePresetTimes() || !ValidatePresetTimeFrom() || !ValidatePresetTimeTo())
        {
            return ValidationResult.Fail;
        }

        return ValidationResult.Successful;
    }

    private bool ValidateDisplayName()
    {
        if (!String.IsNullOrEmpty(DisplayName))
        {
            return true;
        }

        return IsEmptyAllRequiredFields;
    }

    private bool ValidatePresetTimeFrom()
    {
        if (PresetTimeFrom != null)
        {
            return true;
        }

        return IsEmptyAllRequiredFields;
    }

    private bool ValidatePresetTimeTo()
    {
        // When the range is not used, To is optional even on a partly filled row.
        if (PresetTimeTo != null || this.NotUseRange)
        {
            return true;
        }

        return IsEmptyAllRequiredFields;
    }

    private bool ValidatePresetTimes()
    {
        // The order check applies only when To is set and the range is in use.
        if (PresetTimeTo != null && !NotUseRange)
        {
            // If From is null, the lifted comparison is false, so the row passes here and the From
            // check reports the error instead. Equal times pass, while To 08:00 with From 09:00
            // fails.
            if (PresetTimeTo < PresetTimeFrom)
            {
                return false;
            }
        }

        return true;
    }
}
