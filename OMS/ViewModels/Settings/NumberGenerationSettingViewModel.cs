/*
 * Edit view model for one number-generation setting, a prefix plus a last number tied to a
 * business object type, validated through rule attributes on its properties.
 * CheckDisableRequiredValidation reads the model's business object type and the parent view
 * model's kind to switch the required rule on LastNumber, then revalidates and raises change
 * notifications. InitializeInternal stores the saved last number as a floor that
 * ValidateLastNumber enforces. Validation group state changes are forwarded to a customer edit
 * parent while subscribed between AttachEvents and DestroyInternal.
 */
using MireDex.Client.Utils;
using OMS.Core.Base;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.ViewModels.Vendor;
using OMS.Models.Shared.Settings;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Settings;
using Dictionary = OMS.Resources.Dictionary;

public class NumberGenerationSettingViewModel : EditViewModel<NumberGenerationSettingDto>
{
    #region Constructors

    public NumberGenerationSettingViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
        // Both StringLengthRule attributes read this flag, so the 3 and 12 character limits stay
        // off unless it is set back to false.
        DisableStringLengthValidation = true;
    }

    #endregion

    #region Fields

    /// <summary>
    /// A weak reference lets the parent be collected while this child lives; the getter then
    /// returns null.
    /// </summary>
    private WeakReferenceEx<IBaseViewModel> _parentViewModel;
    private bool _disableValidation;

    #endregion

    #region Properties

    public IBaseViewModel? ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<IBaseViewModel>(value);
    }

    public long SavedLastNumber { get; set; }
    /// <summary>
    /// Besides recomputing the required switch, true turns off the ActionRule minimum check on
    /// LastNumber.
    /// </summary>
    public bool DisableValidation
    {
        get
        {
            return _disableValidation;
        }

        set
        {
            // The setter revalidates even when the value is unchanged.
            _disableValidation = value;
            CheckDisableRequiredValidation();
            Validate(() => Prefix);
            Validate(() => LastNumber);
        }
    }

    [RequiredRule(IsEnableValidationProperty = nameof(EnablePrefixRequireValidation), Order = 0, RuleGroup = "Order Number Settings Tab")]
    [StringLengthRule(3, IsDisableValidationProperty = nameof(DisableStringLengthValidation), Order = 1, RuleGroup = "Order Number Settings Tab")]
    public string Prefix { get => Model.Prefix; set => SetProperty(() => Prefix, () => Model.Prefix, Model, value); }

    /// <summary>
    /// With SavedLastNumber 150 the message is formatted with 150, the smallest accepted value.
    /// </summary>
    public string LastNumberErrorMessage => string.Format(Dictionary.v_mustBeGreaterThanValue, SavedLastNumber);
    public bool DisableRequiredValidation { get; set; }
    public bool DisableStringLengthValidation { get; set; }

    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(DisableRequiredValidation), RuleGroup = "Order Number Settings Tab")]
    [ActionRule(Order = 1, Action = nameof(ValidateLastNumber), ErrorMessageProperty = nameof(LastNumberErrorMessage), IsDisableValidationProperty = nameof(DisableValidation), RuleGroup = "Order Number Settings Tab")]
    [StringLengthRule(12, Order = 2, ErrorMessage = "Barcode too long",
        IsDisableValidationProperty = nameof(DisableStringLengthValidation), RuleGroup = "Order Number Settings Tab")]
    public string LastNumber { get => Model.LastNumber; set => SetProperty(() => LastNumber, () => Model.LastNumber, Model, value); }

    public NumberGenerationSuffixType SuffixType => Model.SuffixType;
    public bool AddSuffixOnFirstDocument => Model.AddSuffixOnFirstDocument;
    public bool SetNumberAfterSave => Model.SetNumberAfterSave;
    public bool EnablePrefixRequireValidation { get; set; } = false;

    #endregion

    #region Public Methods

    public void CheckDisableRequiredValidation()
    {
        // Order and receipt types; in the else branch any of these turns the LastNumber required
        // rule off.
        var enablePostfix = new[] { BusinessObjectType.SaleOrder, BusinessObjectType.EstimateOrder, BusinessObjectType.PurchaseOrder, BusinessObjectType.ItemReceipt, BusinessObjectType.ItemReturn }.Contains(Model.BusinessObjectType);
        var disablePrefix = false;

        // Under a company settings parent, item numbering follows the company switches, e.g.
        // AutoGenerateSKUNumber false turns the rule off.
        if (ParentViewModel is CompanySettingsEditViewModel companyViewModel && EnumEx.IsIn<BusinessObjectType>(Model.BusinessObjectType, BusinessObjectType.Item, BusinessObjectType.CompanySettingsItem))
        {
            if (Model.BusinessObjectType == BusinessObjectType.Item)
            {
                disablePrefix = !companyViewModel.AutoGenerateSKUNumber;
            }
            else if (Model.BusinessObjectType == BusinessObjectType.CompanySettingsItem)
            {
                disablePrefix = !companyViewModel.SupportItemAutoNumbering;
            }
        }
        else
        {
            // && binds tighter than ||: off when DisableValidation is set, when a nonzero type
            // sits under a vendor parent, or for an order or receipt type.
            disablePrefix = DisableValidation || Model.BusinessObjectType != 0 && ParentViewModel is VendorEditViewModel || enablePostfix;
        }

        DisableRequiredValidation = disablePrefix;

        // Revalidation after the flag changes clears or raises errors at once, before commands and
        // error listeners are refreshed.
        Validate(() => Prefix);
        Validate(() => LastNumber);
        RaiseCanExecuteChanged();
        RaiseErrorsChanged();
    }
    #endregion

    #region Overrides

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // A null Model or an empty or non-numeric stored value leaves SavedLastNumber unchanged.
        if (!string.IsNullOrEmpty(Model?.LastNumber))
        {
            // A non-numeric or out-of-range stored value, like an empty one, leaves
            // SavedLastNumber at 0.
            if (long.TryParse(Model.LastNumber, out var savedLastNumber))
            {
                SavedLastNumber = savedLastNumber;
            }
        }

        // Runs after SavedLastNumber is set so the first validation already uses the floor.
        CheckDisableRequiredValidation();
        return true;
    }

    protected override void AttachEvents()
    {
        ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
    }

    protected override void DestroyInternal()
    {
        ValidationManager.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
        base.DestroyInternal();
    }

    #endregion

    #region Private Methods

    private void RaiseParentCanExecute()
    {
        if (ParentViewModel is VendorEditViewModel vendorEditViewModel)
        {
            // A vendor parent is itself nested, so its own parent's commands are refreshed
            // instead.
            vendorEditViewModel.ParentViewModel.RaiseCanExecuteChanged();
        }
        else
        {
            ParentViewModel.RaiseCanExecuteChanged();
        }
    }

    private bool ValidateLastNumber()
    {
        // Only numeric input is compared: with SavedLastNumber 150, 149 fails and 150 passes;
        // non-numeric text passes this rule.
        if (long.TryParse(LastNumber, out long lastNumbr))
        {
            if (lastNumbr < SavedLastNumber)
            {
                return false;
            }
        }

        return true;
    }

    private bool ValidatePrefix()
    {
        // Fails only for a nonzero business object type with a null or empty prefix.
        if (Model.BusinessObjectType != 0 && string.IsNullOrEmpty(Prefix))
        {
            return false;
        }

        return true;
    }

    private void GroupValidationStateChanged(object sender, OMS.Core.Base.Events.GenericEventArgs<KeyValuePair<string, bool>> e)
    {
        // Only a customer edit parent receives the forwarded state; other parents ignore it.
        if(ParentViewModel is CustomerEditViewModel customerEditViewModel)
        {
            customerEditViewModel.GroupValidationStateChanged(sender, e);
        }
    }
    #endregion
}
