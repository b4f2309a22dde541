/*
 * Builds and sends one SMS from the text of an email-style model. Send fills user and company-name
 * details into the template object and expands shortcuts in the text. It then looks up a web link
 * by page type, removes the unsubscribe shortcut, inserts the link, and hands the result to the
 * SMS service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Managers.Email.Models;
using OMS.Models.Shared;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Helpers.Email;
using OMS.Shared.Common.Models.Emails;
using OMS.Shared.Common.Modules.Email;

namespace OMS.Managers.Sms
{
    public class SmsManager
    {
        private readonly EmailTemplateService _emailTemplateService;
        private readonly SaleOrderService _saleOrderService;
        private readonly PurchaseOrderService _purchaseOrderService;
        private readonly SecurityManager _securityManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly SmsService _smsService;

        public SmsManager(EmailTemplateService emailTemplateService, SaleOrderService saleOrderService, PurchaseOrderService purchaseOrderService, SecurityManager securityManager, CompanySettingsProvider companySettingsProvider, SmsService smsService)
        {
            _emailTemplateService = emailTemplateService;
            _saleOrderService = saleOrderService;
            _purchaseOrderService = purchaseOrderService;
            _securityManager = securityManager;
            _companySettingsProvider = companySettingsProvider;
            _smsService = smsService;
        }

        public async Task Send(EmailManagerModel sendEmailModel)
        {
            string link = string.Empty;
            // One shortcut list, loaded for the business object type, drives the shortcut
            // expansion below and also the unsubscribe and link-title lookups.
            IList<EmailShortcutDto> smsShortcut = await _emailTemplateService.LoadEmailShortcuts(sendEmailModel.BusinessObjectType, true);
            // The template gets the current user's email and name only when a user is signed in.
            // Otherwise its existing values stay.
            if (sendEmailModel.TemplateOrder is IEmailOrderWithUser user && _securityManager.CurrentUser != null)
            {
                user.UserEmail = _securityManager.CurrentUser.Email;
                user.UserName = _securityManager.CurrentUser.FullName;
            }

            if (sendEmailModel.TemplateOrder is IEmailWithVendor vendorOrder)
            {
                // VendorId.Value needs the vendor id to be set, and a null id throws here.
                var data = await _companySettingsProvider.LoadCompanyDataByVendor(vendorOrder.VendorId.Value, sendEmailModel.BusinessObjectType);
                vendorOrder.CompanyNameSettings = data.CompanyName;
            }

            if (sendEmailModel.TemplateOrder is IEmailWithCustomer customerOrder)
            {
                var data = await _companySettingsProvider.LoadCompanyDataByCustomer(customerOrder.CustomerId, customerOrder.SalesRepresentativeId, sendEmailModel.BusinessObjectType);
                customerOrder.CompanyNameSettings = data.CompanyName;
            }

            // A null text becomes empty, so shortcut parsing always receives a string.
            if (sendEmailModel.EmailText is null)
            {
                sendEmailModel.EmailText = string.Empty;
            }
            string smsBody = EmailShortcutsHelper.ParseEmailShortcuts(sendEmailModel.EmailText, smsShortcut, sendEmailModel.TemplateOrder);
            // Without an order id the link stays empty, and page types other than the listed cases
            // also leave it empty. For a calendar event the link comes from the template itself
            // and is null when the template is not a web link model.
            if (sendEmailModel.OrderId != null)
            {
                switch (sendEmailModel.PageType)
                {
                    case PageType.SalesOrders or PageType.CustomerCredit:
                        link = await _saleOrderService.GetWebLink((long)sendEmailModel.OrderId, sendEmailModel.ContactCardTo);
                        break;

                    case PageType.PurchaseOrder:
                        link = await _purchaseOrderService.GetWebLink((long)sendEmailModel.OrderId, sendEmailModel.ContactCardTo);
                        break;

                    case PageType.CalendarEvent:
                        IWebLinkModel linkModel = sendEmailModel.TemplateOrder as IWebLinkModel;
                        link = linkModel?.WebLink;
                        break;
                }
            }

            // When no unsubscribe shortcut exists, its display name is null and that null is what
            // gets passed to Replace.
            string unsubscribe = smsShortcut.FirstOrDefault(x => x.ShortcutType == EmailShortcutType.Unsubscribe)?.DisplayName;
            smsBody = EmailShortcutsHelper.Replace(smsBody, unsubscribe, string.Empty);
            string linkTitle = smsShortcut.FirstOrDefault(x => x.ShortcutType == EmailShortcutType.LinkTitle)?.DisplayName;
            smsBody = EmailShortcutsHelper.ReplaceLink(smsBody, link, Dictionary.LinkTemplate, linkTitle);

            // The recipient is the same contact card value used for the web link lookup. The
            // entity fields tie the message to the order id and the business object type.
            SmsModel sms = new SmsModel()
            {
                To = sendEmailModel.ContactCardTo,
                Body = smsBody,
                EntityId = sendEmailModel.OrderId,
                EntityType = sendEmailModel.BusinessObjectType
            };

            await _smsService.SendSms(sms);
        }
    }
}
