using DevExpress.Mvvm;
using OMS.Client.Data;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.User;
using OMS.Resources;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Settings.Notifications;
using System.Collections.ObjectModel;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace OMS.ViewModels.Settings {
    using Dictionary = OMS.Resources.Dictionary;
    public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto> {

        public bool LeadNotifyEmailIfSalesRepAssigned => Model.LeadNotifyEmailIfSalesRepAssigned;

        /// <summary>
        /// Indicates whether the system deducts SOs not reserved qty 
        /// from the "in-stock" value whenever the items search screen is performed.
        /// </summary>
        public bool DeductNotReservedQtyFromInStockOnItemsSearch {
            get => Model.DeductNotReservedQtyFromInStockOnItemsSearch;
        }

        public bool LeadNotifySmsIfSalesRepAssigned => Model.LeadNotifySmsIfSalesRepAssigned;

        /// <summary>
        /// The template is required only while e-mail notification on sales rep assignment is
        /// enabled. When the flag is off, a null template passes.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(LeadNotifyEmailIfSalesRepAssigned))]
        public EmailTemplateDto LeadAssignedEmailTemplate => Model.LeadAssignedEmailTemplate;


        /// <summary>
        /// The SMS template is required only while SMS notification on sales rep assignment is
        /// enabled.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(LeadNotifySmsIfSalesRepAssigned))]
        public EmailTemplateDto LeadAssignedSmsTemplate => Model.LeadAssignedSmsTemplate;

        /// <summary>
        /// The template lists below are returned as held fields. Bindings keep the same collection
        /// instance, so contents should be replaced in place rather than by assigning a new
        /// collection.
        /// </summary>


        public bool ReminderNotifyUserByEmail => Model.ReminderNotifyUserByEmail;

        /// <summary>
        /// The reminder e-mail template becomes mandatory only when reminders are sent by e-mail.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(ReminderNotifyUserByEmail))]
        public EmailTemplateDto ReminderEmailTemplate => Model.ReminderEmailTemplate;

        public bool ReminderNotifyUserBySms => Model.ReminderNotifyUserBySms;

        /// <summary>
        /// The reminder SMS template becomes mandatory only when reminders are sent by SMS.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(ReminderNotifyUserBySms))]
        public EmailTemplateDto ReminderSmsTemplate => Model.ReminderSmsTemplate;

        public bool NotifyItemReceiptWithDamagedGoods => Model.NotifyItemReceiptWithDamagedGoods;

        /// <summary>
        /// The view-model name differs from the underlying model property, so bindings must use
        /// this name.
        /// </summary>
        public bool NotifyWhenItemReceiptWasCreated => Model.NotifyItemReceiptCreated;

        /// <summary>
        /// The view-model name differs from the model's NotifyItemReceiptApproved.
        /// </summary>
        public bool NotifyWhenItemReceiptWasApproved => Model.NotifyItemReceiptApproved;

        public bool NotifyWhenTransferRequestWasCreated => Model.NotifyWhenTransferRequestWasCreated;

        public bool NotifyWhenTransferOrderWasCreated => Model.NotifyWhenTransferOrderWasCreated;

        public bool NotifyWhenTransferOrderWasProcessed => Model.NotifyWhenTransferOrderWasProcessed;

        public bool NotifyWhenTransferOrderWasShipped => Model.NotifyWhenTransferOrderWasShipped;

        public bool NotifyWhenShipOrderWasShipped => Model.NotifyWhenShipOrderWasShipped;

        /// <summary>
        /// Each auto-CC and auto-BCC field below carries the same e-mail-list rule, so every
        /// address entered must pass that rule. These properties only read from Model.
        /// </summary>
        [EmailListRule]
        public string SaleOrderAutoCcEmail => Model.SaleOrderAutoCcEmail;

        [EmailListRule]
        public string ShipOrderAutoCcEmail => Model.ShipOrderAutoCcEmail;

        [EmailListRule]
        public string PickOrderAutoCcEmail => Model.PickOrderAutoCcEmail;

        [EmailListRule]
        public string InvoiceAutoCcEmail => Model.InvoiceAutoCcEmail;

        [EmailListRule]
        public string CustomerCreditAutoCcEmail => Model.CustomerCreditAutoCcEmail;

        [EmailListRule]
        public string TransferOrderAutoCcEmail => Model.TransferOrderAutoCcEmail;

        [EmailListRule]
        public string PurchaseOrderAutoCcEmail => Model.PurchaseOrderAutoCcEmail;

        [EmailListRule]
        public string ShipmentLoadTrackingAutoCcEmail => Model.ShipmentLoadTrackingAutoCcEmail;

        [EmailListRule]
        public string ItemReceiptAutoCcEmail => Model.ItemReceiptAutoCcEmail;

        [EmailListRule]
        public string BillAutoCcEmail => Model.BillAutoCcEmail;

        [EmailListRule]
        public string VendorCreditAutoCcEmail => Model.VendorCreditAutoCcEmail;
        
        /// <summary>
        /// BCC counterparts of the CC fields above, validated the same way.
        /// </summary>
        [EmailListRule]
        public string SaleOrderAutoBccEmail => Model.SaleOrderAutoBccEmail;

        [EmailListRule]
        public string ShipOrderAutoBccEmail => Model.ShipOrderAutoBccEmail;

        [EmailListRule]
        public string PickOrderAutoBccEmail => Model.PickOrderAutoBccEmail;

        [EmailListRule]
        public string InvoiceAutoBccEmail => Model.InvoiceAutoBccEmail;

        [EmailListRule]
        public string CustomerCreditAutoBccEmail => Model.CustomerCreditAutoBccEmail;

        [EmailListRule]
        public string TransferOrderAutoBccEmail => Model.TransferOrderAutoBccEmail;

        [EmailListRule]
        public string PurchaseOrderAutoBccEmail => Model.PurchaseOrderAutoBccEmail;

        [EmailListRule]
        public string ShipmentLoadTrackingAutoBccEmail => Model.ShipmentLoadTrackingAutoBccEmail;

        [EmailListRule]
        public string ItemReceiptAutoBccEmail => Model.ItemReceiptAutoBccEmail;

        [EmailListRule]
        public string BillAutoBccEmail => Model.BillAutoBccEmail;

        [EmailListRule]
        public string VendorCreditAutoBccEmail => Model.VendorCreditAutoBccEmail;

        /// <summary>
        /// This inverse exists because the rule below can only name a property that switches
        /// validation off. The user is therefore required exactly when damaged-goods notification
        /// is on.
        /// </summary>
        public bool NotNotifyItemReceiptWithDamagedGoods => !NotifyItemReceiptWithDamagedGoods;

        /// <summary>
        /// Validation is skipped while the notification is off, so an empty user is accepted then.
        /// </summary>

        public bool NotifyPoRequestCreated => Model.NotifyPoRequestCreated;

        /// <summary>
        /// Inverse flag for the rule below. With it, a user is required only while PO-request
        /// notification is enabled.
        /// </summary>
        public bool NotNotifyPoRequestCreated {
            get => !NotifyPoRequestCreated;
        }


        public bool NotifyUsersSalesRepChangedItemRateOnSaleOrder => Model.NotifyUsersSalesRepChangedItemRateOnSaleOrder;


        public bool NotifyPickOrderWasSavedAsDraft => Model.NotifyPickOrderWasSavedAsDraft;

        public bool NotifyPickOrderWasSavedAndPicked => Model.NotifyPickOrderWasSavedAndPicked;

        public bool NotifyPickOrderNotFoundNotInStockPoRequestCreated => Model.NotifyPickOrderNotFoundNotInStockPoRequestCreated;

        /// <summary>
        /// The workflow events, popup colors and template lists here back the pick-order
        /// notification editor. SelectedPickOrderWorkflowEvent reflects the row currently chosen in
        /// it.
        /// </summary>






        /// <summary>
        /// The external e-mail entry is unbound to Model. Its validity is reported separately
        /// through NewPickOrderExternalEmailError.
        /// </summary>

        /// <summary>
        /// Returns null for empty or whitespace input, so a blank field shows no error. A non-blank
        /// value is trimmed before matching, so stray spaces around an address do not count as
        /// invalid.
        /// </summary>
        public string NewPickOrderExternalEmailError {
            get {
                var email = _newPickOrderExternalEmail?.Trim();

                if (string.IsNullOrWhiteSpace(email))
                    return null;

                var validateEmailPattern = "(?i)^(?!\\.)(\"([^\"\\r\\\\]|\\\\[\"\\r\\\\])*\"|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\\.)\\.)*)(?<!\\.)@[a-z0-9][\\w\\.-]*[a-z0-9]\\.[a-z][a-z\\.]*[a-z]$";

                // A failed match yields the localized invalid-e-mail message. The getter has no
                // side effects and recomputes on each read.
                return Regex.IsMatch(email, validateEmailPattern) ? null : Dictionary.v_invalidEmail;
            }
        }


        public bool NotifyCustomerIfItemShippingWasSaved => Model.NotifyCustomerIfItemShippingWasSaved;

        /// <summary>
        /// The shipping e-mail template is required only while customers are notified of saved item
        /// shipping.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(NotifyCustomerIfItemShippingWasSaved))]
        public EmailTemplateDto NotifyCustomerIfItemShippingWasSavedEmailTemplate { get => Model.NotifyCustomerIfItemShippingWasSavedEmailTemplate; set => SetProperty(() => NotifyCustomerIfItemShippingWasSavedEmailTemplate, () => Model.NotifyCustomerIfItemShippingWasSavedEmailTemplate, Model, value); }



    }
}
