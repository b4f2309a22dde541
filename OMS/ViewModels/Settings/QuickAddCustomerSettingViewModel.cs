/*
 * Represents one of the quick-add customer field slots, whose field type comes read-only from the
 * model. Its validation rule rejects a type that another of the parent's five slots already uses.
 * A slot with no type skips the rule.
 */
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Settings;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Settings;

public class QuickAddCustomerSettingViewModel : EditViewModel<QuickAddCustomerSettingDto>
{
    public QuickAddCustomerSettingViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public AddCustomerSettingsViewModel ParentViewModel { get; set; }

    [ActionRule(Order = 0, Action = nameof(IsTypeUnique), ValidateNullValue = false, ErrorMessage = "Type must be unique")]
    public AddCustomerFieldType? Type => Model.Type;

    /// <summary>
    /// Compares this slot's type with Field1 through Field5 of the parent, skipping empty slots and
    /// the slot holding this same row. If Field1 and Field3 share a type, each of them fails when
    /// validated.
    /// </summary>
    private bool IsTypeUnique()
    {
        // ParentViewModel is read without a null check, so it must be set before this rule runs on
        // a slot that has a type.
        if (this.Type is not null)
        {
            if (ParentViewModel.Field1 is not null && ParentViewModel.Field1 != this && ParentViewModel.Field1.Type == this.Type)
            {
                return false;
            }

            if (ParentViewModel.Field2 is not null && ParentViewModel.Field2 != this && ParentViewModel.Field2.Type == this.Type)
            {
                return false;
            }

            if (ParentViewModel.Field3 is not null && ParentViewModel.Field3 != this && ParentViewModel.Field3.Type == this.Type)
            {
                return false;
            }

            if (ParentViewModel.Field4 is not null && ParentViewModel.Field4 != this && ParentViewModel.Field4.Type == this.Type)
            {
                return false;
            }

            if (ParentViewModel.Field5 is not null && ParentViewModel.Field5 != this && ParentViewModel.Field5.Type == this.Type)
            {
                return false;
            }
        }

        return true;
    }
}
