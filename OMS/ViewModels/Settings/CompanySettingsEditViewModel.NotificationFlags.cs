/*
 * Exposes the notification settings of the CompanySettingsDto held in Model to the settings
 * editor. Most flags are getter-only pass-throughs to Model, so they change only when Model itself
 * changes. Each template property carries a RequiredRule switched on by its matching flag. Four of
 * those template setters also copy the chosen template's Id into Model. Every auto-CC and auto-BCC
 * string is checked by EmailListRule. NewPickOrderExternalEmailError checks the text in
 * _newPickOrderExternalEmail against a regular expression and returns a message only for
 * non-blank, invalid input.
 */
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

        /// <summary>
        /// Named by the RequiredRule on LeadAssignedEmailTemplate, so while this is true that
        /// template must be chosen before the settings pass validation.
        /// </summary>
        public bool LeadNotifyEmailIfSalesRepAssigned => Model.LeadNotifyEmailIfSalesRepAssigned;

        /// <summary>
        /// Indicates whether the system deducts SOs not reserved qty 
        /// from the "in-stock" value whenever the items search screen is performed.
        /// </summary>
        public bool DeductNotReservedQtyFromInStockOnItemsSearch {
            // Getter only, so this view model never writes the setting back. Any change must go
            // through Model.
            get => Model.DeductNotReservedQtyFromInStockOnItemsSearch;
        }

        /// <summary>
        /// Switches on the RequiredRule of LeadAssignedSmsTemplate in the same way the e-mail flag
        /// does for the e-mail template.
        /// </summary>
        public bool LeadNotifySmsIfSalesRepAssigned => Model.LeadNotifySmsIfSalesRepAssigned;

        /// <summary>
        /// SetProperty updates Model's template object, then the Id line keeps Model's foreign key
        /// in step with it. Picking a template with Id 7 stores 7, and clearing the selection with
        /// null stores null rather than leaving the old Id behind.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(LeadNotifyEmailIfSalesRepAssigned))]
        public EmailTemplateDto LeadAssignedEmailTemplate { get => Model.LeadAssignedEmailTemplate; set { SetProperty(() => LeadAssignedEmailTemplate, () => Model.LeadAssignedEmailTemplate, Model, value); Model.LeadAssignedEmailTemplateId = value?.Id; } }


        /// <summary>
        /// Holds an SMS template in an EmailTemplateDto and follows the same two-step setter as the
        /// e-mail template above it.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(LeadNotifySmsIfSalesRepAssigned))]
        public EmailTemplateDto LeadAssignedSmsTemplate { get => Model.LeadAssignedSmsTemplate; set { SetProperty(() => LeadAssignedSmsTemplate, () => Model.LeadAssignedSmsTemplate, Model, value); Model.LeadAssignedSmsTemplateId = value?.Id; } }



        /// <summary>
        /// When true, ReminderEmailTemplate becomes required.
        /// </summary>
        public bool ReminderNotifyUserByEmail => Model.ReminderNotifyUserByEmail;

        /// <summary>
        /// Same pattern: the template object and ReminderEmailTemplateId are both written, with a
        /// null selection clearing the Id.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(ReminderNotifyUserByEmail))]
        public EmailTemplateDto ReminderEmailTemplate { get => Model.ReminderEmailTemplate; set { SetProperty(() => ReminderEmailTemplate, () => Model.ReminderEmailTemplate, Model, value); Model.ReminderEmailTemplateId = value?.Id; } }

        /// <summary>
        /// When true, ReminderSmsTemplate becomes required.
        /// </summary>
        public bool ReminderNotifyUserBySms => Model.ReminderNotifyUserBySms;

        /// <summary>
        /// Writes the template object and ReminderSmsTemplateId together, as the other reminder
        /// template does.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(ReminderNotifyUserBySms))]
        public EmailTemplateDto ReminderSmsTemplate { get => Model.ReminderSmsTemplate; set { SetProperty(() => ReminderSmsTemplate, () => Model.ReminderSmsTemplate, Model, value); Model.ReminderSmsTemplateId = value?.Id; } }

        /// <summary>
        /// Read by NotNotifyItemReceiptWithDamagedGoods, which exposes its opposite.
        /// </summary>
        public bool NotifyItemReceiptWithDamagedGoods => Model.NotifyItemReceiptWithDamagedGoods;

        /// <summary>
        /// The view model name differs from the Model property it reads, NotifyItemReceiptCreated,
        /// so a search by one name will not find the other.
        /// </summary>
        public bool NotifyWhenItemReceiptWasCreated => Model.NotifyItemReceiptCreated;

        /// <summary>
        /// Also renamed: reads Model.NotifyItemReceiptApproved.
        /// </summary>
        public bool NotifyWhenItemReceiptWasApproved => Model.NotifyItemReceiptApproved;

        public bool NotifyWhenTransferRequestWasCreated => Model.NotifyWhenTransferRequestWasCreated;

        public bool NotifyWhenTransferOrderWasCreated => Model.NotifyWhenTransferOrderWasCreated;

        public bool NotifyWhenTransferOrderWasProcessed => Model.NotifyWhenTransferOrderWasProcessed;

        public bool NotifyWhenTransferOrderWasShipped => Model.NotifyWhenTransferOrderWasShipped;

        public bool NotifyWhenShipOrderWasShipped => Model.NotifyWhenShipOrderWasShipped;

        /// <summary>
        /// Each auto-CC and auto-BCC field below carries the same e-mail-list rule, so every
        /// address entered must pass that rule. These properties read and set Model.
        /// </summary>
        [EmailListRule]
        public string SaleOrderAutoCcEmail { get => Model.SaleOrderAutoCcEmail; set => SetProperty(() => SaleOrderAutoCcEmail, () => Model.SaleOrderAutoCcEmail, Model, value); }

        [EmailListRule]
        public string ShipOrderAutoCcEmail { get => Model.ShipOrderAutoCcEmail; set => SetProperty(() => ShipOrderAutoCcEmail, () => Model.ShipOrderAutoCcEmail, Model, value); }

        [EmailListRule]
        public string PickOrderAutoCcEmail { get => Model.PickOrderAutoCcEmail; set => SetProperty(() => PickOrderAutoCcEmail, () => Model.PickOrderAutoCcEmail, Model, value); }

        [EmailListRule]
        public string InvoiceAutoCcEmail { get => Model.InvoiceAutoCcEmail; set => SetProperty(() => InvoiceAutoCcEmail, () => Model.InvoiceAutoCcEmail, Model, value); }

        [EmailListRule]
        public string CustomerCreditAutoCcEmail { get => Model.CustomerCreditAutoCcEmail; set => SetProperty(() => CustomerCreditAutoCcEmail, () => Model.CustomerCreditAutoCcEmail, Model, value); }

        [EmailListRule]
        public string TransferOrderAutoCcEmail { get => Model.TransferOrderAutoCcEmail; set => SetProperty(() => TransferOrderAutoCcEmail, () => Model.TransferOrderAutoCcEmail, Model, value); }

        [EmailListRule]
        public string PurchaseOrderAutoCcEmail { get => Model.PurchaseOrderAutoCcEmail; set => SetProperty(() => PurchaseOrderAutoCcEmail, () => Model.PurchaseOrderAutoCcEmail, Model, value); }

        [EmailListRule]
        public string ShipmentLoadTrackingAutoCcEmail { get => Model.ShipmentLoadTrackingAutoCcEmail; set => SetProperty(() => ShipmentLoadTrackingAutoCcEmail, () => Model.ShipmentLoadTrackingAutoCcEmail, Model, value); }

        [EmailListRule]
        public string ItemReceiptAutoCcEmail { get => Model.ItemReceiptAutoCcEmail; set => SetProperty(() => ItemReceiptAutoCcEmail, () => Model.ItemReceiptAutoCcEmail, Model, value); }

        [EmailListRule]
        public string BillAutoCcEmail { get => Model.BillAutoCcEmail; set => SetProperty(() => BillAutoCcEmail, () => Model.BillAutoCcEmail, Model, value); }

        [EmailListRule]
        public string VendorCreditAutoCcEmail { get => Model.VendorCreditAutoCcEmail; set => SetProperty(() => VendorCreditAutoCcEmail, () => Model.VendorCreditAutoCcEmail, Model, value); }
        
        /// <summary>
        /// The BCC fields pair one-for-one with the eleven CC fields above, over the same document
        /// kinds, and follow the same rule and setter form.
        /// </summary>
        [EmailListRule]
        public string SaleOrderAutoBccEmail { get => Model.SaleOrderAutoBccEmail; set => SetProperty(() => SaleOrderAutoBccEmail, () => Model.SaleOrderAutoBccEmail, Model, value); }

        [EmailListRule]
        public string ShipOrderAutoBccEmail { get => Model.ShipOrderAutoBccEmail; set => SetProperty(() => ShipOrderAutoBccEmail, () => Model.ShipOrderAutoBccEmail, Model, value); }

        [EmailListRule]
        public string PickOrderAutoBccEmail { get => Model.PickOrderAutoBccEmail; set => SetProperty(() => PickOrderAutoBccEmail, () => Model.PickOrderAutoBccEmail, Model, value); }

        [EmailListRule]
        public string InvoiceAutoBccEmail { get => Model.InvoiceAutoBccEmail; set => SetProperty(() => InvoiceAutoBccEmail, () => Model.InvoiceAutoBccEmail, Model, value); }

        [EmailListRule]
        public string CustomerCreditAutoBccEmail { get => Model.CustomerCreditAutoBccEmail; set => SetProperty(() => CustomerCreditAutoBccEmail, () => Model.CustomerCreditAutoBccEmail, Model, value); }

        [EmailListRule]
        public string TransferOrderAutoBccEmail { get => Model.TransferOrderAutoBccEmail; set => SetProperty(() => TransferOrderAutoBccEmail, () => Model.TransferOrderAutoBccEmail, Model, value); }

        [EmailListRule]
        public string PurchaseOrderAutoBccEmail { get => Model.PurchaseOrderAutoBccEmail; set => SetProperty(() => PurchaseOrderAutoBccEmail, () => Model.PurchaseOrderAutoBccEmail, Model, value); }

        [EmailListRule]
        public string ShipmentLoadTrackingAutoBccEmail { get => Model.ShipmentLoadTrackingAutoBccEmail; set => SetProperty(() => ShipmentLoadTrackingAutoBccEmail, () => Model.ShipmentLoadTrackingAutoBccEmail, Model, value); }

        [EmailListRule]
        public string ItemReceiptAutoBccEmail { get => Model.ItemReceiptAutoBccEmail; set => SetProperty(() => ItemReceiptAutoBccEmail, () => Model.ItemReceiptAutoBccEmail, Model, value); }

        [EmailListRule]
        public string BillAutoBccEmail { get => Model.BillAutoBccEmail; set => SetProperty(() => BillAutoBccEmail, () => Model.BillAutoBccEmail, Model, value); }

        [EmailListRule]
        public string VendorCreditAutoBccEmail { get => Model.VendorCreditAutoBccEmail; set => SetProperty(() => VendorCreditAutoBccEmail, () => Model.VendorCreditAutoBccEmail, Model, value); }

        /// <summary>
        /// Derived from NotifyItemReceiptWithDamagedGoods rather than stored, so it is always its
        /// exact opposite.
        /// </summary>
        public bool NotNotifyItemReceiptWithDamagedGoods => !NotifyItemReceiptWithDamagedGoods;


        /// <summary>
        /// Read by NotNotifyPoRequestCreated below.
        /// </summary>
        public bool NotifyPoRequestCreated => Model.NotifyPoRequestCreated;

        /// <summary>
        /// Inverse of NotifyPoRequestCreated, computed on each read, so the two can never disagree.
        /// </summary>
        public bool NotNotifyPoRequestCreated {
            get => !NotifyPoRequestCreated;
        }


        public bool NotifyUsersSalesRepChangedItemRateOnSaleOrder => Model.NotifyUsersSalesRepChangedItemRateOnSaleOrder;


        public bool NotifyPickOrderWasSavedAsDraft => Model.NotifyPickOrderWasSavedAsDraft;

        public bool NotifyPickOrderWasSavedAndPicked => Model.NotifyPickOrderWasSavedAndPicked;

        /// <summary>
        /// Another getter-only pass-through. It can change only through Model.
        /// </summary>
        public bool NotifyPickOrderNotFoundNotInStockPoRequestCreated => Model.NotifyPickOrderNotFoundNotInStockPoRequestCreated;








        /// <summary>
        /// Computed fresh on every read with nothing cached. A null result means no error to show,
        /// which covers both blank and valid input.
        /// </summary>
        public string NewPickOrderExternalEmailError {
            get {
                // The null-conditional keeps a null field from throwing. Trimming means leading or
                // trailing spaces do not count against an otherwise valid address.
                var email = _newPickOrderExternalEmail?.Trim();

                // Blank input returns null, so an empty box is not reported as an invalid e-mail.
                if (string.IsNullOrWhiteSpace(email))
                    return null;

                var validateEmailPattern = "(?i)^(?!\\.)(\"([^\"\\r\\\\]|\\\\[\"\\r\\\\])*\"|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\\.)\\.)+)(?<!\\.)@[a-z0-9][\\w\\.-]*[a-z0-9]\\.[a-z][a-z\\.]*[a-z]$";

                // On no match this returns the localized message from OMS.Resources.Dictionary,
                // through the alias at the top of the namespace.
                return Regex.IsMatch(email, validateEmailPattern) ? null : Dictionary.v_invalidEmail;
            }
        }


        /// <summary>
        /// Enables the RequiredRule on NotifyCustomerIfItemShippingWasSavedEmailTemplate.
        /// </summary>
        public bool NotifyCustomerIfItemShippingWasSaved => Model.NotifyCustomerIfItemShippingWasSaved;

        /// <summary>
        /// Required only while NotifyCustomerIfItemShippingWasSaved is true. The setter routes the
        /// value to Model's template object through SetProperty.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(NotifyCustomerIfItemShippingWasSaved))]
        public EmailTemplateDto NotifyCustomerIfItemShippingWasSavedEmailTemplate { get => Model.NotifyCustomerIfItemShippingWasSavedEmailTemplate; set => SetProperty(() => NotifyCustomerIfItemShippingWasSavedEmailTemplate, () => Model.NotifyCustomerIfItemShippingWasSavedEmailTemplate, Model, value); }



    }
}
