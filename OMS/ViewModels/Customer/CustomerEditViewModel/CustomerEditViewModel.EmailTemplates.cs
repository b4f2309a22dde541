/*
 * Backs the email template and contact-card email settings of the customer edit screen, and adds
 * private helpers for quick-add initialization, the on-hold toggle, parent customer checks,
 * available credit, warehouse lookup and deletion. The template lookups and the warehouse lookup
 * page the same way: a filter with Skip 0 replaces the bound collection, a later page is appended
 * to it, and the method returns whether that page held any rows. LoadEmailTemplateSettings creates
 * the estimate, sale order, ship order and invoice collections and fills the contact-card
 * settings, so it has to run before any of those lookups appends a later page. SetParentCustomer,
 * ValidateMaxLevel, ValidateCircleDependencies and CalculateAvailableCredit all read the selected
 * parent customer.
 */
using DevExpress.Xpf.Core.Native;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using Newtonsoft.Json;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Customer.QuickSave;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports;
using OMS.Resources;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Utils;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Address;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Customer.HoldDetailPanel;
using OMS.ViewModels.Customer.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Net.WebSockets;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization.Formatters;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Control = System.Windows.Controls.Control;
using Microsoft.VisualBasic;
using OMS.CashRegister.Services;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using OMS.Models.Shared.Payment;

namespace OMS.ViewModels.Customer.CustomerEditViewModel;

public partial class CustomerEditViewModel : EditViewModel<CustomerFullInfo>, IContainsAddressesViewModel, Contacts.IContactCardEditViewModel, ICustomerPhoneNumberValidationViewModel
{
    #region Properties

    /// <summary>
    /// Gets the estimate email template.
    /// </summary>
    /// <value>The estimate email template.</value>
    public EmailTemplateDto EstimateEmailTemplate => Model.EstimateEmailTemplate;
    /// <summary>
    /// Gets the sale order email template.
    /// </summary>
    /// <value>The sale order email template.</value>
    public EmailTemplateDto SaleOrderEmailTemplate => Model.SaleOrderEmailTemplate;
    /// <summary>
    /// Gets the invoice email template.
    /// </summary>
    /// <value>The invoice email template.</value>
    public EmailTemplateDto InvoiceEmailTemplate => Model.InvoiceEmailTemplate;
    /// <summary>
    /// Gets the ship order email template.
    /// </summary>
    /// <value>The ship order email template.</value>
    public EmailTemplateDto ShipOrderEmailTemplate => Model.ShipOrderEmailTemplate;
    /// <summary>
    /// Gets the customer credit email template.
    /// </summary>
    /// <value>The customer credit email template.</value>
    public EmailTemplateDto CustomerCreditEmailTemplate => Model.CustomerCreditEmailTemplate;
    /// <summary>
    /// Gets the estimate email templates.
    /// </summary>
    /// <value>The estimate email templates.</value>
    public ObservableRangeCollection<EmailTemplateDto> EstimateEmailTemplates
    {
        get => _estimateEmailTemplates;
        // Only this class swaps the collection. A new instance raises the change so bound lookups
        // rebind, and later pages are added to the same instance with AddRange.
        private set
        {
            _estimateEmailTemplates = value;
            this.RaisePropertyChanged(() => EstimateEmailTemplates);
        }
    }
    /// <summary>
    /// Gets the sale order email templates.
    /// </summary>
    /// <value>The sale order email templates.</value>
    public ObservableRangeCollection<EmailTemplateDto> SaleOrderEmailTemplates
    {
        get => _saleOrderEmailTemplates;
        private set
        {
            _saleOrderEmailTemplates = value;
            this.RaisePropertyChanged(() => SaleOrderEmailTemplates);
        }
    }
    /// <summary>
    ///  Gets the ship order email templates.
    /// </summary>
    /// <value>The ship order email templates.</value>
    public ObservableRangeCollection<EmailTemplateDto> ShipOrderEmailTemplates
    {
        get => _shipOrderEmailTemplates;
        private set
        {
            _shipOrderEmailTemplates = value;
            this.RaisePropertyChanged(() => ShipOrderEmailTemplates);
        }
    }
    /// <summary>
    /// Gets the invoice email templates.
    /// </summary>
    /// <value>The invoice email templates.</value>
    public ObservableRangeCollection<EmailTemplateDto> InvoiceEmailTemplates
    {
        get => _invoiceEmailTemplates;
        private set
        {
            _invoiceEmailTemplates = value;
            this.RaisePropertyChanged(() => InvoiceEmailTemplates);
        }
    }
    /// <summary>
    /// Gets the customer credit email templates.
    /// </summary>
    /// <value>The customer credit email templates.</value>
    public ObservableRangeCollection<EmailTemplateDto> CustomerCreditEmailTemplates
    {
        get => _customerCreditEmailTemplates;
        private set
        {
            _customerCreditEmailTemplates = value;
            this.RaisePropertyChanged(() => CustomerCreditEmailTemplates);
        }
    }
    /// <summary>
    /// Gets the contact card email settings.
    /// </summary>
    /// <value>The contact card email settings.</value>
    public ObservableRangeCollection<CustomerContactCardEmailSettingViewModel> ContactCardEmailSettings
    {
        get => _contactCardEmailSettings;
        private set
        {
            _contactCardEmailSettings = value;
            this.RaisePropertyChanged(() => ContactCardEmailSettings);
        }
    }

    /// <summary>
    /// Each search command wraps the matching paging method, whose filter carries the typed name
    /// and the Skip offset of the page asked for.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchEstimateTemplatesByNameCommand =>
        GetAsyncCommand(() => SearchEstimateTemplatesByNameCommand,   SearchEstimateTemplatesByNameAsync);
    public DelegateCommand AddContactEmailSettingCommand => GetCommand(() => AddContactEmailSettingCommand, AddContactEmailSetting);
    public AsyncDelegateCommand<SearchFilterModel> SearchSaleOrderTemplatesByNameCommand =>
        GetAsyncCommand(() => SearchSaleOrderTemplatesByNameCommand,  SearchSaleOrderTemplatesByNameAsync);
    public AsyncDelegateCommand<SearchFilterModel> SearchShipOrderTemplatesByNameCommand =>
        GetAsyncCommand(() => SearchShipOrderTemplatesByNameCommand,  SearchShipOrderTemplatesByNameAsync);
    public AsyncDelegateCommand<SearchFilterModel> SearchInvoiceTemplatesByNameCommand =>
        GetAsyncCommand(() => SearchInvoiceTemplatesByNameCommand,    SearchInvoiceTemplatesByNameAsync);
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomerCreditTemplatesByNameCommand =>
        GetAsyncCommand(() => SearchCustomerCreditTemplatesByNameCommand,    SearchCustomerCreditTemplatesByNameAsync);



    #endregion

    #region Public methods

    /// <summary>
    /// Removing an item from the collection also reaches
    /// OnContactCardEmailSettingsCollectionChanged, which LoadEmailTemplateSettings attaches to
    /// this collection.
    /// </summary>
    public void DeleteContactEmailSetting(CustomerContactCardEmailSettingViewModel vm)
    {
        ContactCardEmailSettings.Remove(vm);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// A CustomerName step must be present, because First throws without one. Its DisplayName
    /// becomes CustomerName, and its Value, cast to string, becomes CompanyName.
    /// </summary>
    private void InitFromQuickSteps(IReadOnlyCollection<QuickAddCustomerStepModel> quickSteps)
    {
        var customerNameStep = quickSteps.First(x => x.Type == AddCustomerFieldType.CustomerName);

        CustomerName = customerNameStep.DisplayName;

        CompanyName = (string) customerNameStep.Value;

        // The name step's phones and email only fill customer info entries that already exist.
        // When CustomerInfoList is null or lacks that type, the value is dropped.
        var customerMainPhone = CustomerInfoList?.FirstOrDefault(x => x.Type == CustomerInfoType.MainPhone);

        if (customerMainPhone != null)
        {
            customerMainPhone.Value = customerNameStep.MainPhone;
        }

        var customerMobilePhone = CustomerInfoList?.FirstOrDefault(x => x.Type == CustomerInfoType.Mobile);

        if (customerMobilePhone != null)
        {
            customerMobilePhone.Value = customerNameStep.MobilePhone;
        }

        var customerEmail = CustomerInfoList?.FirstOrDefault(x => x.Type == CustomerInfoType.Email);

        if (customerEmail != null)
        {
            customerEmail.Value = customerNameStep.MainEmail;
        }

        // A missing DiscountPrice step leaves the price null, and a missing DiscountPriceType step
        // falls back to Percentage.
        DiscountPrice = quickSteps.FirstOrDefault(x => x.Type == AddCustomerFieldType.DiscountPrice)?.DiscountPrice;
        DiscountPriceType = quickSteps.FirstOrDefault(x => x.Type == AddCustomerFieldType.DiscountPriceType)?.DiscountPriceType ?? DiscountType.Percentage;

        SelectedSalesRepresentative = quickSteps.FirstOrDefault(x => x.Type == AddCustomerFieldType.SalesRep)?.SalesRepresentative;

        SelectedCustomerType = quickSteps.FirstOrDefault(x => x.Type == AddCustomerFieldType.CustomerType)?.CustomerType;

        var initialBilling = quickSteps.FirstOrDefault(x => x.Type == AddCustomerFieldType.BillingAddress);

        if (initialBilling != null)
        {
            // The step Value is expected to be a CustomerAddressDto, so the cast throws for any
            // other type. Fields are copied one by one into the existing BillingAddress rather
            // than replacing it.
            var address = (CustomerAddressDto) initialBilling.Value;

            BillingAddress.Zip = address.Zip;
            BillingAddress.Address = address.Address;
            BillingAddress.Address2 = address.Address2;
            BillingAddress.City = address.City;
            BillingAddress.Country = address.Country;
            BillingAddress.State = address.State;
            BillingAddress.Phone = address.Phone;
        }

        var initialShipping = quickSteps.FirstOrDefault(x => x.Type == AddCustomerFieldType.ShippingAddress);

        if (initialShipping != null)
        {
            var address = (CustomerAddressDto) initialShipping.Value;

            // The shipping copy goes into SelectedAddress, which must be non-null here, and it
            // also carries Phone2.
            SelectedAddress.Zip = address.Zip;
            SelectedAddress.Address = address.Address;
            SelectedAddress.Address2 = address.Address2;
            SelectedAddress.City = address.City;
            SelectedAddress.Country = address.Country;
            SelectedAddress.State = address.State;
            SelectedAddress.Phone = address.Phone;
            SelectedAddress.Phone2 = address.Phone2;
        }

        // The name step was handled above. The loop runs afterwards, so a separate MainPhone,
        // Mobile or MainEmail step is applied after the value taken from the name step.
        var stepsCollection = quickSteps.Where(x => x != customerNameStep).ToList();

        foreach (var quickSaveFieldModel in stepsCollection)
        {
            // Step types without a case here, such as discount, sales rep, customer type and
            // addresses, were already read above and are skipped.
            switch (quickSaveFieldModel.Type)
            {
                case AddCustomerFieldType.JobTitle:
                {
                    JobTitle = (string) quickSaveFieldModel.Value;
                    break;
                }
                case AddCustomerFieldType.MainPhone:
                {
                    SetValueFromStep(CustomerInfoType.MainPhone, (string) quickSaveFieldModel.Value);
                    break;
                }
                case AddCustomerFieldType.WorkPhone:
                {
                    SetValueFromStep(CustomerInfoType.WorkPhone, (string) quickSaveFieldModel.Value);
                    break;
                }
                case AddCustomerFieldType.HomePhone:
                {
                    SetValueFromStep(CustomerInfoType.HomePhone, (string) quickSaveFieldModel.Value);
                    break;
                }
                case AddCustomerFieldType.Mobile:
                {
                    SetValueFromStep(CustomerInfoType.Mobile, (string) quickSaveFieldModel.Value);
                    break;
                }
                case AddCustomerFieldType.MainEmail:
                {
                    SetValueFromStep(CustomerInfoType.Email, (string) quickSaveFieldModel.Value);
                    break;
                }
                case AddCustomerFieldType.WorkEmail:
                {
                    SetValueFromStep(CustomerInfoType.WorkEmail, (string) quickSaveFieldModel.Value);
                    break;
                }
                case AddCustomerFieldType.CreditLimit:
                {
                    SetValueFromStep(CustomerInfoType.CreditLimit, (string) quickSaveFieldModel.Value);
                    break;
                }
                case AddCustomerFieldType.Modem:
                {
                    SetValueFromStep(CustomerInfoType.Modem, (string) quickSaveFieldModel.Value);
                    break;
                }
                case AddCustomerFieldType.CompanyPhone:
                {
                    SetValueFromStep(CustomerInfoType.CompanyPhone, (string) quickSaveFieldModel.Value);
                    break;
                }
                case AddCustomerFieldType.CompanyFax:
                {
                    SetValueFromStep(CustomerInfoType.CompanyFax, (string) quickSaveFieldModel.Value);
                    break;
                }
                case AddCustomerFieldType.Tags:
                {
                    SetValueFromStep(CustomerInfoType.Tags, (string) quickSaveFieldModel.Value);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// OnHold is announced first so the toggle re-reads the model value. An unsaved customer (no
    /// Id) stops there. A saved one either has its lock removed in the background or gets the panel
    /// to apply a lock.
    /// </summary>
    private void SetOnHold(bool onHold)
    {
        this.RaisePropertyChanged(() => OnHold);

        if (!Model.Id.HasValue)
        {
            return;
        }

        if (IsAccountLocked)
        {
            RemoveAccountLockAsync().Forget();
        }
        else
        {
            OpenApplyAccountLockPanel();
        }
    }

    /// <summary>
    /// The hold panel reports through the "HoldParameter" view parameter. Only NeedChangeValue ==
    /// true flips Model.OnHold, and null or false leave it as it is. The change is raised in every
    /// case so the toggle matches the model again.
    /// </summary>
    private void OnClosePopup(object sender, EventArgs e)
    {
        var parametr = ViewParams.Get<HoldPanelParameter>("HoldParameter");

        if (parametr.NeedChangeValue != null)
        {
            if ((bool) parametr.NeedChangeValue)
            {
                Model.OnHold = !Model.OnHold;
            }
        }

        this.RaisePropertyChanged(() => OnHold);
    }

    /// <summary>
    /// The parent has no null check here. Example: parent Level 2 with MaxChildLevel 1 gives 2 + 1
    /// + 1 = 4, which is allowed; parent Level 3 with the same child depth gives 5 and fails.
    /// </summary>
    private bool ValidateMaxLevel()
    {
        return SelectedParentCustomer.Level + Model.MaxChildLevel + 1 <= 4;
    }

    /// <summary>
    /// No parent, or a parent without an Ids list, passes. Otherwise the customer's own Id must not
    /// appear in the parent's Ids, so a customer can't be placed under itself or its own chain.
    /// </summary>
    private bool ValidateCircleDependencies()
    {
        if (SelectedParentCustomer?.Ids == null)
        {
            return true;
        }

        return SelectedParentCustomer.Ids.All(x => x != Model.Id);
    }

    /// <summary>
    /// The customer's own CreditLimit wins. When settings are shared with children, the parent's
    /// limit comes next, and the company limit is the last fallback.
    /// </summary>
    private void CalculateAvailableCredit(bool isEditMode = false)
    {
        decimal companyCreditLimit;

        if (ShareParentCustomerPaymentSettingsToChild)
        {
            companyCreditLimit = CreditLimit 
                ?? SelectedParentCustomer?.CreditLimit 
                ??  _companyCreditLimit;
        }
        else
        {
            companyCreditLimit = CreditLimit ?? _companyCreditLimit;
        }

        // Edit mode subtracts CurrentBalance, and a new customer subtracts OpeningBalance.
        // Example: sharing on, CreditLimit null, parent limit 500, CurrentBalance 120 gives
        // AvailableCredit 380.
        if (isEditMode)
        {
            AvailableCredit = companyCreditLimit - CurrentBalance;
        }
        else
        {
            AvailableCredit = companyCreditLimit - OpeningBalance;
        }
    }

    private void AttachFiles()
    {
            AttachFilesList.Show();
    }

    /// <summary>
    /// Store-type warehouses are excluded when ExcludeWarehouseTypeStores is set. Skip 0 starts a
    /// new list, and each later page is appended.
    /// </summary>
    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var res = await _warehouseService.Search(filter.GetNameFilter(), ExcludeWarehouseTypeStores);

        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>(res);
        }
        else
        {
            Warehouses.AddRange(res);
        }

        return res.Any();
    }

    /// <summary>
    /// Id is cleared and the typed name is passed as "AddNewSearch" before the warehouse editor
    /// opens. SelectedWarehouse changes only when the dialog returns true and carries a
    /// WarehouseDto.
    /// </summary>
    private void AddNewWarehouse(string name)
    {
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;

        var dialogResult = _navigationExplorer.ShowWarehouseEdit();

        if (dialogResult.Result == true && dialogResult.HasOutputResult<WarehouseDto>())
        {
            SelectedWarehouse = dialogResult.GetOutputResult<WarehouseDto>();
        }
    }

    /// <summary>
    /// The parent's info is loaded and then fetched again through GetParentCustomerInfoAsync, in
    /// that order. Its available discounts replace the current ones, and clearing the parent clears
    /// both.
    /// </summary>
    private async Task SetParentCustomer(ParentCustomerModel value)
    {
        // The field is set first: the rules, the credit figure and the tax sharing read it.
        SetProperty(() => SelectedParentCustomer, ref _selectedParentCustomer, value);

        if (value != null)
        {
            await LoadParentCustomerInfo(value.Id);

            ParentCustomerInfo = await GetParentCustomerInfoAsync(value.Id);

            AvailableParentDiscounts = ParentCustomerInfo.AvailableDiscounts;

            // Parent custom property values are copied only when the parent uses them and holds at
            // least one value.
            if (ParentCustomerInfo.UseEcommerceCustomPropertyValues && ParentCustomerInfo.EcommerceCustomPropertyValues?.Any() == true)
            {
                SetParentCustomerCustomPropertyValues(ParentCustomerInfo.EcommerceCustomPropertyValues);
            }
        }
        else
        {
            AvailableParentDiscounts = null;
            ParentCustomerInfo = null;
        }
    }

    /// <summary>
    /// Always reports true. The new card is attached to the selected address only when
    /// TryAddNewContactCard succeeds and an address is selected.
    /// </summary>
    public Task<bool> AddNewContactCard(string name)
    {
        if (TryAddNewContactCard() && SelectedAddress != null)
        {
            SelectedAddress.SelectedContactCard = SelectedModel;
        }

        return Task.FromResult(true);
    }

    /// <summary>
    /// Returns true only when the delete went ahead, and only then is the window closed with a true
    /// result.
    /// </summary>
    private async Task<bool> Delete(BaseChildControl window)
    {
        var result = false;

        // A customer that was never saved needs no server delete. If a document is attached, to
        // the customer first or else to its orders, the user confirms through the document
        // message; with none, the delete proceeds directly.
        if (IsExistNew)
        {
            //Customer was not saved but has file
            var documentAttachedToCustomer = CustomerAttachedDocuments?.FirstOrDefault();
            var documentAttachedToCustomerOrders = ExistingCustomerOrderDocuments?.FirstOrDefault();

            var documentAttached = documentAttachedToCustomer ?? documentAttachedToCustomerOrders;

            if (documentAttached != null)
            {
                result = await ShowDeleteDocumentMessage(documentAttached.FileName, false);
            }
            else
            {
                result = true;
            }
        }
        else
        {
            // A saved customer must pass IsValid, and the delete question must return an answer.
            // Null means the user cancelled, and the result stays false.
            if (Model.Id.HasValue)
            {
                var isValid = IsValid();

                if (isValid)
                {
                    var customerDeleteResult = await ShowDeleteQuestion();
                    
                    if (customerDeleteResult != null)
                    {
                        // The delete request carries the customer Id plus the user's choices to
                        // delete the customer's orders and contacts.
                        var info = new ModelDeleteInfo<long>
                        (
                            ((IdModel) Model).Id.Value,
                            customerDeleteResult.DeleteOrders,
                            customerDeleteResult.DeleteContacts
                        );

                        result = await DeleteModelCommand.ExecuteAsync(info);
                    }
                }
            }
        }

        if (result)
        {
            NavigationManager.CloseWindow(window, new CloseParameter { Result = true });
        }

        return result;
    }

    /// <summary>
    /// Creates fresh estimate, sale order, ship order and invoice collections and fills the
    /// contact-card settings, so it must run before any template search appends a later page.
    /// </summary>
    private void LoadEmailTemplateSettings()
    {
        EstimateEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>();
        SaleOrderEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>();
        ShipOrderEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>();
        InvoiceEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>();
        ContactCardEmailSettings = new ObservableRangeCollection<CustomerContactCardEmailSettingViewModel>();

        if (Model.ContactCardEmailSettings?.Count > 0)
        {
            foreach (var emailSetting in Model.ContactCardEmailSettings)
            {
                // Each stored setting gets its own view model from the container. Model and
                // ParentViewModel are set before Initialize, and then the view model is added to
                // the list.
                var settingViewModel = DependencyLocatorBase.DependencyContainer.Resolve<CustomerContactCardEmailSettingViewModel>();

                settingViewModel.Model = emailSetting;
                settingViewModel.ParentViewModel = this;
                settingViewModel.Initialize();

                ContactCardEmailSettings.Add(settingViewModel);
            }
        }
        else
        {
            // A customer with no stored settings starts with one setting from
            // AddContactEmailSetting, so the list never opens empty.
            AddContactEmailSetting();
        }

        // The handler is attached after the initial fill, so filling the list raises no handler
        // calls. CollectionChangedEventManager holds it as a weak WPF event subscription.
        CollectionChangedEventManager.AddHandler(ContactCardEmailSettings, OnContactCardEmailSettingsCollectionChanged);
    }

    /// <summary>
    /// Same paging rule as the warehouse search. Only e-mail estimate templates are offered.
    /// </summary>
    private async Task<bool> SearchEstimateTemplatesByNameAsync(SearchFilterModel filter)
    {
        // Searches estimate templates of the Email type only. Example: Skip 0 replaces the list
        // with the first page, Skip 20 appends the next page, and an empty page returns false.
        var templates = await _emailTemplateService.Search(filter, BusinessObjectType.Estimate, null, EmailTemplateType.Email);

        if (filter.Skip == 0)
        {
            EstimateEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(templates);
        }
        else
        {
            EstimateEmailTemplates.AddRange(templates);
        }

        return templates.Any();
    }

    /// <summary>
    /// Same paging as the estimate search, limited to sale order templates of the Email type.
    /// </summary>
    private async Task<bool> SearchSaleOrderTemplatesByNameAsync(SearchFilterModel filter)
    {
        var templates = await _emailTemplateService.Search(filter, BusinessObjectType.SaleOrder, null, EmailTemplateType.Email);

        if (filter.Skip == 0)
        {
            SaleOrderEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(templates);
        }
        else
        {
            SaleOrderEmailTemplates.AddRange(templates);
        }

        return templates.Any();
    }

    #endregion
}
