/*
 * Backs the credit card part of the point-of-sale customer edit dialog, where each card property
 * reads and writes straight through to the attached CustomerCreditCardModel via SetProperty.
 * Attribute rules validate the card fields, and most of them switch off while IsCardInfoReadonly
 * is true. Initialization fills the month and year choice lists from ParseCreditCardManager.
 * Callers push merchant readiness in through SetCardMerchantReadiness, and GenerateDisplayName
 * writes a brand-plus-last-four label into the model.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Domain.Models.Customer;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Enums.Payment;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Payments;
using MireDex.Client.Utils;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.CustomerEditDialog;

public class PointOfSaleCustomerEditCreditCardViewModel : EditViewModel<CustomerCreditCardModel>, ICreditCardViewModel
{
    private readonly ParseCreditCardManager _parseCreditCardManager;
    /// <summary>
    /// Held through WeakReferenceEx; ParentViewModel returns null until a parent is assigned.
    /// </summary>
    private WeakReferenceEx<PointOfSaleCustomerEditDialogViewModel> _parentViewModel;

    private IList<string> _months;

    private IList<string> _years;

    private bool _isCardInfoReadonly;

    private CardMerchantReadinessStatus? _coverageStatus;

    private string _coverageMessage;

    public PointOfSaleCustomerEditCreditCardViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, ParseCreditCardManager parseCreditCardManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _parseCreditCardManager = parseCreditCardManager;
    }

    public PointOfSaleCustomerEditDialogViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PointOfSaleCustomerEditDialogViewModel>(value);
    }

    public IList<string> Months
    {
        get => _months;
        set => _months = value;
    }

    public IList<string> Years
    {
        get => _years;
        set => _years = value;
    }

    /// <summary>
    /// The getter is null when no Model is attached; the setter stores a null value as the enum's
    /// default, because it goes through GetValueOrDefault.
    /// </summary>
    public CreditCardTypes? CreditCardType { get => Model?.CreditCardType; set => SetProperty(() => CreditCardType, () => Model.CreditCardType, Model, value.GetValueOrDefault()); }

    /// <summary>
    /// Rules run in Order: presence, then a length of 12 to 20, then ValidateCreditCardNumber,
    /// which is skipped for a null value; all three are off while IsCardInfoReadonly is true.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsCardInfoReadonly))]
    [StringLengthRule(12, 20, Order = 1, IsDisableValidationProperty = nameof(IsCardInfoReadonly))]
    [ActionRule(Order = 2, Action = nameof(ValidateCreditCardNumber), ValidateNullValue = false, ErrorMessageCode = "v_notValidNumberVreditCard", IsDisableValidationProperty = nameof(IsCardInfoReadonly))]
    public string CreditCardNumber { get => Model?.CreditCardNumber; set => SetProperty(() => CreditCardNumber, () => Model.CreditCardNumber, Model, value); }

    public string NameOnCard { get => Model?.NameOnCard; set => SetProperty(() => NameOnCard, () => Model.NameOnCard, Model, value); }

    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsCardInfoReadonly))]
    [StringLengthRule(2, null, Order = 1, IsDisableValidationProperty = nameof(IsCardInfoReadonly))]
    public string CreditCardMonth { get => Model?.CreditCardMonth; set => SetProperty(() => CreditCardMonth, () => Model.CreditCardMonth, Model, value); }

    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsCardInfoReadonly))]
    [StringLengthRule(4, null, Order = 1, IsDisableValidationProperty = nameof(IsCardInfoReadonly))]
    public string CreditCardYear { get => Model?.CreditCardYear; set => SetProperty(() => CreditCardYear, () => Model.CreditCardYear, Model, value); }

    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsCardInfoReadonly))]
    [StringLengthRule(3, 4, Order = 1, IsDisableValidationProperty = nameof(IsCardInfoReadonly))]
    public string Cvv { get => Model?.Cvv; set => SetProperty(() => Cvv, () => Model.Cvv, Model, value); }

    /// <summary>
    /// Unlike the card fields, these rules have no IsDisableValidationProperty, so the postal code
    /// is still validated when the card info is read-only.
    /// </summary>
    [RequiredRule(Order = 0)]
    [StringLengthRule(25, null, Order = 2)]
    public string PostalCode { get => Model?.PostalCode; set => SetProperty(() => PostalCode, () => Model.PostalCode, Model, value); }

    public bool IsCardInfoReadonly { get => _isCardInfoReadonly; set => SetProperty(() => IsCardInfoReadonly, ref _isCardInfoReadonly, value); }

    public CardMerchantReadinessStatus? CoverageStatus => _coverageStatus;

    public string CoverageMessage => _coverageMessage;

    /// <summary>
    /// Sets the card's readiness badge and its message from the merchant readiness query.
    /// </summary>
    public void SetCardMerchantReadiness(bool isReady, string message)
    {
        // Any false maps to NotSetUpHere; once set, no path here returns the status to null.
        _coverageStatus = isReady ? CardMerchantReadinessStatus.Ready : CardMerchantReadinessStatus.NotSetUpHere;
        _coverageMessage = message;
        // Both properties are get-only over private fields, so these notifications are the only
        // way bindings see the new values.
        RaisePropertyChanged(() => CoverageStatus);
        RaisePropertyChanged(() => CoverageMessage);
    }

    /// <summary>
    /// Requires CreditCardType to have a value and CreditCardNumber to hold at least four
    /// characters. For number 123456789012 the label is the type's display name, a space, then
    /// **9012.
    /// </summary>
    public void GenerateDisplayName()
    {
        Model.DisplayName = $"{AttributeHelper.GetDisplayName<CreditCardTypes>(CreditCardType.Value)} " +
                            $"**{CreditCardNumber.Substring(CreditCardNumber.Length - 4)}";
    }

    protected override Task<bool> InitializeInternal()
    {
        RaiseCanExecuteChanged();

        // The lists are filled before base.InitializeInternal runs; the Months and Years setters
        // raise no change notification.
        Months = new ObservableRangeCollection<string>(_parseCreditCardManager.Months());
        Years = new ObservableRangeCollection<string>(_parseCreditCardManager.Years());

        return base.InitializeInternal();
    }

    private bool ValidateCreditCardNumber()
    {
        // A number fails when the brand is None even if CreditCardBrandDetector accepts the
        // digits, so the type must be set for the number to validate.
        return CreditCardType != CreditCardTypes.None && CreditCardBrandDetector.IsValidNumber(CreditCardNumber);
    }
}
