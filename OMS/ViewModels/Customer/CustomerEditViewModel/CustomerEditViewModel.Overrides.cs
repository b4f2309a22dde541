/*
 * Sets up, refreshes and tears down the customer edit screen. InitializeInternal copies company
 * settings into screen flags, works out which customer and tab to open from ViewParams, starts the
 * child panels, and loads the customer or the defaults for a new one. It then loads the data that
 * depends on Model, such as lock and past-due info, the default tax code, sales reps, number
 * settings, attachments, PDF company choices and the shipping schedule. RefreshDataInternal sets
 * Model and Init fills the state built from it, and ReloadAfterSave runs that path again with the
 * saved Id. GetBaseInfo copies the edited values back into an edit model, and each handler added
 * in AttachEvents is removed in DestroyInternal.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base;
using OMS.Core.Base.Events;
using OMS.Domain.Models;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Domain.Navigation.Customer;
using OMS.Locators;
using OMS.Models.Shared;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.SalesRepresentative;
using OMS.Models.Shared.Security;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.ViewModels.Core.Address;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using OMS.ViewModels.Customer.CustomerEditViewModel.Integrations;
using OMS.ViewModels.Customer.CustomerEditViewModel.LinkedItems;
using OMS.ViewModels.Customer.Interfaces;
using OMS.ViewModels.Settings;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Domain.Navigation;
using OMS.Domain.Navigation.Customer;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.SalesRepresentative;
using OMS.Models.Shared.Security;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.User;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Payment;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using OMS.ViewModels.Customer.Interfaces;
using OMS.ViewModels.Settings;
using OMS.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using Newtonsoft.Json;
using OMS.Core.Base.Events;
using OMS.Domain.Models;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Domain.Navigation.Customer;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.SalesRepresentative;
using OMS.Models.Shared.Security;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.ViewModels.Settings;
using OMS.Core.Base;
using OMS.Core.Base.Events;
using OMS.Domain.Models;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Domain.Navigation;
using OMS.Domain.Navigation.Customer;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.SalesRepresentative;
using OMS.Models.Shared.Security;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.User;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using OMS.ViewModels.Settings;
using OMS.Core.Base.Events;
using OMS.Domain.Models;
using OMS.Domain.Models.Customer;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.Security;
using OMS.Shared.Common.Enums.Customer;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.ViewModels.Customer.CustomerEditViewModel;

namespace OMS.ViewModels.Customer.CustomerEditViewModel
{
    public partial class CustomerEditViewModel : EditViewModel<CustomerFullInfo>, IContainsAddressesViewModel,
        ISyncEntityViewModel, ICustomerPhoneNumberValidationViewModel, IContactCardEditViewModel
    {
        #region Methods
        /// <summary>
        /// Builds the PDF company-info choices: two fixed entries (base and customer settings),
        /// then one entry for each company info returned by the provider. It then picks the current
        /// one and always returns true.
        /// </summary>
        private async Task<bool> LoadCompanyDataSettings()
        {
            var companySettings = await _companySettingsProvider.LoadCompanyDocumentInfo(BusinessObjectType.Customer);
            var mainSettings = new List<CustomerCompanyInfoSettingItemModel>
            {
                new CustomerCompanyInfoSettingItemModel
                {
                    // A null Id marks the two fixed entries. GetBaseInfo saves
                    // SelectedMainSetting?.Id as CompanyInfoSettingId, so choosing either fixed
                    // entry stores null.
                    Id = null,
                    Name = CustomerSettingsInPdf.BaseSettings.GetEnumDescription(),
                    CustomerSettingsInPdf = CustomerSettingsInPdf.BaseSettings,
                },
                new CustomerCompanyInfoSettingItemModel
                {
                    Id = null,
                    Name = CustomerSettingsInPdf.CustomerSettings.GetEnumDescription(),
                    CustomerSettingsInPdf = CustomerSettingsInPdf.CustomerSettings,
                }
            };
            // Each company entry is tagged BaseSettings. It can therefore only be selected through
            // its Id, never through the UseCustomerMainSettingsInPdf match below.
            foreach (var companyInfo in companySettings)
            {
                mainSettings.Add(new CustomerCompanyInfoSettingItemModel
                {
                    Id = companyInfo.Id,
                    Name = companyInfo.CompanyName,
                    CustomerSettingsInPdf = CustomerSettingsInPdf.BaseSettings
                });
            }

            MainSettings = new ObservableRangeCollection<CustomerCompanyInfoSettingItemModel>(mainSettings);

            // A stored company info Id takes priority. If no entry has that Id, FirstOrDefault
            // leaves SelectedMainSetting null.
            if (Model.CompanyInfoSettingId != null)
            {
                SelectedMainSetting = MainSettings.FirstOrDefault(x => x.Id == Model.CompanyInfoSettingId);
            }
            else
            {
                // The fixed entries come first in the list, so FirstOrDefault stops at them. For
                // example, BaseSettings matches the first fixed entry and not the company entries
                // that share the value.
                SelectedMainSetting = MainSettings.FirstOrDefault(x => x.CustomerSettingsInPdf == Model.UseCustomerMainSettingsInPdf);
            }

            return true;
        }
        #endregion
        #region Overrides
        /// <summary>
        /// The order here matters. Settings come first because every flag reads _settings, and the
        /// steps after RefreshData read Model.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            _settings = await _companySettingsProvider.Get();
            _defaultPosSkipSync = _settings.DefaultPosSkipSync;
            _defaultWholesaleSkipSync = _settings.DefaultWholesaleSkipSync;
            UseCustomerMainSettingsInPdfLabel = _settings.CustomerCompanyName?.ToUpper();
            UseAddressLine1AsAddressName = _settings.UseAddressLine1AsAddressName;
            HideCustomerNameOnShipTo = _settings.HideCustomerNameOnShipTo;

            ShareParentCustomerPaymentSettingsToChild = _settings.ShareParentCustomerCreditLimitToChild;
            AssociateParentCustomerWithChildInformation = _settings.AssociateParentCustomerWithChildInformation;
            AssociateChildCustomerWithParentInformation = _settings.AssociateChildCustomerWithParentInformation;
            RequiredCustomerPhone = _settings.RequiredCustomerPhone;
            ShareContactCardsBetweenCustomers = _settings.ShareBetweenCustomersByDefaultForNewContact;
            SupportTax = _settings.SupportTax;
            this.RaisePropertyChanged(nameof(SupportTax));

            // A ShowCustomerModel under "InputModel" opens that customer on the Items tab.
            // Otherwise "Id" and an optional "SelectedTab" are read, and a null Id means a new
            // customer.
            if (ViewParams.HasValue<ShowCustomerModel>("InputModel"))
            {
                var showCustomerModel = ViewParams.Get<ShowCustomerModel>("InputModel");
                Id = showCustomerModel.Id;
                SelectedTab = CustomerEditTabs.Items;
                ViewParams["InputModel"] = showCustomerModel;
            }
            else
            {
                Id = ViewParams.Get<long?>("Id");
                if (ViewParams.HasValue<CustomerEditTabs>("SelectedTab"))
                {
                    SelectedTab = ViewParams.Get<CustomerEditTabs>("SelectedTab");
                }
            }

            // Panel initialization is started but not awaited. These panels load in the background
            // and may still be loading when this method returns.
            _assignPriceDetailedPanel.Initialize().Forget();
            _assignContactGroupDetailedPanelViewModel.Initialize().Forget();
            _customerHoldHistoryDetailedPanel.Initialize().Forget();
            _accountLockManagementPanel.Initialize().Forget();
            _accountLockHistoryPanel.Initialize().Forget();
            _creditCardDetailPanelViewModel.Initialize().Forget();
            _customerAchAccountEditPanelViewModel.Initialize().Forget();
            _transactionLogsDetailedPanel.Initialize().Forget();

            AssignPriceDetailedPanel = _assignPriceDetailedPanel;
            AssignContactGroupDetailedPanelViewModel = _assignContactGroupDetailedPanelViewModel;
            CustomerHoldHistoryDetailedPanel = _customerHoldHistoryDetailedPanel;
            AccountLockManagementPanel = _accountLockManagementPanel;
            AccountLockHistoryPanel = _accountLockHistoryPanel;
            CreditCardDetailPanelViewModel = _creditCardDetailPanelViewModel;
            CustomerAchAccountEditPanelViewModel = _customerAchAccountEditPanelViewModel;
            TransactionLogsDetailedPanel = _transactionLogsDetailedPanel;
            PastDueOverrideDetailPanelViewModel = _pastDueOverrideDetailPanelViewModel;
            AttachFilesList = _attachFilesList;
            await base.InitializeInternal();

            EnableGoogleAddressSearch = _settings.EnableGoogleAddressSearch;
            AutoPrefillAddressByZipCode = _settings.AutoPrefillAddressByZipCode;
            // The exclude flag is the inverse of the show setting. For example,
            // ShowWarehouseTypeStoreInStoreDropdown false gives ExcludeWarehouseTypeStores true.
            ExcludeWarehouseTypeStores = !_settings.ShowWarehouseTypeStoreInStoreDropdown;

            // The quick-add wizard hands its steps under "InputParameter", which Init overwrites
            // with the loaded Id, so they are read before RefreshData and applied after it.
            var quickSteps = ViewParams.Get<IReadOnlyCollection<OMS.Domain.Models.Customer.QuickSave.QuickAddCustomerStepModel>>("InputParameter");
            if (quickSteps != null)
            {
                // Taken once, so the next New does not start from these steps again.
                ViewParams.RemoveParams("InputParameter");
            }

            // Everything below reads Model or Id, so it must come after this load.
            await RefreshData(Id);

            // Quick-add steps are applied only when no Id was loaded. For an existing customer
            // they are dropped, having already been removed from ViewParams.
            if (!Id.HasValue && quickSteps != null)
            {
                InitFromQuickSteps(quickSteps);
            }

            // These loads run one after another. Carrier overrides are fetched only when
            // carrier-based order splitting is enabled.
            await LoadAccountLockSummary();
            await LoadIgnorePastDueInfo();
            await LoadIgnoreDepositTermsInfo();
            if (_settings.EnableCarrierBasedOrderSplitting)
            {
                await LoadCarrierOverrides();
            }

            // Only a new customer takes the company default for showing the parent in the bill-to
            // block.
            if (!Id.HasValue)
            {
                ViewParentInTheBillToBlock = _settings.ViewParentForSelectedCustomerInTheBillToBlock;
            }

            // When "NewCreditCard" is true, the screen switches to the payment tab and starts
            // adding a card. The flag is also kept in _returnCreditCard.
            if (ViewParams.HasValue<bool>("NewCreditCard"))
            {
                _returnCreditCard = ViewParams.Get<bool>("NewCreditCard");
                if (_returnCreditCard)
                {
                    SelectedTab = CustomerEditTabs.PaymentSettings;
                    AddCreditCard();
                }
            }

            // The same applies for "NewAchAccount", which calls EditAchAccount with null rather
            // than an existing account.
            if (ViewParams.HasValue<bool>("NewAchAccount"))
            {
                _returnAchAccount = ViewParams.Get<bool>("NewAchAccount");
                if (_returnAchAccount)
                {
                    SelectedTab = CustomerEditTabs.PaymentSettings;
                    EditAchAccount(null);
                }
            }

            // A new customer with tax support gets the first Sale-type code from an unfiltered
            // search. If there is none, SelectedTaxCode becomes null.
            if ((!Model.Id.HasValue && SupportTax))
            {
                var codes = await _taxCodeService.Search(new SearchFilterModel(), true);
                SelectedTaxCode = codes.FirstOrDefault(c => c.Type == TaxCodeType.Sale);
            }

            // The SSCC view model wraps Model.SsccSetting, and GetBaseInfo later reads
            // SsccSetting.Model back when building the saved model.
            SsccSetting = DependencyLocatorBase.Resolve<CustomerSsccSettingViewModel>();
            SsccSetting.Model = Model.SsccSetting;
            SsccSetting.ParentViewModel = this;
            SsccSetting.Initialize().Forget();

            // Skip 0 and Take int.MaxValue fetch every sales rep in a single request.
            var filter = new SalesRepresentativeFilter
            {
                Skip = 0,
                Take = int.MaxValue
            };

            var altSalesReps = await _salesRepresentativeService.Search(filter);
            AltSalesReps = altSalesReps.ToList();

            IList<NumberGenerationSettingDto> numberGenerationSettings = Model.NumberGenerationSettings;
            // A null or empty list is replaced by one default Customer entry, so at least one
            // number-setting view model always exists. For example, a model with zero settings
            // yields one NumberGenerationSettingViewModel for BusinessObjectType.Customer.
            if (numberGenerationSettings == null || numberGenerationSettings.Count == 0)
            {
                numberGenerationSettings = new List<NumberGenerationSettingDto>
                {
                    new()
                    {
                        BusinessObjectType = BusinessObjectType.Customer
                    }
                };
            }
            NumberGenerationSettings = numberGenerationSettings
                .Select(x =>
                {
                    var res = DependencyLocator.Resolve<NumberGenerationSettingViewModel>();
                    res.Model = x;
                    res.ParentViewModel = this;
                    res.Initialize().Forget();
                    // Validation on each number setting is turned off unless
                    // OverrideNumberGenerationSettings is set; its setter updates them when it
                    // changes later.
                    res.DisableValidation = !OverrideNumberGenerationSettings;
                    return res;
                })
                .ToList();
            RaisePropertyChanged(() => NumberGenerationSettings);

            // Attachments are tied to Customer storage and the current Id. For a new customer
            // SourceId is null until ReloadAfterSave sets the saved Id.
            AttachFilesList.StorageSourceType = StorageSourceType.Customer;
            AttachFilesList.SourceId = Id;
            AttachFilesList.Initialize().Forget();

            CheckPhoneNumberValidation();

            CheckShippingAddresses();
            // This must follow RefreshData because it selects from Model.CompanyInfoSettingId and
            // Model.UseCustomerMainSettingsInPdf.
            await LoadCompanyDataSettings();

            LoadCanUpdateParentCustomer();

            CheckLtlPaymentSettings();

            // A parent passed under "ParetModel" is assigned through the property after loading.
            // It replaces the parent that RefreshDataInternal took from Model.
            if (ViewParams.HasValue<ParentCustomerModel>("ParetModel"))
            {
                SelectedParentCustomer = ViewParams.Get<ParentCustomerModel>("ParetModel");
            }

            // The stored schedule is used when present, otherwise a new one is started.
            // RequiredStop is applied only after Initialize completes.
            if (Model.ShippingScheduleSettings != null)
            {
                ShippingScheduleSettings.Model = Model.ShippingScheduleSettings;
            }
            else
            {
                ShippingScheduleSettings.InitNew();
            }
            await ShippingScheduleSettings.Initialize();
            ShippingScheduleSettings.RequiredStop = _settings.RequiredCustomerStop;

            // Only new customers take the company's variable-tax default, so existing customers
            // keep their saved value.
            if (!Model.Id.HasValue && _settings.CustomerIsVariableTaxByDefault)
            {
                VariableTax = true;
            }

            // Controls are enabled unless the user is restricted, and a user with the
            // EnableEverywhere role is enabled either way. For example, DisableIfRestricted true
            // without that role gives IsEnabledIfRestricted false.
            IsEnabledIfRestricted = !_securityManager.CurrentUser.DisableIfRestricted || _securityManager.CurrentUser.Roles.Contains(UserRoles.EnableEverywhere);
            DisableIfRestricted = _securityManager.CurrentUser.DisableIfRestricted;
            RaisePropertyChanged(() => IsEnabledIfRestricted);
            RaisePropertyChanged(() => DisableIfRestricted);

            return true;
        }

        /// <summary>
        /// Each subscription made here has a matching removal in DestroyInternal.
        /// </summary>
        protected override void AttachEvents()
        {
            base.AttachEvents();
            CustomerHoldHistoryDetailedPanel.ClosePopup.Add(OnClosePopup);
            AccountLockManagementPanel.ClosePopup.Add(OnAccountLockPanelClosed);
            ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
        }

        /// <summary>
        /// Reloads the lock summary after the lock panel closes, without awaiting it. It does
        /// nothing if the panel property is null.
        /// </summary>
        private void OnAccountLockPanelClosed(object sender, EventArgs e)
        {
            if (AccountLockManagementPanel == null)
            {
                return;
            }
            LoadAccountLockSummary().Forget();
        }

        /// <summary>
        /// Unsubscribes, destroys and nulls the attachment list and the hold-history panel, and
        /// calls the base teardown last.
        /// </summary>
        protected override void DestroyInternal()
        {
            CustomerHoldHistoryDetailedPanel.ClosePopup.Remove(OnClosePopup);
            AccountLockManagementPanel?.ClosePopup.Remove(OnAccountLockPanelClosed);
            // Removes the weak-event handler on ContactCardEmailSettings.
            CollectionChangedEventManager.RemoveHandler(ContactCardEmailSettings, OnContactCardEmailSettingsCollectionChanged);

            if (AttachFilesList != null)
            {
                AttachFilesList?.Destroy();
                AttachFilesList = null;
            }

            if (CustomerHoldHistoryDetailedPanel != null)
            {
                CustomerHoldHistoryDetailedPanel?.Destroy();
                CustomerHoldHistoryDetailedPanel = null;
            }
            ValidationManager?.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
            base.DestroyInternal();
        }

        /// <summary>
        /// Saving is allowed only when the screen's own validation passes.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            return IsValid();
        }

        /// <summary>
        /// Save and QuickSave share SaveInternal, and QuickSave passes true as the second argument.
        /// </summary>
        protected override async Task<bool> Save(BaseChildControl window)
        {
            return await SaveInternal(window);
        }

        private async Task<bool> QuickSave(BaseChildControl window)
        {
            return await SaveInternal(window, true);
        }

        /// <summary>
        /// Loads the customer of Id, or a new customer's defaults when Id is null, then its names
        /// and addresses, then runs the shared loading step.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            if (Id.HasValue)
            {
                Model = await _customerService.GetCustomerFullInfo(Id.Value);
            }
            else
            {
                await InitNewCustomer(null);
            }

            // This sets the backing field directly, so the SelectedParentCustomer setter does not
            // run during a refresh.
            _selectedParentCustomer = Model.ParentCustomer;
            // Addresses are loaded before Init, which fills the rest of the screen from the same
            // Model.
            await LoadAddressDetails();
            await Init();
        }

        /// <summary>
        /// Reopens the screen on the saved customer. Storing the Id in ViewParams["Id"] makes a
        /// later InitializeInternal read this customer.
        /// </summary>
        private async Task ReloadAfterSave(long? savedCustomerId)
        {
            Id = savedCustomerId;
            ViewParams["Id"] = Id;
            // Clears the pending address and ACH removal lists before reloading, so the reloaded
            // screen starts with none pending.
            DeletedAddressIds?.Clear();
            _achAccountIdsToRemove?.Clear();
            await RefreshData(Id);
            AttachFilesList.SourceId = Id;
            AttachFilesList.Initialize().Forget();
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Starts from Model.ToEditModel and overwrites it with the current screen values. Each
        /// selection is saved only as its Id, which is null when nothing is selected.
        /// </summary>
        private CustomerEditModel GetBaseInfo()
        {
            var model = Model.ToEditModel();
            model.CustomerName = CustomerName;
            model.FirstName = FirstName;
            model.MiddleName = MiddleName;
            model.LastName = LastName;
            model.JobTitle = JobTitle;
            model.OpeningBalance = OpeningBalance;
            model.CompanyName = CompanyName;
            model.IsInactive = IsInactive;
            model.ParentCustomerId = SelectedParentCustomer?.Id;
            model.CustomerTypeId = SelectedCustomerType?.Id;
            model.CustomerGroupId = SelectedCustomerGroup?.Id;
            model.SalesRepresentativeId = SelectedSalesRepresentative?.Id;
            model.AltSalesReps = SelectedAltSalesReps?.ToList();
            model.InfoList = CustomerInfoList.Select(x => x.Model).ToList();
            model.BillingAddress = BillingAddress.Model;
            model.ThirdPartyShippingAddress = ThirdPartyShippingAddress.Model;
            // Rows with an empty Name are dropped. For example, three shipping rows with one blank
            // name save two addresses.
            model.ShippingAddresses = ShippingAddresses
                .Where(x => !string.IsNullOrEmpty(x.Name))
                .Select(x => x.Model)
                .ToList();
            model.UseLabelPrintSettings = UseLabelPrintSettings;
            model.PrintFromOnLabel = PrintFromOnLabel;
            model.PrintToOnLabel = PrintToOnLabel;
            model.DoNotPrintExternalPackingSlip = DoNotPrintExternalPackingSlip;
            model.CompanySize = CompanySize;
            model.UseCustomerMainSettingsInPdf = UseCustomerMainSettingsInPdf;
            model.IsAnonymous = IsAnonymous;
            model.CompanyInfoSettingId = SelectedMainSetting?.Id;
            model.DoNotDisplayOnShippingSchedule = DoNotDisplayOnShippingSchedule;
            model.EnableCarrierOverride = EnableCarrierOverride;
            model.CarrierOverrideMode = CarrierOverrideMode;
            model.DoNotDisplayOnEcommerceShippingSchedule = DoNotDisplayOnEcommerceShippingSchedule;
            model.DoNotDisplayInReviewInvoices = DoNotDisplayInReviewInvoices;
            model.SsccSetting = SsccSetting.Model;
            model.AutoApproveInvoiceAfterShip = AutoApproveInvoiceAfterShip;
            model.AlwaysTreatedAsChannelOrder = AlwaysTreatedAsChannelOrder;
            model.ExcludeFromCostHistory = ExcludeFromCostHistory;
            model.ExcludeFromARAging = ExcludeFromARAging;
            model.RequireCustomerPo = RequireCustomerPo;
            model.RequireCustomerPoForOpenOrders = RequireCustomerPoForOpenOrders;
            model.DisplayListingDescriptionOnBol = DisplayListingDescriptionOnBol;
            model.DoNotSyncInvoicesToQb = DoNotSyncInvoicesToQb;
            model.MarkupPercent = MarkupPercent;
            model.CustomerNotes = Notes;
            model.CompanyType = CompanyType;
            model.ExcludeFromReportsAndDashboard = ExcludeFromReportsAndDashboard;

            return model;
        }

        /// <summary>
        /// For an unsaved customer with either parent/child association setting on, the defaults
        /// are rebuilt from the parent and Init runs again. Saved customers keep their data. Phone
        /// validation and available credit are rechecked in every case.
        /// </summary>
        private async Task LoadParentCustomerInfo(long? parentId)
        {
            if (Model != null)
            {
                if (!Model.Id.HasValue)
                {
                    if ((AssociateParentCustomerWithChildInformation
                         || AssociateChildCustomerWithParentInformation))
                    {
                        await InitNewCustomer(parentId);
                        await Init();
                    }
                }
            }

            CheckPhoneNumberValidation();
            CalculateAvailableCredit(IsShortEdit);

            // When tax sharing is on, SetParentCustomerTaxInfo copies from SelectedParentCustomer,
            // so a parent must be selected at that point.
            if (_settings.ShareTaxBetweenParentAndChildCustomer)
            {
                SetParentCustomerTaxInfo();
            }
        }

        private void SetParentCustomerTaxInfo()
        {
            SelectedTaxCode = SelectedParentCustomer.TaxCode;
            SelectedTaxItem = SelectedParentCustomer.TaxItem;
            TaxId = SelectedParentCustomer.TaxId;
        }

        /// <summary>
        /// Fills the state derived from Model: balances, payments, additional info, channels,
        /// contacts, groups, term rules, email templates and sales tax, in that order.
        /// </summary>
        private async Task Init()
        {
            OpeningBalance = Model.OpeningBalance;
            CalculateAvailableCredit(IsShortEdit);
            IsInactive = Model.IsInactive;

            await LoadPayments();
            LoadAddtionalInfo();
            await LoadEcommerceChannels();

            LoadContactCards();

            InitContactGroups();
            InitPaymentTermRules();
            LoadEmailTemplateSettings();

            await LoadSalesTaxSettings();

            // For a new customer this stores null under "InputParameter".
            ViewParams["InputParameter"] = Model.Id;
            LinkedItems = DependencyLocator.LinkedCustomerItems;
            LinkedItems.ParentViewModel = this;
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Pages parent-customer results: Skip 0 replaces the list, and any later page is appended.
        /// Returns false when a page comes back empty.
        /// </summary>
        private async Task<bool> SearchParentCustomersByName(SearchFilterModel filter)
        {
            var returnData = await _customerService.SearchParentCustomersByName(filter, Model?.Id, true);
            if (filter.Skip == 0)
            {
                ParentCustomers = new ObservableRangeCollection<ParentCustomerModel>(returnData);
            }
            else
            {
                ParentCustomers.AddRange(returnData);
            }

            return returnData.Any();
        }

        /// <summary>
        /// Reuses the entry that already has this type. Otherwise it takes the first blank entry
        /// and retypes it, and First throws if no blank entry is left.
        /// </summary>
        private void SetValueFromStep(CustomerInfoType type, string value)
        {
            var tel = CustomerInfoList.FirstOrDefault(x => x.Type == type);
            if (tel == null)
            {
                tel = CustomerInfoList.First(x => string.IsNullOrEmpty(x.Value));
                tel.Type = type;
            }

            tel.Value = value;
        }
        #endregion
    }
}
