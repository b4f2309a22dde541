/*
 * Builds invoice emails for a bulk send from the owner-contact rows of the base view model. It
 * loads the company settings and the chosen templates, and then makes one email per distinct
 * order. The email addresses come from the owning row's contact cards, and the payment-link
 * settings are attached as JSON.
 */
using MireDex.Client.Utils;
using Newtonsoft.Json;
using OMS.Core.Providers;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Payment.CustomerPayment;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Email.Models;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.View.Email.ViewModels
{
    public class InvoiceBulkSendEmailViewModel : BulkSendEmailViewModel
    {
        private readonly ShipOrderService _shipOrderService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Both services are stored here and also passed on to the base class.
        /// </summary>
        public InvoiceBulkSendEmailViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            EmailTemplateService emailTemplateService, CustomerService customerService, IEmailService emailService, VendorService vendorService, CustomerTypeService customerTypeService,
            ZoneService zoneService, ShipOrderService shipOrderService, MessageDialog messageDialog, UserService userService, CompanySettingsProvider companySettingsProvider, IAppConfig appConfig)
        : base(validationManager, viewParams, navigationManager, messenger, emailTemplateService, customerService, emailService, vendorService, customerTypeService,
            zoneService, messageDialog, userService, companySettingsProvider, appConfig)
        {
            (_shipOrderService, _companySettingsProvider) = (shipOrderService, companySettingsProvider);
        }
        
        /// <summary>
        /// Returns one EmailModel per distinct order. An order gets no email when the row that owns
        /// it has no selected owner.
        /// </summary>
        protected override async Task<IList<EmailModel>> ComposeEmails()
        {
            CompanySettingsDto settings = await _companySettingsProvider.Get();
            // If any row is selected, only the selected rows are used; otherwise all rows are
            // used. With three rows and one selected, one row is used; with none selected, all
            // three are used.
            bool anySelected = OwnerContacts.Any(x => x.Selected);
            List<BulkSendEmailOwnerContactsViewModel> ownerContacts = OwnerContacts.Where(x => !anySelected || x.Selected).ToList();
            // Orders are de-duplicated by Id, keeping the first occurrence, so an order listed
            // under two rows yields a single email.
            var orders = ownerContacts.SelectMany(x => x.Orders).GroupBy(x => x.Id).Select(g => g.First());
            var emails = new List<EmailModel>();
            // Each distinct template id is loaded once, rather than once per order.
            var templateIds = ownerContacts.Where(x => x.SelectedEmailTemplate?.Id != null).Select(x => x.SelectedEmailTemplate.Id.Value).Distinct().ToList();
            var templates = await EmailTemplateService.Load(templateIds);
            foreach (var order in orders)
            {
                // The order is matched to the first row that contains it, so a shared order uses
                // the first owner's contacts and template.
                BulkSendEmailOwnerContactsViewModel ownerContact = ownerContacts.First(x => x.Orders.Any(y => y.Id == order.Id));
                if (ownerContact.SelectedOwner?.Id != null)
                {
                    List<string> to = ownerContact.ContactCardTo.Split(GlobalConstants.EmailSeparators, StringSplitOptions.RemoveEmptyEntries)
                        .Select(x => x.Trim()).ToList();
                    List<string> cc = (ownerContact.ContactCardCC ?? string.Empty).Split(GlobalConstants.EmailSeparators, StringSplitOptions.RemoveEmptyEntries)
                        .Select(x => x.Trim()).ToList();
                    List<string> bcc = (ownerContact.ContactCardBCC ?? string.Empty).Split(GlobalConstants.EmailSeparators, StringSplitOptions.RemoveEmptyEntries)
                        .Select(x => x.Trim()).ToList();
                    // The first To address becomes the recipient, and the rest join CC as copies.
                    // For To "a@x; b@x" and CC "c@x", the result is To = a@x and Copy = [b@x,
                    // c@x].
                    var toEmail = to.First();
                    to.Remove(toEmail);
                    to.AddRange(cc);

                    // A missing template leaves this null, so the subject and body fall back to
                    // DefaultSubject and DefaultEmailBody.
                    EmailTemplateDto template = templates.FirstOrDefault(x => x.Id == ownerContact.SelectedEmailTemplate?.Id);
                    // The payment-link filter always includes in-review invoices. Proforma
                    // invoices are included according to the company setting.
                    var ai = new InvoiceEmailAdditionalDataDto
                    {
                        CustomerPaymentLinkFilter = new CustomerPaymentLinkFilter
                        {
                            IncludeInReviewInvoices = true,
                            IncludeProformaInvoices = settings.IncludeProformaInvoicesInCustomerBalance,
                        },
                    };
                    var email = new EmailModel
                    {
                        Subject = template?.Subject ?? DefaultSubject,
                        Body = template?.EmailText ?? DefaultEmailBody,
                        BusinessObjectType = order.BusinessObjectType,
                        Copy = to.Distinct().ToList(),
                        BlindCopy = bcc,
                        To = toEmail,
                        NeedToParseEmailBody = true,
                        NeedToAttachPdf = true,
                        EntityId = order.Id,
                        ScheduleDate = ScheduleDate?.ToUniversalTime(),
                        CustomerId = ownerContact.ObjectType == BusinessObjectType.Customer ? ownerContact.OwnerId : null,
                        VendorId = ownerContact.ObjectType == BusinessObjectType.Vendor ? ownerContact.OwnerId : null,
                        UseCompanyEmail = settings.UseCompanyEmailOnTheBulkEmailPanel
                    };
                    // The selected owner's id replaces the initializer value. A ShipCompany owner
                    // goes into CustomerId, and any other type keeps the values set above.
                    switch (ownerContact.ObjectType)
                    {
                        case BusinessObjectType.Customer:
                        case BusinessObjectType.ShipCompany:
                            email.CustomerId = ownerContact.SelectedOwner.Id;
                            break;
                        case BusinessObjectType.Vendor:
                            email.VendorId = ownerContact.SelectedOwner.Id;
                            break;
                    }
                    // The additional data travels to the email as serialized JSON.
                    email.AdditionalDataJson = JsonConvert.SerializeObject(ai);
                    emails.Add(email);
                }
            }
            return emails;
        }

    }
}
