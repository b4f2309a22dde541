using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Security;
using OMS.Models.Shared.Settings;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common;

namespace OMS.ViewModels.Settings;

/// <summary>
/// Edit model for the add-customer settings section, including the five quick-add field slots.
/// Validity depends on its own rules and on every child field being valid.
/// </summary>
public class AddCustomerSettingsViewModel : EditViewModel<AddCustomerSettingsDto>
{
    #region Fields

    /// <summary>
    /// Held weakly so this child does not keep the settings screen alive. The getter returns null
    /// once the parent is collected, so callers use null-conditional access.
    /// </summary>
    private WeakReferenceEx<CompanySettingsEditViewModel> _parentViewModel;

    #region RequiredFields
    private decimal? _customerCreditLimit;
    #endregion

    #region Shares

    private bool _associateParentCustomerWithChildInformation;
    private bool _associateChildCustomerWithParentInformation;

    private bool _shareParentCustomerCreditLimitToChild;
    private bool _linkItemDescriptionToCustomer;
    private bool _automateLinkingItemDescriptionToCustomer;

    private bool _createOrderForParentCustomers;
    private bool _shareSellingPriceFromChildToParentCustomer;
    private Boolean _copyDisplayNameFromParentToChildCustomer;
    private Boolean _copyParentCreditControlSettingsToNewChildCustomers;
    private Boolean _shareTaxBetweenParentAndChildCustomer;
    private Boolean _hideCustomerNameOnShipTo;
    private Boolean _showCustomerDisplayNameOnCustomerList;
    private Boolean _showCustomerDisplayNameOnOrders;
    #endregion

    private AcknowledgementType _acknowledgementType;

    private bool _shareParentCustomerCreditCardToChild;
    private bool _requiredCustomerPhone;
    private bool _shareSellingPriceFromParentToChildCustomer;
    private bool _takeCustomerNameFromShipTo;
    private bool _useAddressLine1AsAddressName;
    private bool _requireVendorAcknowledgment;
    private bool _automaticallySaveCustomPrice;
    private bool _customerPaymentTermRequiredOnMobile;
    private bool _customerSalesRepRequiredOnMobile;
    private bool _customerEmailRequiredOnMobile;
    private bool _customerPhoneRequiredOnMobile;
    private bool _subCustomerRequiredOnMobile;
    private bool _useCustomerAddressOnPo;
    private bool _showParentCustomerWithCustomerNameOnLists;
    private bool _showCustomerDisplayNameOnReports;
    private bool _shareParentCustomerAchAccountToChild;
    private bool _autoSetWalkInCustomerOnMobile;
    private bool _showCustomerWithParentsOnReports;
    private IList<RoleGroupDto> _roleGroups;
    private RoleGroupDto _inviteCustomerToMarketplaceDefaultRole;
    private bool _requiredCustomerStop;
    private bool _requiredCustomerStopOnMobile;

    #endregion

    #region Constructors

    public AddCustomerSettingsViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {

    }

    #endregion

    #region Properties

    #region View Models

    public QuickAddCustomerSettingViewModel Field1 { get; set; }

    public QuickAddCustomerSettingViewModel Field2 { get; set; }

    public QuickAddCustomerSettingViewModel Field3 { get; set; }

    public QuickAddCustomerSettingViewModel Field4 { get; set; }

    public QuickAddCustomerSettingViewModel Field5 { get; set; }

    #endregion

    public CompanySettingsEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CompanySettingsEditViewModel>(value);
    }
    /// <summary>
    /// Required rule on a nullable value: null counts as missing and makes Validate return Invalid,
    /// while zero is still accepted.
    /// </summary>
    [RequiredRule]
    public decimal? CustomerCreditLimit => _customerCreditLimit;
    public AcknowledgementType AcknowledgementType => _acknowledgementType;
    public bool UseCustomerAddressOnPo => _useCustomerAddressOnPo;
    public bool HideCustomerNameOnShipTo => _hideCustomerNameOnShipTo;
    public bool UseAddressLine1AsAddressName => _useAddressLine1AsAddressName;
    public bool AutomaticallySaveCustomPrice => _automaticallySaveCustomPrice;
    public bool CustomerPaymentTermRequiredOnMobile => _customerPaymentTermRequiredOnMobile;
    public bool CustomerSalesRepRequiredOnMobile => _customerSalesRepRequiredOnMobile;
    public bool CustomerEmailRequiredOnMobile => _customerEmailRequiredOnMobile;
    public bool CustomerPhoneRequiredOnMobile => _customerPhoneRequiredOnMobile;
    public bool SubCustomerRequiredOnMobile => _subCustomerRequiredOnMobile;

    public bool ShowParentCustomerWithCustomerNameOnLists => _showParentCustomerWithCustomerNameOnLists;
    public bool TakeCustomerNameFromShipTo => _takeCustomerNameFromShipTo;
    public bool ShowCustomerDisplayNameOnCustomerList => _showCustomerDisplayNameOnCustomerList;
    public bool ShowCustomerDisplayNameOnOrders => _showCustomerDisplayNameOnOrders;
    public bool ShowCustomerDisplayNameOnReports => _showCustomerDisplayNameOnReports;
    public bool ShowCustomerWithParentsOnReports => _showCustomerWithParentsOnReports;
    public bool RequiredCustomerPhone => _requiredCustomerPhone;

    public bool RequiredCustomerStop => _requiredCustomerStop;
    public bool RequiredCustomerStopOnMobile => _requiredCustomerStopOnMobile;

    public bool RequireVendorAcknowledgment => _requireVendorAcknowledgment;

    public bool AssociateParentCustomerWithChildInformation => _associateParentCustomerWithChildInformation;
    public bool AssociateChildCustomerWithParentInformation => _associateChildCustomerWithParentInformation;

    public bool ShareParentCustomerCreditLimitToChild => _shareParentCustomerCreditLimitToChild;
    public bool ShareParentCustomerCreditCardToChild => _shareParentCustomerCreditCardToChild;
    public bool ShareParentCustomerAchAccountToChild => _shareParentCustomerAchAccountToChild;

    public bool CreateOrderForParentCustomers => _createOrderForParentCustomers;
    public bool ShareSellingPriceFromParentToChildCustomer => _shareSellingPriceFromParentToChildCustomer;
    public bool ShareSellingPriceFromChildToParentCustomer => _shareSellingPriceFromChildToParentCustomer;
    public bool CopyDisplayNameFromParentToChildCustomer => _copyDisplayNameFromParentToChildCustomer;
    public bool CopyParentCreditControlSettingsToNewChildCustomers => _copyParentCreditControlSettingsToNewChildCustomers;
    public bool ShareTaxBetweenParentAndChildCustomer => _shareTaxBetweenParentAndChildCustomer;
    public bool LinkItemDescriptionToCustomer => _linkItemDescriptionToCustomer;
    public bool AutomateLinkingItemDescriptionToCustomer => _automateLinkingItemDescriptionToCustomer;
    public bool AutoSetWalkInCustomerOnMobile => _autoSetWalkInCustomerOnMobile;
    /// <summary>
    /// The manual link option stays editable only while automatic linking is off. When automation
    /// is on the checkbox is disabled.
    /// </summary>
    public bool EnabledLinkItemDescriptionToCustomer => !AutomateLinkingItemDescriptionToCustomer;

    public IList<RoleGroupDto> RoleGroups => _roleGroups;
    public RoleGroupDto InviteCustomerToMarketplaceDefaultRole => _inviteCustomerToMarketplaceDefaultRole;

    #region Commands
    #endregion
    #endregion

    #region Methods

    #region Override Methods
    /// <summary>
    /// Child view models are built only when a model is present. With a null Model the five Field
    /// properties stay null and the method still reports success.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        if (Model != null)
        {
            #region QuickQuickCustomer

            // For each slot, Initialize runs before the parent and model are assigned. Each child
            // is wired to this view model so that changes to its field can trigger revalidation
            // here.
            Field1 = DependencyLocatorBase.DependencyContainer.Resolve<QuickAddCustomerSettingViewModel>();
            await Field1.Initialize();
            Field1.ParentViewModel = this;
            Field1.Model = Model.Field1;

            Field2 = DependencyLocatorBase.DependencyContainer.Resolve<QuickAddCustomerSettingViewModel>();
            await Field2.Initialize();
            Field2.ParentViewModel = this;
            Field2.Model = Model.Field2;

            Field3 = DependencyLocatorBase.DependencyContainer.Resolve<QuickAddCustomerSettingViewModel>();
            await Field3.Initialize();
            Field3.ParentViewModel = this;
            Field3.Model = Model.Field3;

            Field4 = DependencyLocatorBase.DependencyContainer.Resolve<QuickAddCustomerSettingViewModel>();
            await Field4.Initialize();
            Field4.ParentViewModel = this;
            Field4.Model = Model.Field4;

            Field5 = DependencyLocatorBase.DependencyContainer.Resolve<QuickAddCustomerSettingViewModel>();
            await Field5.Initialize();
            Field5.ParentViewModel = this;
            Field5.Model = Model.Field5;

            #endregion

        }
       

        return true;
    }
    #endregion

    #region Logic Methods

    /// <summary>
    /// Reports whether any of the five quick-add slots is set to Customer Name. A slot with no type
    /// selected does not count. This dereferences every Field without a null check, so it must not
    /// be called before InitializeInternal has created them.
    /// </summary>
    public bool IsCustomerNameExist()
    {
        if (Field1.Type != null && Field1.Type.Value == AddCustomerFieldType.CustomerName) return true;
        if (Field2.Type != null && Field2.Type.Value == AddCustomerFieldType.CustomerName) return true;
        if (Field3.Type != null && Field3.Type.Value == AddCustomerFieldType.CustomerName) return true;
        if (Field4.Type != null && Field4.Type.Value == AddCustomerFieldType.CustomerName) return true;
        if (Field5.Type != null && Field5.Type.Value == AddCustomerFieldType.CustomerName) return true;

        return false;
    }
    /// <summary>
    /// Revalidates only the Type of each slot, for example after one slot changes and the name
    /// check gives a different answer. The parent is then revalidated and its command states
    /// refreshed so that save availability follows.
    /// </summary>
    public void ValidateFields()
    {
        Field1?.Validate(() => Field1.Type);
        Field2?.Validate(() => Field2.Type);
        Field3?.Validate(() => Field3.Type);
        Field4?.Validate(() => Field4.Type);
        Field5?.Validate(() => Field5.Type);

        ParentViewModel?.Validate();
        ParentViewModel?.RaiseCanExecuteChanged();
    }
    /// <summary>
    /// Base validation runs first and unconditionally. The field checks short-circuit, so the
    /// remaining slots are not validated after the first invalid one. Null slots are skipped and do
    /// not count as invalid.
    /// </summary>
    public override ValidationResult Validate()
    {
        var validate = base.Validate();

        if (Field1 != null && Field1.Validate() == ValidationResult.Invalid
            || Field2 != null && Field2.Validate() == ValidationResult.Invalid
            || Field3 != null && Field3.Validate() == ValidationResult.Invalid
            || Field4 != null && Field4.Validate() == ValidationResult.Invalid
            || Field5 != null && Field5.Validate() == ValidationResult.Invalid
            || validate == ValidationResult.Invalid)
            return ValidationResult.Invalid;

        return ValidationResult.Valid;
    }
    #endregion
    #endregion
}
