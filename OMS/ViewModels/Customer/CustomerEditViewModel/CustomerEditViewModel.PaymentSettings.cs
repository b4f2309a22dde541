using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Managers.Dictionaries;
using OMS.Managers.Dictionaries.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.IgnoreDepositTerms;
using OMS.Models.Shared.Customer.IgnorePastDue;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Resources;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Address;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using OMS.ViewModels.Customer.HoldDetailPanel;
using OMS.ViewModels.Customer.Interfaces;
using OMS.ViewModels.Settings;
using SimpleInjector;

namespace OMS.ViewModels.Customer.CustomerEditViewModel;

public partial class CustomerEditViewModel : EditViewModel<CustomerFullInfo>, IContainsAddressesViewModel, ISyncEntityViewModel, ICustomerPhoneNumberValidationViewModel, IContactCardEditViewModel
{

    /// <summary>
    /// Searching for templates by some filter parameters. Output the result to the collection for autocomplete.
    /// </summary>
    private async Task<bool> SearchShipOrderTemplatesByNameAsync(SearchFilterModel filter)
    {
        IList<EmailTemplateDto> templates = await _emailTemplateService.Search(filter, BusinessObjectType.ShipOrder, null, EmailTemplateType.Email);

        // Skip 0 means a new search, so the list is replaced. Any other Skip means the next page,
        // which is appended. The return value tells the autocomplete whether more results may
        // exist.
        if (filter.Skip == 0)
        {
            ShipOrderEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(templates);
        }
        else
        {
            ShipOrderEmailTemplates.AddRange(templates);
        }

        return templates.Any();
    }

    /// <summary>
    /// Searching for templates by some filter parameters. Output the result to the collection for autocomplete.
    /// </summary>
    private async Task<bool> SearchInvoiceTemplatesByNameAsync(SearchFilterModel filter)
    {
        // Skip 0 replaces the list, and later pages are appended. The return value is false once a
        // page comes back empty.
        IList<EmailTemplateDto> templates = await _emailTemplateService.Search(filter, BusinessObjectType.Invoice, null, EmailTemplateType.Email);

        if (filter.Skip == 0)
        {
            InvoiceEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(templates);
        }
        else
        {
            InvoiceEmailTemplates.AddRange(templates);
        }

        return templates.Any();
    }

    /// <summary>
    /// Searching for templates by some filter parameters. Output the result to the collection for autocomplete.
    /// </summary>
    private async Task<bool> SearchCustomerCreditTemplatesByNameAsync(SearchFilterModel filter)
    {
        // Skip 0 replaces the list, and later pages are appended. The return value is false once a
        // page comes back empty.
        IList<EmailTemplateDto> templates = await _emailTemplateService.Search(filter, BusinessObjectType.CustomerCredit, null, EmailTemplateType.Email);

        if (filter.Skip == 0)
        {
            CustomerCreditEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(templates);
        }
        else
        {
            CustomerCreditEmailTemplates.AddRange(templates);
        }

        return templates.Any();
    }

    /// <summary>
    /// This rebuilds Model.ContactCardEmailSettings from the view-model list on every add or
    /// remove, so the model always mirrors the collection order.
    /// </summary>
    private void OnContactCardEmailSettingsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        => Model.ContactCardEmailSettings = ContactCardEmailSettings.Select(x => x.Model).ToList();

    /// <summary>
    /// Add new contact card email setting.
    /// </summary>
    private void AddContactEmailSetting()
    {
        // Initialize is called after ParentViewModel is assigned. This lets the new setting reach
        // this view model during initialization.
        var settings = DependencyLocatorBase.DependencyContainer.Resolve<CustomerContactCardEmailSettingViewModel>();
        settings.ParentViewModel = this;
        settings.Initialize();

        ContactCardEmailSettings.Add(settings);
    }

    #region Temporary Ignore Company Deposit Terms

    /// <summary>
    /// Get temporary ignore company deposit terms state change command.
    /// </summary>
    public SimpleAsyncDelegateCommand ChangeIgnoreCompanyDepositTermsCommand => GetAsyncCommand(() => ChangeIgnoreCompanyDepositTermsCommand, ChangeIgnoreCompanyDepositTermsAsync);

    /// <summary>
    /// Ignore company deposit terms  for current customer. If true company deposit terms are ignored.
    /// </summary>
    public bool IgnoreCompanyDepositTerms => _ignoreCompanyDepositTerms;

    /// <summary>
    /// Ignore company deposit terms flag is changeable. Can change ignore company deposit terms flag value if true.
    /// </summary>
    public bool CanManageIgnoreCompanyDepositTerms => _canManageIgnoreCompanyDepositTerms;

    /// <summary>
    /// Loads temporary ignore information.
    /// </summary>
    private async Task LoadIgnoreDepositTermsInfo()
    {
        // A customer that has not been saved has no Id. In that case both fields keep their
        // defaults, so the toggle shows off and cannot be managed.
        if (!Id.HasValue)
        {
            return;
        }

        // This reads Model.IgnorePastDue, the same source LoadIgnorePastDueInfo uses for
        // _ignorePastDue. The permission check is also the past-due one, so both flags start out
        // equal.
        _ignoreCompanyDepositTerms = Model.IgnorePastDue;
        _canManageIgnoreCompanyDepositTerms = (await _customerIgnorePastDueService.GetIgnorePastDueInfo(Id.Value))?.CanManage == true;
    }

    /// <summary>
    /// Executes temporary ignore company deposit terms command.
    /// </summary>
    private async Task ChangeIgnoreCompanyDepositTermsAsync()
    {
        // The current value is passed to the service, and the local flag is inverted only when the
        // call reports success. On failure the displayed state stays as it was.
        if ((await _customerIgnoreDepositTermsService.SetIgnoreDepositTerms(new SetCustomerIgnoreDepositTermsModel { CustomerId = Id!.Value, IgnoreCompanyDepositTerms = !_ignoreCompanyDepositTerms }))?.Success == true)
        {
            _ignoreCompanyDepositTerms = !_ignoreCompanyDepositTerms;
            RaisePropertyChanged(nameof(IgnoreCompanyDepositTerms));
        }
    }

    #endregion

    #region Temporary Ignore Past Due

    /// <summary>
    /// Get temporary ignore past due state change command.
    /// </summary>
    public SimpleAsyncDelegateCommand ChangeIgnorePastDueCommand => GetAsyncCommand(() => ChangeIgnorePastDueCommand, ChangeIgnorePastDueAsync);

    /// <summary>
    /// Ignore past due for current customer. If true past due payments are ignored.
    /// </summary>
    public bool IgnorePastDue => _ignorePastDue;

    /// <summary>
    /// Ignore past due flag is changeable. Can change ignore past due flag value if true.
    /// </summary>
    public bool CanManageIgnorePastDue => _canManageIgnorePastDue;

    /// <summary>
    /// Loads temporary ignore information.
    /// </summary>
    private async Task LoadIgnorePastDueInfo()
    {
        // For a new customer with no Id, both flags stay at their defaults.
        if (!Id.HasValue)
        {
            return;
        }

        _ignorePastDue = Model.IgnorePastDue;
        _canManageIgnorePastDue = (await _customerIgnorePastDueService.GetIgnorePastDueInfo(Id.Value))?.CanManage == true;
    }

    /// <summary>
    /// Executes temporary ignore past due command.
    /// </summary>
    private async Task ChangeIgnorePastDueAsync()
    {
        // The local flag is flipped only after the service call returns true. A failed call leaves
        // IgnorePastDue and its binding unchanged.
        if ((await _customerIgnorePastDueService.SetIgnorePastDue(new SetCustomerIgnorePastDueModel { CustomerId = Id!.Value, IgnorePastDue = !_ignorePastDue }))?.Success == true)
        {
            _ignorePastDue = !_ignorePastDue;
            RaisePropertyChanged(nameof(IgnorePastDue));
        }
    }

    #endregion

    #region Number Generation Settings

    /// <summary>
    /// Get generate number acronyms command.
    /// </summary>
    public DelegateCommand GenerateNumberAcronymsCommand => GetCommand(() => GenerateNumberAcronymsCommand, GenerateNumberAcronyms, CanGenerateNumberAcronyms);

    /// <summary>
    /// Get override number generation settings.
    /// </summary>
    public bool OverrideNumberGenerationSettings
    {
        get => Model.OverrideNumberGenerationSettings;
        set
        {
            if (SetProperty(() => OverrideNumberGenerationSettings, () => Model.OverrideNumberGenerationSettings, Model, value))
            {
                foreach (var setting in NumberGenerationSettings)
                {
                    setting.DisableValidation = !value;
                }
            }
        }
    }

    /// <summary>
    /// Get number generation settings.
    /// </summary>
    public IList<NumberGenerationSettingViewModel> NumberGenerationSettings { get; set; }

    /// <summary>
    /// Generate number acronyms rule.
    /// </summary>
    private void GenerateNumberAcronyms()
    {
        // Concatenate the first letter of each word in a string CustomerName together into a single string as acronyms.
        string acronyms = string.Empty;

        // Splitting on a single space leaves empty entries for repeated spaces. Those entries are
        // skipped below so that name[0] cannot throw. For example, "Acme  Steel Co" gives "ASC".
        string[] names = CustomerName.Split(' ');
        if (names.Length > 1)
        {
            foreach (var name in names)
            {
                if (name.Length == 0)
                {
                    continue;
                }

                acronyms += char.ToUpperInvariant(name[0]);
            }
        }
        else
        {
            // A single-word name takes only its uppercase letters. For example, "McKesson" gives
            // "MK", and "acme" gives nothing, which falls through to the fallback below.
            foreach (char letter in CustomerName)
            {
                if (char.IsUpper(letter))
                {
                    acronyms += letter;
                }
            }
        }

        // Use the first letter of the name if no acronym letters were found.
        if (string.IsNullOrEmpty(acronyms))
        {
            // CanGenerateNumberAcronyms requires a non-empty CustomerName, so Substring(0, 1) has
            // a character to take. The fallback turns "acme" into "A".
            acronyms = CustomerName.Substring(0, 1).ToUpperInvariant();
        }

        // Set acronyms to the prefix field for all number generation settings.
        foreach (var setting in NumberGenerationSettings)
        {
            // Every setting receives the same prefix, and any prefix typed earlier is overwritten.
            setting.Prefix = acronyms;
        }
    }

    /// <summary>
    /// Acronyms can be generated only when this customer overrides the number generation settings
    /// and has a name.
    /// </summary>
    private bool CanGenerateNumberAcronyms()
        => OverrideNumberGenerationSettings && !string.IsNullOrEmpty(CustomerName);

    #endregion

    #region Payment Terms Rules

    /// <summary>
    /// Get payment terms rules.
    /// </summary>
    public ObservableCollection<CustomerOrderPaymentTermRuleViewModel> OrderPaymentTermRules { get => _orderPaymentTermRules; set => SetProperty(() => OrderPaymentTermRules, ref _orderPaymentTermRules, value); }

    /// <summary>
    /// Get add payment terms rule command.
    /// </summary>
    public DelegateCommand AddOrderPaymentTermRuleCommand => GetCommand(() => AddOrderPaymentTermRuleCommand, AddOrderPaymentTermRule);

    /// <summary>
    /// Delete payment terms rule.
    /// </summary>
    /// <param name="setting">Payment terms rule view model.</param>
    public void DeleteOrderPaymentTermRule(CustomerOrderPaymentTermRuleViewModel setting)
    {
        OrderPaymentTermRules.Remove(setting);
        // Adding or removing a rule changes which commands can execute, so their states are
        // re-evaluated.
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Add payment terms rule. Resolves a view model using the dependency container.
    /// </summary>
    private void AddOrderPaymentTermRule()
    {
        var setting = DependencyLocatorBase.Resolve<CustomerOrderPaymentTermRuleViewModel>();
        setting.Model = new OrderPaymentTermRuleDto();
        setting.ParentViewModel = this;
        // Initialize runs without being awaited. The rule is added to the list right away and may
        // still be loading when it appears.
        setting.Initialize().Forget();

        OrderPaymentTermRules.Add(setting);
        RaiseCanExecuteChanged();
    }

    #endregion

    #region Payment

    /// <summary>
    /// Get payment terms selecting command.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermbyNameNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPaymentTermbyNameNameCommand, SearchPaymentTermbyName);

    /// <summary>
    /// Get add payment term command.
    /// </summary>
    public DelegateCommand AddPaymentTermCommand => GetCommand<DelegateCommand, string>(() => AddPaymentTermCommand, name => _addPaymentTermProvider.Add(name, model =>
    {
        // A newly created term is placed at the top of the list and selected, so it shows in the
        // autocomplete without a new search.
        PaymentTerms.Insert(0, model);
        SelectedPaymentTerm = model;
    }));

    /// <summary>
    /// Get search ltl payment terms command.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchLtlPaymentTermsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchLtlPaymentTermsByNameCommand, SearchLtlPaymentTermsByName);

    /// <summary>
    /// Get view hold history command.
    /// </summary>
    public DelegateCommand ViewHoldHistoryCommand => GetCommand(() => ViewHoldHistoryCommand, ViewHoldHistory);

    /// <summary>
    /// Get add new credit card command.
    /// </summary>
    public DelegateCommand AddCreditCardCommand => GetCommand(() => AddCreditCardCommand, AddCreditCard, CanAddCreditCard);

    /// <summary>
    /// Get edit credit card command.
    /// </summary>
    public DelegateCommand EditCreditCardCommand => GetCommand<DelegateCommand, CustomerCreditCardListItemViewModel>(() => EditCreditCardCommand, EditCreditCard);

    /// <summary>
    /// Get edit ach account command.
    /// </summary>
    public DelegateCommand EditAchAccountCommand => GetCommand<DelegateCommand, CustomerAchAccountViewModel>(() => EditAchAccountCommand, EditAchAccount);

    /// <summary>
    /// Get temporary past due override command.
    /// </summary>
    public DelegateCommand TemporaryPastDueOverrideCommand => GetCommand(() => TemporaryPastDueOverrideCommand, TemporaryPastDueOverride);

    /// <summary>
    /// Get manage account lock command.
    /// </summary>
    public DelegateCommand ManageAccountLockCommand => GetCommand(() => ManageAccountLockCommand, ManageAccountLock);
    #endregion

    #region Properties

    /// <summary>
    /// Gets detailed panel title.
    /// </summary>
    public string DetailedPanelTitle { get => _detailedPanelTitle; set => SetProperty(() => DetailedPanelTitle, ref _detailedPanelTitle, value); }

    /// <summary>
    /// Gets a list of payment terms.
    /// </summary>
    public ObservableRangeCollection<PaymentTermDto> PaymentTerms
    {
        get => _paymentTerms;
        set
        {
            _paymentTerms = value;
            RaisePropertyChanged(nameof(PaymentTerms));
        }
    }

    /// <summary>
    /// Get a list of credit cards.
    /// </summary>
    public ObservableRangeCollection<CustomerCreditCardListItemViewModel> CreditCards
    {
        get => _creditCards;
        set
        {
            _creditCards = value;
            RaisePropertyChanged(nameof(CreditCards));
        }
    }

    /// <summary>
    /// Has active merchant.
    /// </summary>
    public bool HasActiveMerchant
    {
        get => _hasActiveMerchant;
        set
        {
            _hasActiveMerchant = value;
            RaisePropertyChanged(nameof(HasActiveMerchant));
        }
    }

    /// <summary>
    /// Should the ach accounts be displayed.
    /// </summary>
    public bool ShowAchAccounts
    {
        get => _showAchAccounts;
        set
        {
            _showAchAccounts = value;
            RaisePropertyChanged(nameof(ShowAchAccounts));
        }
    }

    /// <summary>
    /// Gets ach accounts of customer.
    /// </summary>
    public ObservableRangeCollection<CustomerAchAccountViewModel> AchAccounts
    {
        get => _achAccounts;
        set
        {
            _achAccounts = value;
            RaisePropertyChanged(nameof(AchAccounts));
        }
    }

    /// <summary>
    /// Gets a list of ltl payment terms.
    /// </summary>
    public ObservableRangeCollection<DynamicDictionaryItemDto> LtlPaymentTerms { get => _ltlPaymentTerms; set => SetProperty(() => LtlPaymentTerms, ref _ltlPaymentTerms, value); }

    /// <summary>
    /// Gets selected payment term.
    /// </summary>
    public PaymentTermDto? SelectedPaymentTerm
    {
        get => Model?.PaymentSettings?.PaymentTerm;
        set
        {
            // When there are no payment settings, the assignment is ignored and no change
            // notification is raised.
            if (Model?.PaymentSettings is null)
            {
                return;
            }

            Model.PaymentSettings.PaymentTerm = value;
            RaisePropertyChanged(nameof(SelectedPaymentTerm));
        }
    }

    /// <summary>
    /// Gets payment term tag.
    /// </summary>
    public string PaymentTermTag => Model.PaymentSettings?.RootPaymentTerm is not null && Model.PaymentSettings.PaymentTerm is null ? Model.PaymentSettings.RootPaymentTerm.Name : "Payment Term";

    /// <summary>
    /// Gets a list of preferred delivery methods.
    /// </summary>
    public ObservableRangeCollection<Domain.Base.NameModel> PreferredDeliveryMethods
    {
        get => _preferredDeliveryMethods;
        set
        {
            _preferredDeliveryMethods = value;
            RaisePropertyChanged(nameof(PreferredDeliveryMethods));
        }
    }

    /// <summary>
    /// Gets selected preferred delivery method.
    /// </summary>
    public Domain.Base.NameModel? SelectedPreferredDeliveryMethod => Model?.PaymentSettings?.PreferredDeliveryMethod;

    /// <summary>
    /// Gets a list of preferred payment methods.
    /// </summary>
    public ObservableRangeCollection<Domain.Base.NameModel> PreferredPaymentMethods
    {
        get => _preferredPaymentMethods;
        set
        {
            _preferredPaymentMethods = value;
            RaisePropertyChanged(nameof(PreferredPaymentMethods));
        }
    }

    /// <summary>
    /// Gets selected preferred payment method.
    /// </summary>
    public Domain.Base.NameModel? SelectedPreferredPaymentMethod => Model?.PaymentSettings?.PreferredPaymentMethod;

    /// <summary>
    /// Gets a list of price levels.
    /// </summary>
    public ObservableRangeCollection<Domain.Base.NameModel> PriceLevels
    {
        get => _priceLevels;
        set
        {
            _priceLevels = value;
            RaisePropertyChanged(nameof(PriceLevels));
        }
    }

    /// <summary>
    /// Gets selected price level.
    /// </summary>
    public Domain.Base.NameModel? SelectedPriceLevel => Model?.PaymentSettings?.PriceLevel;

    /// <summary>
    /// Gets account no.
    /// </summary>
    [StringLengthRule(24)]
    public string? AccountNo => Model?.PaymentSettings?.AccountNo;

    /// <summary>
    /// Gets UPS payment account.
    /// </summary>
    public string? UPSPaymentAccount => Model?.PaymentSettings?.UPSPaymentAccount;

    /// <summary>
    /// Gets Fedex payment account.
    /// </summary>
    public string? FedexPaymentAccount => Model?.PaymentSettings?.FedexPaymentAccount;

    /// <summary>
    /// Gets UPS third party account zip code.
    /// </summary>
    public string? UPSThirdPartyAccountZipCode => Model?.PaymentSettings?.UPSThirdPartyAccountZipCode;

    /// <summary>
    /// Gets UPS third party account country code.
    /// </summary>
    public string? UPSThirdPartyAccountCountryCode => Model?.PaymentSettings?.UPSThirdPartyAccountCountryCode;

    /// <summary>
    /// Should the third party shipping address be displayed.
    /// </summary>
    public bool ShowThirdPartyShippingAddress { get => _showThirdPartyShippingAddress; set => SetProperty(() => ShowThirdPartyShippingAddress, ref _showThirdPartyShippingAddress, value); }

    /// <summary>
    /// Gets CO name.
    /// </summary>
    public string? COName => Model?.PaymentSettings?.COName;

    /// <summary>
    /// Gets do not add charge to sales order indicator.
    /// </summary>
    public bool DoNotAddShippingChargeToSO => Model?.PaymentSettings?.DoNotAddShippingChargeToSO ?? false;

    /// <summary>
    /// Gets markup percent.
    /// </summary>
    public decimal? MarkupPercent => Model.MarkupPercent;

    /// <summary>
    /// Gets ltl payment term.
    /// </summary>
    public DynamicDictionaryItemDto? LtlPaymentTerm => Model?.PaymentSettings?.LtlPaymentTerm;

    /// <summary>
    /// Gets tax id.
    /// </summary>
    public string? TaxId { get => Model?.PaymentSettings?.TaxId; set => Model.PaymentSettings.TaxId = value; }

    /// <summary>
    /// Is account number unique.
    /// </summary>
    public bool IsAccountNumberUnique { get => _isAccountNumberUnique; set => SetProperty(() => IsAccountNumberUnique, ref _isAccountNumberUnique, value); }

    /// <summary>
    /// Gets credit limit.
    /// </summary>
    public decimal? CreditLimit => Model?.PaymentSettings?.CreditLimit;

    /// <summary>
    /// Gets credit limit tag.
    /// </summary>
    public string? CreditLimitTag
    {
        get
        {
            // A customer with a parent shows the root credit limit. Otherwise it shows its own
            // limit. When there is no limit, the label text is returned instead.
            var creditLimit = Model.ParentCustomer is null ? Model.PaymentSettings?.CreditLimit : Model.PaymentSettings?.RootCreditLimit;

            if (!creditLimit.HasValue)
            {
                return "Credit Limit";
            }
            return creditLimit?.FormatRateString();
        }
    }

    /// <summary>
    /// Gets past due grace period in days.
    /// </summary>
    public int? GracePeriodInDays => Model?.PaymentSettings?.GracePeriodInDays;

    /// <summary>
    /// Gets acknowledgement type.
    /// </summary>
    public AcknowledgementType AcknowledgementType => Model?.PaymentSettings?.AcknowledgementType ?? default;

    /// <summary>
    /// Gets discount price type.
    /// </summary>
    public DiscountType DiscountPriceType { get => Model?.PaymentSettings?.DiscountPriceType ?? default; set => Model.PaymentSettings.DiscountPriceType = value; }

    /// <summary>
    /// Gets discount price.
    /// </summary>
    public decimal? DiscountPrice { get => Model?.PaymentSettings?.DiscountPrice; set => Model.PaymentSettings.DiscountPrice = value; }

    /// <summary>
    /// Get charge CC.
    /// </summary>
    public bool ChargeCC => Model?.PaymentSettings?.ChargeCC ?? default;

    /// <summary>
    /// Get current balance.
    /// </summary>
    public decimal CurrentBalance => Model.CurrentBalance;

    /// <summary>
    /// Get sales order balance.
    /// </summary>
    public decimal SaleOrderBalance => Model.SaleOrderBalance;

    /// <summary>
    /// Get the consignment state flag.
    /// </summary>
    public bool Consignment => Model?.PaymentSettings?.Consignment ?? false;

    /// <summary>
    /// Gets flag indicating that customer consignment is allowed by company settings.
    /// </summary>
    public bool CanSetConsignment
    {
        get => _canSetConsignment;
        set
        {
            _canSetConsignment = value;
            RaisePropertyChanged(nameof(CanSetConsignment));
        }
    }

    #endregion

    /// <summary>
    /// Update an ach account of customer.
    /// </summary>
    /// <param name="model">Account.</param>
    public void UpdateAchAccount(CustomerAchAccountModel model)
    {
        // Accounts are matched by InternalIdentifier rather than Id, so an account that has no Id
        // yet can still be updated in place. When a match is found, only the number, routing
        // number and name on the account are copied, and no new entry is added.
        var achAccount = AchAccounts.FirstOrDefault(x => x.Model.InternalIdentifier == model.InternalIdentifier);

        if (achAccount is not null)
        {
            achAccount.AccountNumber = model.AccountNumber;
            achAccount.RoutingNumber = model.RoutingNumber;
            achAccount.NameOnAccount = model.NameOnAccount;

            return;
        }

        AchAccounts.Add(new CustomerAchAccountViewModel(model));

        // The first account added while _returnAchAccount is set is kept as _newAchAccount. Later
        // additions do not replace it, because the field is only written while it is still null.
        if (_returnAchAccount && _newAchAccount is null)
        {
            _newAchAccount = model;
        }
    }

    /// <summary>
    /// Delete an ach account of customer.
    /// </summary>
    /// <param name="model">Account.</param>
    public void DeleteAchAccount(CustomerAchAccountModel model)
    {
        var achAccount = AchAccounts.FirstOrDefault(x => x.Model.InternalIdentifier == model.InternalIdentifier);

        if (achAccount is not null)
        {
            // Only accounts that already have a server Id and whose CustomerId matches this
            // customer's Id are queued for removal on save. Accounts with no Id are removed from
            // the list only, so nothing is sent for them.
            if (achAccount.Model.Id.HasValue && achAccount.Model.CustomerId == Model.Id)
            {
                _achAccountIdsToRemove.Add(achAccount.Model.Id.Value);
            }

            AchAccounts.Remove(achAccount);
        }
    }

    /// <summary>
    /// Loading payments information.
    /// </summary>
    private async Task<bool> LoadPayments()
    {
        var settings = await _companySettingsProvider.Get();
        CanSetConsignment = settings.CustomerConsignment;

        PreferredDeliveryMethods = new ObservableRangeCollection<Domain.Base.NameModel>(Model.PreferredDeliveryMethods);
        PreferredPaymentMethods = new ObservableRangeCollection<Domain.Base.NameModel>(Model.PreferredPaymentMethods);
        PriceLevels = new ObservableRangeCollection<Domain.Base.NameModel>(Model.PriceLevels);

        // The price level at load time is kept so later code can compare it with the current one.
        _initialPriceLevel = Model.PaymentSettings.PriceLevel;

        var creditCardViewModelList = new List<CustomerCreditCardListItemViewModel>();

        foreach (var creditCard in Model.CreditCards)
        {
            // Initialize runs before Model is assigned. The item must therefore not depend on its
            // Model during Initialize.
            var creditCardViewModel = DependencyLocatorBase.DependencyContainer.Resolve<CustomerCreditCardListItemViewModel>();
            creditCardViewModel.Initialize();
            creditCardViewModel.Model = creditCard;

            creditCardViewModelList.Add(creditCardViewModel);
        }

        CreditCards = new ObservableRangeCollection<CustomerCreditCardListItemViewModel>(creditCardViewModelList);

        // Coverage is refreshed on the same instances that CreditCards holds, so any updates show
        // in the list.
        await RefreshCreditCardCoverage(creditCardViewModelList);

        // An ACH list that is null or empty produces an empty collection, never null.
        AchAccounts = Model.AchAccounts?.Count > 0
            ? new ObservableRangeCollection<CustomerAchAccountViewModel>(Model.AchAccounts.Select(x => new CustomerAchAccountViewModel(x)))
            : new ObservableRangeCollection<CustomerAchAccountViewModel>();

        var generalMerchantSettings = await _merchantSettingsService.GetGeneralSettings();
        ShowAchAccounts = generalMerchantSettings.SupportAch;

        HasActiveMerchant = await _customerCreditCardService.HasActiveMerchant();

        return true;
    }

    /// <summary>
    /// Searching for payment term by some filter parameters. Output the result to the collection for autocomplete.
    /// </summary>
    /// <param name="filter">Filter.</param>
    private async Task<bool> SearchPaymentTermbyName(SearchFilterModel filter)
    {
        var terms = await _paymentTermService.Search(filter);

        // Skip 0 starts a new search and assigns a new collection through the setter, which raises
        // PaymentTerms changed. Later pages are appended to the existing collection.
        if (filter.Skip == 0)
        {
            PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(terms);
        }
        else
        {
            PaymentTerms.AddRange(terms);
        }

        return terms.Any();
    }

    private void ViewHoldHistory()
    {
        // The panel opens read-only and starts from the current on-hold state of this customer.
        var parameter = new HoldPanelParameter { IsView = true, StartValue = Model.OnHold, CustomerId = Model.Id };
        CustomerHoldHistoryDetailedPanel.Show(parameter);
    }
}
