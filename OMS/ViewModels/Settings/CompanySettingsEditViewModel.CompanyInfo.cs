/*
 * Edits company-wide settings held in a CompanySettingsDto exposed as Model. It exposes commands
 * that send searches, additions, authorizations and log viewing to this class's handler methods,
 * and properties that the settings view binds to. Most properties only read Model. The company,
 * customer and vendor contact blocks also write back to Model and carry validation attributes. A
 * change made to Model shows up through these getters with no separate copy to keep in step.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using MireDex.Client.Commands;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Managers.Dictionaries;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using OMS.View;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.Utils;
using OMS.Shared.Common;
using OMS.ViewModels.TransactionPanel.DetailedPanels;

namespace OMS.ViewModels.Settings
{
    public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
    {
        /// <summary>
        /// Takes the typed name of a new payment term and passes it to _addPaymentTermProvider
        /// together with a callback. Whatever model the provider hands back is added to the list
        /// and selected as the default. The command changes no state of its own before the callback
        /// runs.
        /// </summary>
        public DelegateCommand AddPaymentTermCommand => GetCommand<DelegateCommand, string>(() => AddPaymentTermCommand, name =>
        {
            _addPaymentTermProvider.Add(name, model =>
            {
                // Inserting at index 0 puts the newest term first in the list. Doing this before
                // assigning DefaultPaymentTerm means the default already exists among PaymentTerms
                // when it is set, so the selection points to an entry in the list.
                PaymentTerms.Insert(0, model);
                DefaultPaymentTerm = model;
            });
        });

        /// <summary>
        /// Every search command below follows one pattern: it passes a lambda that names the
        /// property itself and a handler that takes the SearchFilterModel coming from the view.
        /// Only the property name and the handler change from one to the next.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorTypeByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorTypeByNameCommand, SearchVendorTypeName);
        public AsyncDelegateCommand<SearchFilterModel> SearchTaxItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTaxItemsByNameCommand, SearchTaxByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);
        public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchChartOfAccountsCommand, SearchChartOfAccounts);
        public AsyncDelegateCommand<SearchFilterModel> SearchBankAccountByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchBankAccountByNameCommand, SearchBankAccountByName);
        /// <summary>
        /// Unlike the search commands, this one is synchronous and gets the plain string the user
        /// typed, passing it straight to AddNewWarehouse.
        /// </summary>
        public DelegateCommand AddNewWarehouseCommand => GetCommand<DelegateCommand, string>(() => AddNewWarehouseCommand, AddNewWarehouse);
        public AsyncDelegateCommand<SearchFilterModel> SearchShippingMethodsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchShippingMethodsByNameCommand, SearchShippingMethodsByName);
        /// <summary>
        /// SimpleAsyncDelegateCommand takes no parameter, so OpenNotAllowedPhones works only from
        /// the view model's own state.
        /// </summary>
        public SimpleAsyncDelegateCommand OpenNotAllowedPhonesCommand => GetAsyncCommand(() => OpenNotAllowedPhonesCommand, OpenNotAllowedPhones);
        public DelegateCommand AddPresetCommand => GetCommand(() => AddPresetCommand, AddPreset);
        /// <summary>
        /// The parameter is the preset row to delete, so the view must bind the command parameter
        /// to a PresetTimeSettingViewModel, while AddPreset needs no argument.
        /// </summary>
        public DelegateCommand DeletePresetCommand => GetCommand<DelegateCommand, PresetTimeSettingViewModel>(() => DeletePresetCommand, DeletePreset);
        /// <summary>
        /// The Google and Microsoft pairs below are built alike: authorizing runs as an async
        /// command, while removing the authorization is a synchronous DelegateCommand with no
        /// parameter.
        /// </summary>
        public SimpleAsyncDelegateCommand GoogleAuthorizeCommand => GetAsyncCommand(() => GoogleAuthorizeCommand, GoogleAuthorize);
        public DelegateCommand DeleteGoogleAuthorizeCommand => GetCommand(() => DeleteGoogleAuthorizeCommand, DeleteGoogleAuthorize);
        public SimpleAsyncDelegateCommand MicrosoftAuthorizeCommand => GetAsyncCommand(() => MicrosoftAuthorizeCommand, MicrosoftAuthorize);
        public DelegateCommand DeleteMicrosoftAuthorizeCommand => GetCommand(() => DeleteMicrosoftAuthorizeCommand, DeleteMicrosoftAuthorize);
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);
        public UploadImageViewModel UploadImageViewModel { get; set; }
        public AsyncDelegateCommand<SearchFilterModel> SearchCreditFeeItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCreditFeeItemsByNameCommand, SearchCreditFeeItemsByName);
        /// <summary>
        /// Unlike its search partner above, this command takes the raw name string and runs
        /// AddNewCreditFeeItemsByName asynchronously.
        /// </summary>
        public AsyncDelegateCommand<string> AddNewCreditFeeItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<string>, string>(() => AddNewCreditFeeItemsByNameCommand, AddNewCreditFeeItemsByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchAutoApproveDropshipInvoicesEmailTemplatesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAutoApproveDropshipInvoicesEmailTemplatesCommand, SearchAutoApproveDropshipInvoicesEmailTemplates);

        /// <summary>
        /// Opens the transaction log panel for company settings as a whole. The NameDto is keyed by
        /// BusinessObjectType.CompanySettings with Id 0, not by one record's id.
        /// TransactionLogsDetailedPanel must be assigned before the command runs, because the
        /// lambda calls Show on it with no null check.
        /// </summary>
        public DelegateCommand ShowLogsCommand => GetCommand(() => ShowLogsCommand, () => TransactionLogsDetailedPanel.Show(new NameDto { Id = 0, BusinessObjectType = Shared.Common.Enums.BusinessObjectType.CompanySettings }));

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByNameAsync);
        public AsyncDelegateCommand<SearchFilterModel> SearchCashToAccountsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCashToAccountsCommand, SearchCashToAccounts);
        public AsyncDelegateCommand<SearchFilterModel> SearchCheckToAccountsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCheckToAccountsCommand, SearchCheckToAccounts);
        public AsyncDelegateCommand<SearchFilterModel> SearchCreditCardToAccountsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCreditCardToAccountsCommand, SearchCreditCardToAccounts);
        public DelegateCommand AddNewLabelCommand => GetCommand<DelegateCommand, string>(() => AddNewLabelCommand, AddNewLabel);

        /// <summary>
        /// Most properties below are read-only pass-throughs to Model. Assigning them from a
        /// binding fails, so edits have to reach Model by some other path; the ruled ones set Model
        /// through SetProperty.
        /// </summary>
        public bool ContactCardRequiredOnSaleOrderAddressPopup => Model.ContactCardRequiredOnSaleOrderAddressPopup;
        public bool ContactCardRequiredOnInvoiceAddressPopup => Model.ContactCardRequiredOnInvoiceAddressPopup;

        /// <summary>
        /// A plain auto property: the panel instance that ShowLogsCommand calls Show on, so it has
        /// to be set before the logs command is used.
        /// </summary>
        public TransactionLogsDetailedPanelViewModel TransactionLogsDetailedPanel { get; set; }

        /// <summary>
        /// The only index property here with a setter. It stores the value in _selectedIndex and
        /// then raises change notification, so bindings see each assignment.
        /// </summary>
        public int SelectedIndex { get => _selectedIndex; set { _selectedIndex = value; RaisePropertyChanged(() => SelectedIndex); } }
        /// <summary>
        /// Read-only view of _search; the getter raises nothing, so a change to the field reaches
        /// the view only if change notification for Search is raised elsewhere in the class.
        /// </summary>
        public string Search => _search;
        public CustomCompanyDataSettingsViewModel VendorCompanyDataViewModel { get; set; }
        public CustomCompanyDataSettingsViewModel CustomerCompanyDataViewModel { get; set; }
        /// <summary>
        /// These three index properties and the next one come from fields with no setter here; the
        /// view can read them but cannot write them back through a binding.
        /// </summary>
        public int SelectedOrderSettingsIndex => _selectedOrderSettingsIndex;
        public int SelectedCustomerSettingsIndex => _selectedCustomerSettingsIndex;
        public int SelectedVendorSettingsIndex => _selectedVendorSettingsIndex;
        public int SelectedNotificationSettingsIndex => _selectedNotificationSettingsIndex;
        /// <summary>
        /// Vendor and customer item name display modes are kept apart in Model and read separately.
        /// </summary>
        public ItemNameDisplayMode VendorItemNameDisplayMode => Model.VendorItemNameDisplayMode;
        public ItemNameDisplayMode CustomerItemNameDisplayMode => Model.CustomerItemNameDisplayMode;

        /// <summary>
        /// The three barcode lookup flags are independent booleans read from Model; nothing here
        /// ties one to another.
        /// </summary>
        public bool BarcodeLookupUseTitle => Model.BarcodeLookupUseTitle;
        public bool BarcodeLookupUseDescription => Model.BarcodeLookupUseDescription;
        public bool BarcodeLookupUseImage => Model.BarcodeLookupUseImage;
        public ThemeColorMode CurrentThemeColorMode => Model.CurrentThemeColorMode;

        /// <summary>
        /// An auto property with no change notification: if it is replaced after the view has bound
        /// to it, the new sequence raises no property change from this property.
        /// </summary>
        public IEnumerable<TimeZoneValue> TimeZones { get; set; }
        /// <summary>
        /// The support and remote connect links and the two error-handling flags below are read
        /// straight from Model with no validation attributes.
        /// </summary>
        public string SupportTicketLink => Model.SupportTicketLink;
        public string RemoteConnectLink => Model.RemoteConnectLink;
        public bool ShowGlobalErrorMessage => Model.ShowGlobalErrorMessage;
        public bool RetryHttpCallOnSocketException => Model.RetryHttpCallOnSocketException;
        /// <summary>
        /// Nullable, so a Model with no auto logout interval comes through as null and is not
        /// turned into zero.
        /// </summary>
        public int? AutoLogoutInterval => Model.AutoLogoutInterval;

        /// <summary>
        /// Each ruled property pairs a getter that reads Model directly with a setter that hands
        /// SetProperty two lambdas, one naming this property and one naming the Model property,
        /// plus Model and the new value. The validation attribute sits on this property, not on the
        /// DTO field.
        /// </summary>
        [StringLengthRule(256)]
        public string CompanyName { get => Model.CompanyName; set => SetProperty(() => CompanyName, () => Model.CompanyName, Model, value); }

        /// <summary>
        /// Carries only EmailRule and no StringLengthRule(256), unlike OutboundEmail, so length is
        /// not checked by attribute here.
        /// </summary>
        [EmailRule]
        public string Email { get => Model.Email; set => SetProperty(() => Email, () => Model.Email, Model, value); }

        [StringLengthRule(256)]
        public string Phone { get => Model.Phone; set => SetProperty(() => Phone, () => Model.Phone, Model, value); }

        [StringLengthRule(256)]
        public string Fax { get => Model.Fax; set => SetProperty(() => Fax, () => Model.Fax, Model, value); }

        [StringLengthRule(256)]
        public string BillingAddress { get => Model.BillingAddress; set => SetProperty(() => BillingAddress, () => Model.BillingAddress, Model, value); }

        [StringLengthRule(256)]
        public string BillingAddressCity { get => Model.BillingAddressCity; set => SetProperty(() => BillingAddressCity, () => Model.BillingAddressCity, Model, value); }

        [StringLengthRule(256)]
        public string BillingAddressState { get => Model.BillingAddressState; set => SetProperty(() => BillingAddressState, () => Model.BillingAddressState, Model, value); }

        [StringLengthRule(256)]
        public string BillingAddressCountry { get => Model.BillingAddressCountry; set => SetProperty(() => BillingAddressCountry, () => Model.BillingAddressCountry, Model, value); }

        [StringLengthRule(256)]
        public string BillingAddressZipCode { get => Model.BillingAddressZipCode; set => SetProperty(() => BillingAddressZipCode, () => Model.BillingAddressZipCode, Model, value); }

        /// <summary>
        /// Shipping has a name field of its own, ShippingAddressName, ahead of the address lines;
        /// billing has none.
        /// </summary>
        [StringLengthRule(256)]
        public string ShippingAddressName { get => Model.ShippingAddressName; set => SetProperty(() => ShippingAddressName, () => Model.ShippingAddressName, Model, value); }

        [StringLengthRule(256)]
        public string ShippingAddress { get => Model.ShippingAddress; set => SetProperty(() => ShippingAddress, () => Model.ShippingAddress, Model, value); }

        [StringLengthRule(256)]
        public string ShippingAddressCity { get => Model.ShippingAddressCity; set => SetProperty(() => ShippingAddressCity, () => Model.ShippingAddressCity, Model, value); }

        [StringLengthRule(256)]
        public string ShippingAddressState { get => Model.ShippingAddressState; set => SetProperty(() => ShippingAddressState, () => Model.ShippingAddressState, Model, value); }

        [StringLengthRule(256)]
        public string ShippingAddressCountry { get => Model.ShippingAddressCountry; set => SetProperty(() => ShippingAddressCountry, () => Model.ShippingAddressCountry, Model, value); }

        [StringLengthRule(256)]
        public string ShippingAddressZipCode { get => Model.ShippingAddressZipCode; set => SetProperty(() => ShippingAddressZipCode, () => Model.ShippingAddressZipCode, Model, value); }

        /// <summary>
        /// The four Twilio values are read-only pass-throughs with no validation attributes.
        /// </summary>
        public string TwilioAccountSid => Model.TwilioAccountSid;
        public string TwilioAuthToken => Model.TwilioAuthToken;
        public string TwilioSmsService => Model.TwilioSmsService;
        public string TwilioNumberFrom => Model.TwilioNumberFrom;

        [StringLengthRule(256)]
        public string Website { get => Model.Website; set => SetProperty(() => Website, () => Model.Website, Model, value); }

        /// <summary>
        /// Carries two rules, AlphanumericRule and StringLengthRule(256), so a value is checked
        /// both for its characters and for its length.
        /// </summary>
        [AlphanumericRule]
        [StringLengthRule(256)]
        public string FederalCompanyId { get => Model.FederalCompanyId; set => SetProperty(() => FederalCompanyId, () => Model.FederalCompanyId, Model, value); }

        /// <summary>
        /// The only email property here with both a 256-character length rule and EmailRule.
        /// </summary>
        [StringLengthRule(256)]
        [EmailRule]
        public string OutboundEmail { get => Model.OutboundEmail; set => SetProperty(() => OutboundEmail, () => Model.OutboundEmail, Model, value); }

        /// <summary>
        /// An auto property, not a pass-through: the logo image is held on the view model itself,
        /// apart from Model, and assigning it raises no change notification from this property.
        /// </summary>
        public BitmapFrame CustomerLogo { get; set; }
        /// <summary>
        /// Read-only flag from Model; the customer fields below follow the same getter and
        /// SetProperty pattern as the company block.
        /// </summary>
        public bool UseCustomerMainSettingsInPdf => Model.UseCustomerMainSettingsInPdf;

        /// <summary>
        /// The customer block mirrors the company block's fields and 256-character limits, without
        /// a shipping address name.
        /// </summary>
        [StringLengthRule(256)]
        public string CustomerCompanyName { get => Model.CustomerCompanyName; set => SetProperty(() => CustomerCompanyName, () => Model.CustomerCompanyName, Model, value); }

        [StringLengthRule(256)]
        public string CustomerSlogan { get => Model.CustomerSlogan; set => SetProperty(() => CustomerSlogan, () => Model.CustomerSlogan, Model, value); }


        [StringLengthRule(256)]
        public string CustomerPhone { get => Model.CustomerPhone; set => SetProperty(() => CustomerPhone, () => Model.CustomerPhone, Model, value); }

        [StringLengthRule(256)]
        public string CustomerFax { get => Model.CustomerFax; set => SetProperty(() => CustomerFax, () => Model.CustomerFax, Model, value); }

        /// <summary>
        /// As with Email, only EmailRule applies here; no length rule is declared.
        /// </summary>
        [EmailRule]
        public string CustomerEmail { get => Model.CustomerEmail; set => SetProperty(() => CustomerEmail, () => Model.CustomerEmail, Model, value); }

        [StringLengthRule(256)]
        public string CustomerBillingAddress { get => Model.CustomerBillingAddress; set => SetProperty(() => CustomerBillingAddress, () => Model.CustomerBillingAddress, Model, value); }

        [StringLengthRule(256)]
        public string CustomerBillingAddressCity { get => Model.CustomerBillingAddressCity; set => SetProperty(() => CustomerBillingAddressCity, () => Model.CustomerBillingAddressCity, Model, value); }

        [StringLengthRule(256)]
        public string CustomerBillingAddressState { get => Model.CustomerBillingAddressState; set => SetProperty(() => CustomerBillingAddressState, () => Model.CustomerBillingAddressState, Model, value); }

        [StringLengthRule(256)]
        public string CustomerBillingAddressCountry { get => Model.CustomerBillingAddressCountry; set => SetProperty(() => CustomerBillingAddressCountry, () => Model.CustomerBillingAddressCountry, Model, value); }

        [StringLengthRule(256)]
        public string CustomerBillingAddressZipCode { get => Model.CustomerBillingAddressZipCode; set => SetProperty(() => CustomerBillingAddressZipCode, () => Model.CustomerBillingAddressZipCode, Model, value); }

        [StringLengthRule(256)]
        public string CustomerShippingAddress { get => Model.CustomerShippingAddress; set => SetProperty(() => CustomerShippingAddress, () => Model.CustomerShippingAddress, Model, value); }

        [StringLengthRule(256)]
        public string CustomerShippingAddressCity { get => Model.CustomerShippingAddressCity; set => SetProperty(() => CustomerShippingAddressCity, () => Model.CustomerShippingAddressCity, Model, value); }

        [StringLengthRule(256)]
        public string CustomerShippingAddressState { get => Model.CustomerShippingAddressState; set => SetProperty(() => CustomerShippingAddressState, () => Model.CustomerShippingAddressState, Model, value); }

        [StringLengthRule(256)]
        public string CustomerShippingAddressCountry { get => Model.CustomerShippingAddressCountry; set => SetProperty(() => CustomerShippingAddressCountry, () => Model.CustomerShippingAddressCountry, Model, value); }

        [StringLengthRule(256)]
        public string CustomerShippingAddressZipCode { get => Model.CustomerShippingAddressZipCode; set => SetProperty(() => CustomerShippingAddressZipCode, () => Model.CustomerShippingAddressZipCode, Model, value); }

        /// <summary>
        /// Like CustomerLogo, a free-standing BitmapFrame on the view model rather than a value
        /// read from Model.
        /// </summary>
        public BitmapFrame VendorLogo { get; set; }
        /// <summary>
        /// The vendor block below matches the customer block field for field, with the same
        /// attributes on each.
        /// </summary>
        public bool UseVendorMainSettingsInPdf => Model.UseVendorMainSettingsInPdf;

        [StringLengthRule(256)]
        public string VendorCompanyName { get => Model.VendorCompanyName; set => SetProperty(() => VendorCompanyName, () => Model.VendorCompanyName, Model, value); }

        [StringLengthRule(256)]
        public string VendorSlogan { get => Model.VendorSlogan; set => SetProperty(() => VendorSlogan, () => Model.VendorSlogan, Model, value); }


        [StringLengthRule(256)]
        public string VendorPhone { get => Model.VendorPhone; set => SetProperty(() => VendorPhone, () => Model.VendorPhone, Model, value); }

        [StringLengthRule(256)]
        public string VendorFax { get => Model.VendorFax; set => SetProperty(() => VendorFax, () => Model.VendorFax, Model, value); }

        /// <summary>
        /// EmailRule alone, matching CustomerEmail and Email rather than OutboundEmail.
        /// </summary>
        [EmailRule]
        public string VendorEmail { get => Model.VendorEmail; set => SetProperty(() => VendorEmail, () => Model.VendorEmail, Model, value); }

        [StringLengthRule(256)]
        public string VendorBillingAddress { get => Model.VendorBillingAddress; set => SetProperty(() => VendorBillingAddress, () => Model.VendorBillingAddress, Model, value); }

        [StringLengthRule(256)]
        public string VendorBillingAddressCity { get => Model.VendorBillingAddressCity; set => SetProperty(() => VendorBillingAddressCity, () => Model.VendorBillingAddressCity, Model, value); }

        [StringLengthRule(256)]
        public string VendorBillingAddressState { get => Model.VendorBillingAddressState; set => SetProperty(() => VendorBillingAddressState, () => Model.VendorBillingAddressState, Model, value); }

        [StringLengthRule(256)]
        public string VendorBillingAddressCountry { get => Model.VendorBillingAddressCountry; set => SetProperty(() => VendorBillingAddressCountry, () => Model.VendorBillingAddressCountry, Model, value); }

        [StringLengthRule(256)]
        public string VendorBillingAddressZipCode { get => Model.VendorBillingAddressZipCode; set => SetProperty(() => VendorBillingAddressZipCode, () => Model.VendorBillingAddressZipCode, Model, value); }

        [StringLengthRule(256)]
        public string VendorShippingAddress { get => Model.VendorShippingAddress; set => SetProperty(() => VendorShippingAddress, () => Model.VendorShippingAddress, Model, value); }

        [StringLengthRule(256)]
        public string VendorShippingAddressCity { get => Model.VendorShippingAddressCity; set => SetProperty(() => VendorShippingAddressCity, () => Model.VendorShippingAddressCity, Model, value); }

        [StringLengthRule(256)]
        public string VendorShippingAddressState { get => Model.VendorShippingAddressState; set => SetProperty(() => VendorShippingAddressState, () => Model.VendorShippingAddressState, Model, value); }

        [StringLengthRule(256)]
        public string VendorShippingAddressCountry { get => Model.VendorShippingAddressCountry; set => SetProperty(() => VendorShippingAddressCountry, () => Model.VendorShippingAddressCountry, Model, value); }

        /// <summary>
        /// Like every setter in these blocks, this one writes through SetProperty to the matching
        /// field on Model, so Model holds the edited value.
        /// </summary>
        [StringLengthRule(256)]
        public string VendorShippingAddressZipCode { get => Model.VendorShippingAddressZipCode; set => SetProperty(() => VendorShippingAddressZipCode, () => Model.VendorShippingAddressZipCode, Model, value); }
    }
}
