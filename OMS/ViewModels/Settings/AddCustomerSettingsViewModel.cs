/*
 * Backs the customer-creation settings editor. Most properties are plain get/set pairs over
 * private fields, and each setter goes through SetProperty. Five child
 * QuickAddCustomerSettingViewModel instances, Field1 to Field5, each edit the matching entry of
 * the model. InitializeInternal builds those children only when Model is set and gives each one a
 * back reference to this view model. ValidateFields rechecks each child's Type, then asks
 * ParentViewModel, a CompanySettingsEditViewModel, to revalidate and refresh its command state.
 * Validate combines the base result with full validation of each child that is present, and
 * IsCustomerNameExist reports whether any child has chosen the CustomerName field type.
 */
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

public class AddCustomerSettingsViewModel : EditViewModel<AddCustomerSettingsDto>
{
    #region Fields

    /// <summary>
    /// The owning company settings editor, stored through a WeakReferenceEx wrapper. Read it
    /// through ParentViewModel, which gives null until a parent has been assigned.
    /// </summary>
    private WeakReferenceEx<CompanySettingsEditViewModel> _parentViewModel;

    #region RequiredFields
    /// <summary>
    /// Backing value for CustomerCreditLimit, the only property in this class marked
    /// [RequiredRule]. It is nullable so that an empty entry can be represented.
    /// </summary>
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

    /// <summary>
    /// Holds the enum's default value until something assigns AcknowledgementType.
    /// </summary>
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
    /// <summary>
    /// Role groups offered for selection; _inviteCustomerToMarketplaceDefaultRole holds the chosen
    /// entry. Both are filled only through their public setters, and nothing in this class assigns
    /// them.
    /// </summary>
    private IList<RoleGroupDto> _roleGroups;
    private RoleGroupDto _inviteCustomerToMarketplaceDefaultRole;
    private bool _requiredCustomerStop;
    private bool _requiredCustomerStopOnMobile;

    #endregion

    #region Constructors

    /// <summary>
    /// Only forwards the shared services to EditViewModel. The children are created later in
    /// InitializeInternal, and the parent link is set by whoever assigns ParentViewModel.
    /// </summary>
    public AddCustomerSettingsViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {

    }

    #endregion

    #region Properties

    #region View Models

    /// <summary>
    /// Child editors for the model's Field1 to Field5 entries. They stay null until
    /// InitializeInternal runs with a non-null Model, and IsCustomerNameExist expects all five to
    /// be present.
    /// </summary>
    public QuickAddCustomerSettingViewModel Field1 { get; set; }

    public QuickAddCustomerSettingViewModel Field2 { get; set; }

    public QuickAddCustomerSettingViewModel Field3 { get; set; }

    public QuickAddCustomerSettingViewModel Field4 { get; set; }

    public QuickAddCustomerSettingViewModel Field5 { get; set; }

    #endregion

    /// <summary>
    /// The getter returns null when no parent has been assigned, which is why callers such as
    /// ValidateFields use ?. on it.
    /// </summary>
    public CompanySettingsEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CompanySettingsEditViewModel>(value);
    }
    /// <summary>
    /// Unlike the other setters in this class, this one passes the property expression to
    /// SetProperty along with the field and the value.
    /// </summary>
    [RequiredRule]
    public decimal? CustomerCreditLimit { get => _customerCreditLimit; set => SetProperty(() => CustomerCreditLimit, ref _customerCreditLimit, value); }
    public AcknowledgementType AcknowledgementType { get => _acknowledgementType; set => SetProperty(ref _acknowledgementType, value); }
    public bool UseCustomerAddressOnPo { get => _useCustomerAddressOnPo; set => SetProperty(ref _useCustomerAddressOnPo, value); }
    public bool HideCustomerNameOnShipTo { get => _hideCustomerNameOnShipTo; set => SetProperty(ref _hideCustomerNameOnShipTo, value); }
    public bool UseAddressLine1AsAddressName { get => _useAddressLine1AsAddressName; set => SetProperty(ref _useAddressLine1AsAddressName, value); }
    public bool AutomaticallySaveCustomPrice { get => _automaticallySaveCustomPrice; set => SetProperty(ref _automaticallySaveCustomPrice, value); }
    public bool CustomerPaymentTermRequiredOnMobile { get => _customerPaymentTermRequiredOnMobile; set => SetProperty(ref _customerPaymentTermRequiredOnMobile, value); }
    public bool CustomerSalesRepRequiredOnMobile { get => _customerSalesRepRequiredOnMobile; set => SetProperty(ref _customerSalesRepRequiredOnMobile, value); }
    public bool CustomerEmailRequiredOnMobile { get => _customerEmailRequiredOnMobile; set => SetProperty(ref _customerEmailRequiredOnMobile, value); }
    public bool CustomerPhoneRequiredOnMobile { get => _customerPhoneRequiredOnMobile; set => SetProperty(ref _customerPhoneRequiredOnMobile, value); }
    public bool SubCustomerRequiredOnMobile { get => _subCustomerRequiredOnMobile; set => SetProperty(ref _subCustomerRequiredOnMobile, value); }

    public bool ShowParentCustomerWithCustomerNameOnLists { get => _showParentCustomerWithCustomerNameOnLists; set => SetProperty(ref _showParentCustomerWithCustomerNameOnLists, value); }
    public bool TakeCustomerNameFromShipTo { get => _takeCustomerNameFromShipTo; set => SetProperty(ref _takeCustomerNameFromShipTo, value); }
    public bool ShowCustomerDisplayNameOnCustomerList { get => _showCustomerDisplayNameOnCustomerList; set => SetProperty(ref _showCustomerDisplayNameOnCustomerList, value); }
    public bool ShowCustomerDisplayNameOnOrders { get => _showCustomerDisplayNameOnOrders; set => SetProperty(ref _showCustomerDisplayNameOnOrders, value); }
    public bool ShowCustomerDisplayNameOnReports { get => _showCustomerDisplayNameOnReports; set => SetProperty(ref _showCustomerDisplayNameOnReports, value); }
    public bool ShowCustomerWithParentsOnReports { get => _showCustomerWithParentsOnReports; set => SetProperty(ref _showCustomerWithParentsOnReports, value); }
    public bool RequiredCustomerPhone { get => _requiredCustomerPhone; set => SetProperty(ref _requiredCustomerPhone, value); }

    public bool RequiredCustomerStop { get => _requiredCustomerStop; set => SetProperty(ref _requiredCustomerStop, value); }
    public bool RequiredCustomerStopOnMobile { get => _requiredCustomerStopOnMobile; set => SetProperty(ref _requiredCustomerStopOnMobile, value); }

    public bool RequireVendorAcknowledgment { get => _requireVendorAcknowledgment; set => SetProperty(ref _requireVendorAcknowledgment, value); }

    public bool AssociateParentCustomerWithChildInformation { get => _associateParentCustomerWithChildInformation; set => SetProperty(ref _associateParentCustomerWithChildInformation, value); }
    public bool AssociateChildCustomerWithParentInformation { get => _associateChildCustomerWithParentInformation; set => SetProperty(ref _associateChildCustomerWithParentInformation, value); }

    public bool ShareParentCustomerCreditLimitToChild { get => _shareParentCustomerCreditLimitToChild; set => SetProperty(ref _shareParentCustomerCreditLimitToChild, value); }
    public bool ShareParentCustomerCreditCardToChild { get => _shareParentCustomerCreditCardToChild; set => SetProperty(ref _shareParentCustomerCreditCardToChild, value); }
    public bool ShareParentCustomerAchAccountToChild { get => _shareParentCustomerAchAccountToChild; set => SetProperty(ref _shareParentCustomerAchAccountToChild, value); }

    public bool CreateOrderForParentCustomers { get => _createOrderForParentCustomers; set => SetProperty(ref _createOrderForParentCustomers, value); }
    public bool ShareSellingPriceFromParentToChildCustomer { get => _shareSellingPriceFromParentToChildCustomer; set => SetProperty(ref _shareSellingPriceFromParentToChildCustomer, value); }
    public bool ShareSellingPriceFromChildToParentCustomer { get => _shareSellingPriceFromChildToParentCustomer; set => SetProperty(ref _shareSellingPriceFromChildToParentCustomer, value); }
    public bool CopyDisplayNameFromParentToChildCustomer { get => _copyDisplayNameFromParentToChildCustomer; set => SetProperty(ref _copyDisplayNameFromParentToChildCustomer, value); }
    public bool CopyParentCreditControlSettingsToNewChildCustomers { get => _copyParentCreditControlSettingsToNewChildCustomers; set => SetProperty(ref _copyParentCreditControlSettingsToNewChildCustomers, value); }
    public bool ShareTaxBetweenParentAndChildCustomer { get => _shareTaxBetweenParentAndChildCustomer; set => SetProperty(ref _shareTaxBetweenParentAndChildCustomer, value); }
    public bool LinkItemDescriptionToCustomer { get => _linkItemDescriptionToCustomer; set => SetProperty(ref _linkItemDescriptionToCustomer, value); }
    public bool AutomateLinkingItemDescriptionToCustomer { get => _automateLinkingItemDescriptionToCustomer; set => SetProperty(ref _automateLinkingItemDescriptionToCustomer, value); }
    public bool AutoSetWalkInCustomerOnMobile { get => _autoSetWalkInCustomerOnMobile; set => SetProperty(ref _autoSetWalkInCustomerOnMobile, value); }
    /// <summary>
    /// Computed from AutomateLinkingItemDescriptionToCustomer: automation on gives false, and
    /// automation off gives true. It has no backing field and no setter of its own.
    /// </summary>
    public bool EnabledLinkItemDescriptionToCustomer => !AutomateLinkingItemDescriptionToCustomer;

    public IList<RoleGroupDto> RoleGroups { get => _roleGroups; set => SetProperty(ref _roleGroups, value); }
    public RoleGroupDto InviteCustomerToMarketplaceDefaultRole { get => _inviteCustomerToMarketplaceDefaultRole; set => SetProperty(ref _inviteCustomerToMarketplaceDefaultRole, value); }

    #region Commands
    #endregion
    #endregion

    #region Methods

    #region Override Methods
    /// <summary>
    /// Creates the five children only when Model is non-null. With a null Model it still returns
    /// true and leaves Field1 to Field5 null.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        if (Model != null)
        {
            #region QuickQuickCustomer

            // Each child is resolved from the container and initialized, and only then receives
            // this view model as parent and its model entry. The child's Initialize therefore runs
            // before it has either one. The same four steps repeat for Field2 to Field5.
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
    /// Checks the children in order from Field1 to Field5 and returns true at the first one whose
    /// Type has a value equal to CustomerName; a null Type is skipped. For example, if Field3 is
    /// set to CustomerName, the method returns true without looking at Field4 or Field5. All five
    /// children must be non-null when this is called.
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
    /// Rechecks only the Type property of each child that exists. It then has the parent revalidate
    /// and refresh its command state so that the parent reflects the new result. Nothing happens on
    /// the parent side when no parent is assigned.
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
    /// The base result is computed first, so this view model's own rules always run. The || chain
    /// then stops at the first failing child, so later children are not validated in that call: a
    /// failing Field2 returns Fail without validating Field3 to Field5. Null children are skipped
    /// and count as passing.
    /// </summary>
    public override ValidationResult Validate()
    {
        var validate = base.Validate();

        if (Field1 != null && Field1.Validate() == ValidationResult.Fail
            || Field2 != null && Field2.Validate() == ValidationResult.Fail
            || Field3 != null && Field3.Validate() == ValidationResult.Fail
            || Field4 != null && Field4.Validate() == ValidationResult.Fail
            || Field5 != null && Field5.Validate() == ValidationResult.Fail
            || validate == ValidationResult.Fail)
            return ValidationResult.Fail;

        return ValidationResult.Successful;
    }
    #endregion
    #endregion
}
