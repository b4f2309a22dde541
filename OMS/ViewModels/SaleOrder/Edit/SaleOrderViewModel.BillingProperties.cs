/*
 * Exposes the sale order's info-tab and billing fields to the view, mostly as properties that read
 * and write straight through to Model and set IsChanged when SetProperty returns true. Validation
 * attributes tie each field to a rule group, and several setters chain into further work. A
 * Customer PO edit starts an asynchronous uniqueness check whose result feeds back into the PO's
 * own validation, a tax change recalculates line amounts, and a payment term picked outside the
 * internal setting path is flagged as a manual override. Lookup lists such as payment terms,
 * preset times and sales reps live in private fields rather than in Model.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Models.Address;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;

namespace OMS.ViewModels.SaleOrder.Edit
{
    /// <summary>
    /// Class SaleOrderViewModel.
    /// </summary>
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel, IDiscountableOrderModel, ICanAttachFileViewModel, ISaleOrderViewModel, ICustomerHoldOrder, IContainsMarkerDetailedPanel, ISyncEntityViewModel, ICalculateOrderTotal, IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        /// <summary>
        /// Gets or sets the payment terms.
        /// </summary>
        /// <value>The payment terms.</value>
        public ObservableRangeCollection<PaymentTermDto> PaymentTerms
        {
            get { return _paymentTerms; }
            set
            {
                SetProperty(() => PaymentTerms, ref _paymentTerms, value);
            }
        }

        /// <summary>
        /// Like the other field-backed lists here, replacing the collection raises change
        /// notification but never sets IsChanged, because it is lookup data rather than order
        /// content.
        /// </summary>
        public ObservableCollection<PresetTimeSettingDto> PresetTimes
        {
            get { return _presetTimes; }
            set
            {
                SetProperty(() => PresetTimes, ref _presetTimes, value);
            }
        }

        public ObservableCollection<PresetDaySettingDto> PresetDays
        {
            get { return _presetDays; }
            set
            {
                SetProperty(() => PresetDays, ref _presetDays, value);
            }
        }

        /// <summary>
        /// Held in a private field, so toggling it leaves the order's Model and IsChanged
        /// untouched.
        /// </summary>
        public bool ShowTax
        {
            get { return _showTax; }
            set
            {
                SetProperty(() => ShowTax, ref _showTax, value);
            }
        }

        /// <summary>
        /// Gets or sets the IsCustomerPoNumberUnique.
        /// </summary>
        /// <value>Is CustomerPo number unique in system</value>
        public bool IsCustomerPoNumberUnique
        {
            get { return _isCustomerPoNumberUnique; }
            set
            {
                // The ServerUniqueRule on CustomerPO reads this flag, so CustomerPO is validated
                // again only when the flag actually flips.
                if (SetProperty(() => IsCustomerPoNumberUnique, ref _isCustomerPoNumberUnique, value))
                {
                    // Without this call, a late server answer would leave the old uniqueness
                    // error, or the lack of one, showing on the field.
                    Validate(() => CustomerPO);
                }
            }
        }

        /// <summary>
        /// Gets or sets the CustomerPO.
        /// </summary>
        /// <value>CustomerPo</value>
        [ActionRule(Order = -1, Action = "IsCustomerPoEntered",
            ValidateNullValue = true,
            ErrorMessage = "Customer PO is required for this customer. Please enter a PO number before saving.",
            IsEnableValidationProperty = nameof(CustomerPoRequiredByCustomerValidationEnabled),
            RuleGroup = "Info Tab")]
        [RequiredRule(Order = 0, ErrorMessage = "“Customer PO” field is required", IsEnableValidationProperty = nameof(CustomerPoRequired), RuleGroup = "Info Tab")]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsCustomerPoNumberUnique), ErrorMessage = "Customer P.O.# is not unique.", RuleGroup = "Info Tab")]
        [StringLengthRule(25, Order = 1)]
        public string CustomerPO
        {
            get => Model.CustomerPO;
            set
            {
                // The required-by-customer check is gated by
                // CustomerPoRequiredByCustomerValidationEnabled, the plain required check by
                // CustomerPoRequired, uniqueness by IsCustomerPoNumberUnique, and the length is
                // capped at 25 characters.
                if (SetProperty(() => CustomerPO, Model, value))
                {
                    IsChanged = true;
                    // Runs without being awaited, so ValidateInfoPanel below sees the previous
                    // uniqueness result; the PO is checked again once the answer sets
                    // IsCustomerPoNumberUnique.
                    ValidateCustomerPOUnique().Forget();
                    ValidateInfoPanel();
                }
            }
        }

        /// <summary>
        /// Gets or sets Terms and Conditions.
        /// </summary>
        /// <value>Terms and Conditions.</value>
        [StringLengthRule(5000, Order = 1, RuleGroup = "Info Tab")]
        public string TermsAndConditions
        {
            get { return Model.TermsAndConditions; }
            set
            {
                if (SetProperty(() => TermsAndConditions, Model, value))
                {
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the ShippingAddress.
        /// </summary>
        /// <value>ShippingAddress</value>
        [StringLengthRule(5000, Order = 0, RuleGroup = "Info Tab")]
        public string ShippingAddress
        {
            get { return Model.ShippingAddress; }
            set
            {
                if (SetProperty(() => ShippingAddress, Model, value))
                {
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the formatted shipping address.
        /// </summary>
        /// <value>The formatted shipping address.</value>
        [StringLengthRule(5000, Order = 0, RuleGroup = "Info Tab")]
        public string FormattedShippingAddress
        {
            get => Model.OrderShippingAddress?.FormattedAddress;
            set
            {
                // Creates an empty address first so the expression below has an object to write
                // FormattedAddress into; on a null address the getter returns null.
                Model.OrderShippingAddress ??= new OrderAddressDto();
                if (SetProperty(() => FormattedShippingAddress, () => Model.OrderShippingAddress.FormattedAddress, value))
                {
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the order shipping address.
        /// </summary>
        /// <value>The order shipping address.</value>
        [ActionRule(Order = 0, Action = "ValidateShippingAddress", RuleGroup = "Info Tab")]
        public OrderAddressDto OrderShippingAddress
        {
            get => Model.OrderShippingAddress;
            set
            {
                // Assignment is handed to UpdateShippingAddressAsync without awaiting, so the
                // setter returns before that work finishes; the getter shows whatever that method
                // leaves in Model.
                UpdateShippingAddressAsync(value, true).Forget();
            }
        }

        public OrderAddressDto OrderBillingAddress
        {
            get => Model.OrderBillingAddress;
            set
            {
                // Replaces the whole billing address object; unlike BillingAddress, this setter
                // does not set IsChanged.
                SetProperty(() => OrderBillingAddress, Model, value);
            }
        }

        /// <summary>
        /// Gets or sets the formatted billing address.
        /// </summary>
        /// <value>The formatted billing address.</value>
        public string BillingAddress
        {
            get => Model.OrderBillingAddress?.FormattedAddress;
            set
            {
                // Same lazy creation as for the shipping address, so typing a billing address on
                // an order without one does not fail.
                Model.OrderBillingAddress ??= new OrderAddressDto();
                if (SetProperty(() => BillingAddress, () => Model.OrderBillingAddress.FormattedAddress, value))
                {
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the TaxItem.
        /// </summary>
        /// <value>TaxItem</value>
        [RequiredRule("“Tax” field is required", Order = 0, IsEnableValidationProperty = nameof(SupportTax), RuleGroup = "Items Tab")]
        public TaxItemDto TaxItem
        {
            get => Model.TaxItem;
            set
            {
                if (SetProperty(() => TaxItem, Model, value))
                {
                    // A null tax item gives a rate of zero; for example, choosing a tax item with
                    // rate 8.25 sets TaxRate to 8.25 and starts the line recalculation in the
                    // TaxRate setter.
                    TaxRate = TaxItem?.TaxRate ?? decimal.Zero;
                    IsChanged = true;
                }
            }
        }

        public decimal TaxRate
        {
            get => Model.TaxRate;
            set
            {
                // If the new rate equals the old one, SetProperty returns false and no line is
                // recalculated, even when TaxItem itself changed.
                if (SetProperty(() => TaxRate, Model, value))
                {
                    // Empty placeholder rows, group headers and group footers are skipped; the
                    // filtered items are copied with ToList before the loop calls CalculateAmount
                    // on each one.
                    foreach (var item in OrderItems.Where(x => !x.IsEmptyItem && x is not SaleOrderGroupItemViewModel && x is not SaleOrderGroupItemFooterViewModel).ToList())
                    {
                        item.CalculateAmount();
                    }
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the shipping type.
        /// </summary>
        /// <value>The shipping type.</value>
        public ShippingTypeDto ShippingType
        {
            get => Model.ShippingType;
            set
            {
                if (SetProperty(() => ShippingType, Model, value))
                {
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        /// <value>The country.</value>
        public NameDto Country
        {
            get => Model.Country;
            set
            {
                if (SetProperty(() => Country, Model, value))
                {
                    IsChanged = true;
                }
            }
        }

        public bool SimulatePaymentEdit { get; set; }

        #region REPEAT ORDER

        /// <summary>
        /// Always false for this view model, so credit card overpayment validation is never skipped
        /// here.
        /// </summary>
        public bool SkipCreditCardOverpaymentValidation => false;

        #endregion

        /// <summary>
        /// Gets or sets the payment term.
        /// </summary>
        /// <value>The payment term.</value>
        [RequiredRule("“Payment Terms” field is required", IsEnableValidationProperty = nameof(RequiredPaymentTerm), RuleGroup = "Info Tab")]
        public PaymentTermDto PaymentTerm
        {
            get { return Model.PaymentTerm; }
            set
            {
                // Read before SetProperty overwrites Model.PaymentTerm; it is needed to tell a
                // real switch of term from a reassignment of the same one.
                var oldId = Model.PaymentTerm?.Id;
                if (SetProperty(() => PaymentTerm, Model, value))
                {
                    // Assignments made while _isSettingPaymentTermInternally is set, and null
                    // values, are not treated as user choices.
                    if (!_isSettingPaymentTermInternally && value != null)
                    {
                        // For example, going from term Id 3 to term Id 5 marks a manual override,
                        // while assigning another object with Id 3 or an object with a null Id
                        // does not.
                        if (value.Id != null && value.Id != oldId)
                        {
                            // The deposit term is cleared only when the order has payment term
                            // settings.
                            if (Model.OrderPaymentTermSettings != null)
                                ClearDepositTerm();
                            Model.IsPaymentTermManualOverride = true;
                            // Resetting this flag records that the terms now differ from what was
                            // resolved since the order was loaded.
                            _termsResolvedSinceLoad = false;
                        }
                    }
                    IsChanged = true;
                    ValidateInfoPanel();
                }
            }
        }

        /// <summary>
        /// Payment term, sales rep and contact can be changed only while updates are allowed and a
        /// customer is selected.
        /// </summary>
        public bool CanChangePaymentTerm => IsAllowUpdate && SelectedCustomer != null;

        public ObservableRangeCollection<SalesRepresentativeDto> SalesRepresentatives
        {
            get { return _salesRepresentatives; }
            set
            {
                SetProperty(() => SalesRepresentatives, ref _salesRepresentatives, value);
            }
        }

        [RequiredRule("“Sales Rep” field is required", IsEnableValidationProperty = nameof(SalesRepMandatory), RuleGroup = "Info Tab")]
        public SalesRepresentativeDto SalesRepresentative
        {
            get { return Model.SalesRepresentative; }
            set
            {
                // The Sales Rep required rule applies only while SalesRepMandatory is true.
                if (SetProperty(() => SalesRepresentative, Model, value))
                {
                    IsChanged = true;
                    // The sales rep check runs without being awaited, so the panel validation and
                    // the SelectedAltSalesReps validation below run before it finishes.
                    CheckSaleRepAsync().Forget();
                    ValidateInfoPanel();
                    Validate(() => SelectedAltSalesReps);
                }
            }
        }

        public SalesRepresentativeDto PrefilledSalesRepresentative { get; set; }

        public bool CanChangeSalesRepresentative => IsAllowUpdate && SelectedCustomer != null;

        public bool CanChangeСontact => IsAllowUpdate && SelectedCustomer != null;

        public bool IsView
        {
            get { return _isView; }
            set
            {
                SetProperty(() => IsView, ref _isView, value);
            }
        }

        /// <summary>
        /// Gets or sets HideCustomerNameOnShipToAddress value
        /// </summary>
        /// <value>HideCustomerNameOnShipToAddress</value>
        public bool HideCustomerNameOnShipToAddress
        {
            get => _hideCustomerNameOnShipToAddress;
            set => SetProperty(() => HideCustomerNameOnShipToAddress, ref _hideCustomerNameOnShipToAddress, value);
        }

        /// <summary>
        /// Gets or sets DontChangeShippingZoneAfterShippingAddressChangingOnSoSho
        /// </summary>
        /// <value>DontChangeShippingZoneAfterShippingAddressChangingOnSoSho</value>
        public bool DontChangeShippingZoneAfterShippingAddressChangingOnSoSho { get; set; }

        /// <summary>
        /// Gets or sets DoNotPreFillDefaultShippingAddress
        /// </summary>
        /// <value>DoNotPreFillDefaultShippingAddress</value>
        public bool DoNotPreFillDefaultShippingAddress { get; set; }

        public bool HasLabel
        {
            get => Model.HasLabel;
            // Writes into Model without setting IsChanged.
            set => SetProperty(() => HasLabel, Model, value);
        }

        /// <summary>
        /// Sets IsCustomerPoNumberUnique from the server's answer, or to true when no check is
        /// needed, so its setter re-runs validation on CustomerPO.
        /// </summary>
        public async Task ValidateCustomerPOUnique()
        {
            // The server is asked only when there is a PO, the order does not opt out through
            // NoNeedValidateCustomerPoNumber, and the customer has an Id.
            if (string.IsNullOrEmpty(CustomerPO) == false && Model.NoNeedValidateCustomerPoNumber == false && Model.Customer?.Id != null)
            {
                // Model.Id is passed with the PO and customer Id to the service.
                IsCustomerPoNumberUnique = await _saleOrderService.CheckCustomerPOUnique(Model.Id, CustomerPO, Model.Customer.Id.Value);
            }
            else
            {
                // An empty PO, an opted-out order or a customer without an Id counts as unique, so
                // no uniqueness error is shown; an empty PO is left to the required rules.
                IsCustomerPoNumberUnique = true;
            }
        }
    }
}
