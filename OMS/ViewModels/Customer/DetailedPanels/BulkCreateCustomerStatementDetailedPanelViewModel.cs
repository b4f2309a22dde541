/*
 * Runs a panel that builds customer statements for several customers at once and either saves them
 * as PDF or emails them. InitData fills the filters and the owner-contact rows; each action then
 * takes the selected rows that have an owner, or every row with an owner when none is selected,
 * and turns them and the filters into a CreateCustomerStatementModel. BulkSavePdf and
 * SendToOutlook get statement rows from the report service, load logo streams, and save the report
 * through the print manager; SendToOutlook also sends one email per customer with its PDF.
 * SendPaymentLinkToOutlook instead has the customer service create payment links and emails each
 * one. Each action shows the wait indicator and closes the panel in a finally block, even when a
 * step throws.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Net.Mime;
using System.Threading.Tasks;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.CustomerStatement;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Extensions;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Models.Shared.BrandOpportunity;
using OMS.Reports.Client.Services;
using OMS.Reports.DataSources;
using OMS.View.Email.ViewModels;
using OMS.View.Email.Models;
using OMS.Managers.Email;
using OMS.Managers.Email.Models;
using OMS.Models.Shared.User;
using OMS.Remote.Services.User;
using OMS.ViewModels.Customer.CustomerTransaction;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Core.Providers;
using OMS.Managers.Reports;
using OMS.Shared.Common.Helpers;
using System.Linq.Expressions;
using OMS.ViewModels.Managers.Print;
using OMS.Models.Schedule;
using OMS.Core.Helpers;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Customer.DetailedPanels
{
    /// <summary>
    /// Takes the owner-contact rows, email defaults and scheduling from BulkSendEmailViewModel, and
    /// adds the statement filters and three commands.
    /// </summary>
    public class BulkCreateCustomerStatementDetailedPanelViewModel : BulkSendEmailViewModel

    {

        private readonly ReportDataSourceService _reportService;
        private readonly CustomerService _customerService;
        private readonly ReportStreamManager _reportStreamManager;
        private readonly EmailManager _sendEmailManager;
        private readonly WebPortalNavigationHelper _webPortalNavigationHelper;

        private readonly CustomerStatementsPrintManager _customerStatementsPrintManager;

        private DateTime? _statementDate;
        private DateTime? _statementPeriodFrom;
        private DateTime? _statementPeriodTo;
        private bool _showOnlyOpenTransactions;
        private bool _includeProformaInvoices;
        private bool _includeInReviewInvoices;

        #region Filters
        /// <summary>
        /// InitData sets this to the current time; if it is null when the model is built,
        /// GetCreateCustomerStatementModel uses today at midnight.
        /// </summary>
        [RequiredRule(Order = 0)]
        public DateTime? StatementDate { get => _statementDate; set => SetProperty(() => StatementDate, ref _statementDate, value); }
        /// <summary>
        /// With ValidateNullValue set, ValidateStatementPeriodFrom runs even on null, and it passes
        /// on null.
        /// </summary>
        [ActionRule(Order = 1, Action = nameof(ValidateStatementPeriodFrom), ErrorMessageProperty =nameof(StatementPeriodFromErrorMessage), ValidateNullValue = true)]
        public DateTime? StatementPeriodFrom { get => _statementPeriodFrom; set => SetProperty(() => StatementPeriodFrom, ref _statementPeriodFrom, value); }
        /// <summary>
        /// Passes unless both dates are set and To falls on an earlier calendar day than From.
        /// </summary>
        [ActionRule(Order = 1, Action = nameof(ValidateStatementPeriodTo), ErrorMessageProperty = nameof(StatementPeriodToErrorMessage), ValidateNullValue = true)]
        public DateTime? StatementPeriodTo { get => _statementPeriodTo; set => SetProperty(() => StatementPeriodTo, ref _statementPeriodTo, value); }

        /// <summary>
        /// The setter is private and raises no change notification; InitData sets it to true and
        /// ClearDataInternal writes the field back to false.
        /// </summary>
        public bool ShowOnlyOpenTransactions { get => _showOnlyOpenTransactions; private set => _showOnlyOpenTransactions = value; }

        /// <summary>
        /// Copied from BulkCreateStatementsInputModel in InitData; for any other input type, and in
        /// ClearDataInternal, both keep their earlier values.
        /// </summary>
        public bool IncludeProformaInvoices { get => _includeProformaInvoices; private set => _includeProformaInvoices = value; }
        public bool IncludeInReviewInvoices { get => _includeInReviewInvoices; private set => _includeInReviewInvoices = value; }

        #endregion

        #region ErrorMessages
        public string StatementPeriodToErrorMessage => "To date must be equal or greater than From date";
        public string StatementPeriodFromErrorMessage => "From date must be equal or less than today";
        public override string OwnerErrorMessage => "Such customer already added";
        #endregion

        #region Commands

        /// <summary>
        /// Has no can-execute predicate, unlike the two send commands, which are gated by
        /// CanSendEmail.
        /// </summary>
        public SimpleAsyncDelegateCommand BulkSavePdfCommand => GetAsyncCommand(() => BulkSavePdfCommand, BulkSavePdf);
        public SimpleAsyncDelegateCommand SendToOutlookCommand => GetAsyncCommand(() => SendToOutlookCommand, SendToOutlook, CanSendEmail);
        public SimpleAsyncDelegateCommand SendPaymentLinkToOutlookCommand => GetAsyncCommand(() => SendPaymentLinkToOutlookCommand, SendPaymentLinkToOutlook, CanSendEmail);
        #endregion


        /// <summary>
        /// Most services go on to the base class; the ones the statement actions use are also kept
        /// in fields.
        /// </summary>
        public BulkCreateCustomerStatementDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, EmailTemplateService emailTemplateService, CustomerService customerService, IEmailService emailService, VendorService vendorService, CustomerTypeService customerTypeService, ZoneService zoneService,
            ReportDataSourceService reportService, ReportStreamManager reportStreamManager, EmailManager sendEmailManager, WebPortalNavigationHelper webPortalNavigationHelper,
            MessageDialog messageDialog, CustomerStatementsPrintManager customerStatementsPrintManager, UserService userService, CompanySettingsProvider companySettingsProvider, IAppConfig appConfig) : base(validationManager, viewParams, navigationManager, messenger, emailTemplateService, customerService, emailService, vendorService, customerTypeService, zoneService, messageDialog, userService, companySettingsProvider, appConfig)
        {
            _customerService = customerService;
            _reportService = reportService;
            _reportStreamManager = reportStreamManager;
            _sendEmailManager = sendEmailManager;
            _webPortalNavigationHelper = webPortalNavigationHelper;
            _customerStatementsPrintManager = customerStatementsPrintManager;
            _customerStatementsPrintManager = customerStatementsPrintManager;


        }

        #region Methods

        /// <summary>
        /// An async void override, so callers do not await it and the wait indicator is the only
        /// sign it is still running. Owner rows are rebuilt from param.Orders, keeping only owner
        /// id and name. Validation runs only after InitOwnerContacts has loaded the contacts, so
        /// errors reflect the loaded rows.
        /// </summary>
        protected override async void InitData(BulkSendEmailModel param)
        {
            Wait(true);

            try
            {
                ObjectType = param.ObjectType;
                EmailTemplateActionType = Shared.Common.Enums.EmailTemplate.EmailTemplateActionType.EmailWithPrintView;
                CanEditOwners = true;

                // Includes the time of day, and GetCreateCustomerStatementModel passes it on
                // unchanged.
                StatementDate = DateTime.Now;
                ShowOnlyOpenTransactions = true;

                var transactions = param.Orders.Select(x => new BulkSendEmailOrderModel() { OwnerId = x.OwnerId, OwnerName = x.OwnerName }).ToList();

                if (param is BulkCreateStatementsInputModel model)
                {
                    IncludeProformaInvoices = model.IncludeProformaInvoices;
                    IncludeInReviewInvoices = model.IncludeInReviewInvoices;
                }
                await InitOwnerContacts(transactions, false);
                // Revalidates after StatementDate and the contacts have changed, then raises
                // ErrorsChanged so bound views show the current error state.
                Validate();
                RaiseErrorsChanged();


            }
            finally
            {
                Wait(false);
            }

        }
        /// <summary>
        /// Writes the filter fields directly, bypassing SetProperty, then notifies once for every
        /// property.
        /// </summary>
        protected override void ClearDataInternal()
        {
            base.ClearDataInternal();
            _statementDate = null;
            _statementPeriodFrom = null;
            _statementPeriodTo = null;
            _showOnlyOpenTransactions = false;
            RaisePropertiesChanged();
        }
        /// <summary>
        /// Uses the same row choice as the actions: selected rows with an owner, or all rows with
        /// an owner when none is selected. Returns true only when such a row exists, StatementDate
        /// is set, and no chosen row has a SelectedOwner error. Example: three rows, none selected,
        /// two with owners and no errors, date set, gives true; with the date null it gives false.
        /// </summary>
        protected override bool CanSave()
        {
            if (OwnerContacts == null)
            {
                return false;
            }
            var contacts = OwnerContacts.Where(x => x.Selected && x.SelectedOwner != null).ToList();
            if (contacts.Count == 0) contacts = OwnerContacts.Where(x => x.SelectedOwner != null).ToList();
            if (contacts.Count > 0)
            {
                if (StatementDate != null)
                {
                    return contacts.All(x => !x.GetErrors(nameof(BulkSendEmailOwnerContactsViewModel.SelectedOwner)).OfType<string>().Any());
                }
            }
            return false;
        }

        /// <summary>
        /// Passes the model to SaveStatementsReportAndOpenFolder. Unlike BulkSavePdf, it neither
        /// shows the wait indicator nor closes the panel.
        /// </summary>
        protected override async Task Save()
        {
            var contacts = OwnerContacts.Where(x => x.Selected && x.SelectedOwner != null).ToList();
            if (contacts.Count == 0) contacts = OwnerContacts.Where(x => x.SelectedOwner !=null).ToList();
            var model = GetCreateCustomerStatementModel(contacts);

            //Get Pdf Path and save it
            await _customerStatementsPrintManager.SaveStatementsReportAndOpenFolder(model);
        }
        /// <summary>
        /// Builds one EmailModel per chosen row whose SelectedOwner has an Id, taking every row
        /// when none is selected. ContactCardTo is split on semicolons and trimmed; the first entry
        /// becomes To and the rest become Copy, so 'first; second;' gives To 'first' and Copy
        /// 'second'. Any later entry equal to the first is also dropped from Copy.
        /// </summary>
        protected override async Task<IList<EmailModel>> ComposeEmails()
        {
            var result = new List<EmailModel>();

            var anySelected = OwnerContacts.Any(x => x.Selected && x.SelectedOwner != null);

            foreach (var ownerContact in OwnerContacts.ToList().Where(x => !anySelected || x.Selected))
            {
                if (ownerContact.SelectedOwner?.Id != null)
                {
                    var ccEmails = ownerContact.ContactCardTo.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries)
                                        .Select(x => x.Trim()).ToList();
                    var firstContact = ccEmails.First();

                    var emailModel = new EmailModel()
                    {
                        Subject = DefaultSubject,
                        Body = DefaultEmailBody,
                        BusinessObjectType = BusinessObjectType.CustomerStatement,
                        Copy = ccEmails.Where(x => x != firstContact),
                        To = firstContact,
                        ScheduleDate = ScheduleDate?.ToUniversalTime(),
                        NeedToParseEmailBody = true,
                        NeedToAttachPdf = true,
                        CustomerId = ownerContact.SelectedOwner.Id.Value,
                        IsSent = false
                    };

                    result.Add(emailModel);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an empty list, so this panel supplies no per-owner templates through this
        /// override.
        /// </summary>
        protected override Task<IList<OwnerTemplates>> ReturnEmailTemplate(IList<long> ownerIds, BusinessObjectType orderType)
        {
            IList<OwnerTemplates> emailTemplates = new List<OwnerTemplates>();

            return Task.FromResult(emailTemplates);
        }

        /// <summary>
        /// Requests statement rows for all chosen customers in one call, loads each row's logo
        /// through FillStream, and saves them as a single bulk report with open and bulk set. The
        /// panel closes in the finally block even if a step throws.
        /// </summary>
        private async Task BulkSavePdf()
        {
            Wait(true);
            try
            {
                var contacts = OwnerContacts.Where(x => x.Selected && x.SelectedOwner != null).ToList();
                if (contacts.Count == 0) contacts = OwnerContacts.Where(x => x.SelectedOwner != null).ToList();

                var model = GetCreateCustomerStatementModel(contacts);
                var dataSource = await _reportService.BuildCustomerStatementsDataSources(model);
                await _reportStreamManager.FillStream(dataSource.Select(x => (ICompanyLogo)x).ToList());

                var reportPath  = await _customerStatementsPrintManager.GetReportPathAfterSave(dataSource, open: true, bulk: true);
            }
            finally
            {

                Wait(false);
                ClosePanel();
            }

        }

        /// <summary>
        /// Needs no panel errors, a true CanSave, and every chosen row free of errors. Each chosen
        /// row's ContactCardTo must also give at least one entry after splitting on semicolons with
        /// empty entries removed. Example: ';;' gives none, so both send commands stay disabled.
        /// </summary>
        private bool CanSendEmail()
        {
            if (HasUnhandledErrors || OwnerContacts == null || HasErrors)
            {
                return false;
            }

            if (!CanSave())
            {
                return false;
            }

            var contacts = OwnerContacts.Where(x => x.Selected && x.SelectedOwner != null).ToList();
            if (contacts.Count == 0) contacts = OwnerContacts.Where(x => x.SelectedOwner != null).ToList();

            var isValid = contacts.All(x => !x.HasUnhandledErrors && !x.HasErrors);
            return contacts.All(x => x.ContactCardTo != null && x.ContactCardTo.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Any()) && isValid;
        }

        private bool CanSendOutlookEmail()
        {
            if (HasUnhandledErrors || OwnerContacts == null || HasErrors)
            {
                return false;
            }

            if (!CanSave())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends through the same path as the SendToOutlook command.
        /// </summary>
        protected async Task SendEmail()
        {
            

            await SendToOutlook();
          
        }

        /// <summary>
        /// Works in two passes. The first pass builds a To/CC entry for each chosen row without
        /// errors. The second pass, for each chosen row, requests that customer's statement alone,
        /// saves its PDF and sends one email with the file attached. Customer records are loaded
        /// once by id and give the template its name, billing address and company name.
        /// </summary>
        private async Task SendToOutlook()
        {
            await this.TryFlushAsync();


            Wait(true);
            try
            {
                var ownerContacts = OwnerContacts.Where(x => x.Selected && x.SelectedOwner != null).ToList();
                if (ownerContacts.Count == 0) ownerContacts = OwnerContacts.Where(x => x.SelectedOwner != null).ToList();
                var customers = new List<SendEmailCustomerModel>();

                foreach (var ownerContact in ownerContacts)
                {
                    var customer = new SendEmailCustomerModel()
                    {
                        CustomerId = ownerContact.OwnerId.Value
                    };

                    // A null ContactCardTo gives no addresses.
                    var contacts = (ownerContact.ContactCardTo ?? string.Empty).Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Select(x=> x.Trim()).ToList();
                    // Rows with errors get no entry, so customerData below is null for them and
                    // their email model gets null To and CC.
                    if (!ownerContact.HasErrors && !ownerContact.HasUnhandledErrors)
                    {
                        var firstContact = contacts.FirstOrDefault();
                        customer.MainEmail = firstContact;
                        customer.CCEmails = contacts.Where(x => x != firstContact).ToList();

                        customers.Add(customer);
                    }


                }
                var customerIds = ownerContacts.Where(x => x.OwnerId != null).Select(x => x.OwnerId.Value).ToArray();

                var customerDtos = await _customerService.LoadByIds(customerIds, false);

                foreach (var ownerContact in ownerContacts)
                {

                    // Passing a one-row list gives one statement for this customer; First takes
                    // it, and its TotalAmountDue is formatted below with $#,##0.00.
                    var dataSources = await _reportService.BuildCustomerStatementsDataSources(GetCreateCustomerStatementModel(new[] { ownerContact }));
                    var dataSource = dataSources.First();
                    var currentCustomer = customerDtos.FirstOrDefault(x => x.Id == ownerContact.OwnerId);
                    await _reportStreamManager.FillStream(dataSources.Select(x => (ICompanyLogo)x).ToList());
                    var reportPath = await _customerStatementsPrintManager.GetReportPathAfterSave(dataSources, true);
                    //send email
                    var customerData = customers.FirstOrDefault(x => x.CustomerId == ownerContact.OwnerId);
                    // Built from all chosen rows, but only its dates are read here, so every email
                    // gets the same period text.
                    var model = GetCreateCustomerStatementModel(ownerContacts);
                    var statementPeriod = string.Empty;

                    // Both dates give 'From - To' as short dates, one date gives that date alone,
                    // and no dates leave the period empty. StatementPeriodTo has been through
                    // GetEndOfDay, but ToShortDateString drops the time.
                    if (model.StatementPeriodFrom != null && model.StatementPeriodTo != null)
                    {
                        statementPeriod = model.StatementPeriodFrom.Value.ToShortDateString() + " - " + model.StatementPeriodTo.Value.ToShortDateString();
                    }
                    else if (model.StatementPeriodFrom != null || model.StatementPeriodTo != null)
                    {
                        statementPeriod = model.StatementPeriodFrom == null ? model.StatementPeriodTo.Value.ToShortDateString() : model.StatementPeriodFrom.Value.ToShortDateString();
                    }

                    //if date is null we need to have current date
                    var templateOrder = new CustomerStatementModel()
                    {
                        StatementDate = model.StatementDate ?? DateTime.Now,
                        CustomerName = currentCustomer?.DisplayName,
                        CustomerBillingAddress = currentCustomer?.BillingAddress,
                        StatementPeriod = statementPeriod,
                        AmountDue = dataSource.TotalAmountDue.ToString("$#,##0.00"),
                        CompanyName = currentCustomer?.CompanyName,
                    };

                    // CC addresses are joined with '; ', the separator the contact text was split
                    // on.
                    var emailModel = new EmailManagerModel
                    {
                        OrderId = currentCustomer?.Id,
                        BusinessObjectType = BusinessObjectType.CustomerStatement,
                        ContactCardCC = customerData != null ? string.Join("; ", customerData!.CCEmails)! : null,
                        ContactCardTo = customerData?.MainEmail,
                        EmailText = DefaultEmailBody,
                        FilePath = new[] { reportPath },
                        Subject = "Customer Statements",
                        TemplateOrder = templateOrder,
                        ScheduleDate = ScheduleDate,
                        EmailTemplateId = DefaultEmailTemplate?.Id,

                    };
                    // Awaited inside the loop, so emails go out one after another, and an
                    // exception stops the remaining customers before the finally block closes the
                    // panel.
                    await _sendEmailManager.Send(emailModel, true, true, true);
                  
                }



            }

            finally
            {
                Wait(false);
                ClosePanel();
            }
        }

        /// <summary>
        /// Every row passed must have OwnerId set, because .Value is read. StatementPeriodTo passes
        /// through GetEndOfDay while From is passed as picked, and a null StatementDate becomes
        /// today at midnight.
        /// </summary>
        private CreateCustomerStatementModel GetCreateCustomerStatementModel(IList<BulkSendEmailOwnerContactsViewModel> ownerContacts)
        {
            var model = new CreateCustomerStatementModel
            {
                CustomerIds = ownerContacts.Select(x => x.OwnerId.Value).ToList(),
                OnlyOpen = ShowOnlyOpenTransactions,
                StatementDate = StatementDate ?? DateTime.Today,
                StatementPeriodFrom = StatementPeriodFrom,
                StatementPeriodTo = StatementPeriodTo == null ? null : StatementPeriodTo.Value.GetEndOfDay(),
                IncludeProformaInvoices = IncludeProformaInvoices,
                IncludeInReviewInvoices = IncludeInReviewInvoices,
            };

            return model;
        }

        /// <summary>
        /// Unlike SendToOutlook, every chosen row joins the request; a row with errors is sent with
        /// only its CustomerId and no addresses. The customer service creates all links in one
        /// call, and each returned model is emailed with itself as the template data.
        /// </summary>
        private async Task SendPaymentLinkToOutlook()
        {
            await this.TryFlushAsync();


            Wait(true);
            try
            {
                var ownerContacts = OwnerContacts.Where(x => x.Selected && x.SelectedOwner != null).ToList();
                if (ownerContacts.Count == 0) ownerContacts = OwnerContacts.Where(x => x.SelectedOwner != null).ToList();
                var customers = new List<SendEmailCustomerModel>();

                foreach (var ownerContact in ownerContacts)
                {
                    var customer = new SendEmailCustomerModel()
                    {
                        CustomerId = ownerContact.OwnerId.Value
                    };

                    var contacts = (ownerContact.ContactCardTo ?? string.Empty).Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
                    if (!ownerContact.HasErrors && !ownerContact.HasUnhandledErrors)
                    {
                        var firstContact = contacts.FirstOrDefault();
                        customer.MainEmail = firstContact;
                        customer.CCEmails = contacts.Where(x => x != firstContact).ToList();
                    }
                    customers.Add(customer);
                }
                var request = new BulkSendCustomerPaymentLinkModel
                {
                    ScheduleDate = ScheduleDate,
                    Customers = customers,
                    EmailBody = DefaultEmailBody,
                    EmailSubject = DefaultSubject,
                    WebPortalLink = _webPortalNavigationHelper.GetBaseWebPortalUrl(),
                    IncludeInReviewInvoices = IncludeInReviewInvoices,
                    IncludeProformaInvoices = IncludeProformaInvoices
                };

                var paymentLinkModels = await _customerService.BulkCreateCustomerPaymentLink(request);

                foreach (var paymentLinkModel in paymentLinkModels)
                {

                    var emailModel = new EmailManagerModel
                    {
                        BusinessObjectType = BusinessObjectType.CustomerPaymentLink,
                        ContactCardCC = paymentLinkModel.Customer?.CCEmails != null ? string.Join("; ", paymentLinkModel.Customer.CCEmails)! : null,
                        ContactCardTo = paymentLinkModel.Customer?.MainEmail,
                        EmailText = DefaultEmailBody,
                        Subject = "Customer Payment Link",
                        TemplateOrder = paymentLinkModel,
                        ScheduleDate = ScheduleDate,
                        EmailTemplateId = DefaultEmailTemplate?.Id,

                    };
                    // Attaches no file, and passes false as the last Send argument where the
                    // statement path passes true.
                    await _sendEmailManager.Send(emailModel, true, true, false);
                }

            }
            finally
            {
                Wait(false);
                ClosePanel();
            }

        }
        /// <summary>
        /// Clears the period through the property setters, unlike ClearDataInternal, which writes
        /// the fields; StatementDate and the flags are kept.
        /// </summary>
        protected override void ClearFilter()
        {
            base.ClearFilter();
            StatementPeriodFrom = null;
            StatementPeriodTo = null;
        }

        /// <summary>
        /// Compares calendar days only: today at any hour passes, tomorrow fails, and null passes.
        /// </summary>
        private bool ValidateStatementPeriodFrom()
        {
            if (StatementPeriodFrom.HasValue)
            {
                return StatementPeriodFrom.Value.Date <= DateTime.Today;
            }
            return true;
        }

    
        /// <summary>
        /// Checks only when both dates exist; equal days pass, so From and To on the same date is
        /// valid.
        /// </summary>
        private bool ValidateStatementPeriodTo()
        {
            if (StatementPeriodTo.HasValue && StatementPeriodFrom.HasValue)
            {
                return StatementPeriodTo.Value.Date >= StatementPeriodFrom.Value.Date;
            }
            return true;
        }
        #endregion
    }

}
