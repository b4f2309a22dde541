/*
 * Exposes a customer's SSCC settings from its CustomerSsccSettingDto model as read-only
 * properties, so validation attributes can be applied to them. The company prefix carries
 * validation rules that depend on the GenerateLabel flag. A parent customer editor can be attached
 * through ParentViewModel.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Customer.Integrations;
using OMS.Navigation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.Integrations;

public class CustomerSsccSettingViewModel : EditViewModel<CustomerSsccSettingDto>
{
    /// <summary>
    /// Stays null until ParentViewModel is assigned, and the getter then returns null through the
    /// null-conditional.
    /// </summary>
    private Shared.Common.WeakReferenceEx<CustomerEditViewModel> _parentViewModel;

    public CustomerSsccSettingViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public CustomerEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new Shared.Common.WeakReferenceEx<CustomerEditViewModel>(value);
    }

    public bool GenerateLabel => Model.GenerateLabel;

    /// <summary>
    /// The required rule names GenerateLabel as its enabling property, so an empty prefix is tied
    /// to label generation being on. The length rule applies whatever GenerateLabel is.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(GenerateLabel))]
    [StringLengthRule(12)]
    public string SsccCompanyPrefix => Model.SsccCompanyPrefix;

    public bool PrintSsccLabelAsCartonLabel => Model.PrintSsccLabelAsCartonLabel;
}
