/*
 * Exposes the company notification settings to the settings editor by reading and writing through
 * to the underlying Model DTO. On/off flags are get-only pass-throughs, while template, recipient
 * and count properties write back via SetProperty on Model. Validation attributes tie most
 * required and format checks to the matching flag through IsEnableValidationProperty, so an empty
 * template or address is only flagged while its notification is enabled. Commands are built lazily
 * through GetCommand and GetAsyncCommand, each given an expression naming the command property
 * itself plus the handler (and, for some, a can-execute check) that does the work.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Settings.Notifications;
using OMS.Utils.Constants;
using OMS.ViewModels;
using ExternalRecipientModel = OMS.ViewModels.Settings.Notifications.ExternalRecipientModel;

namespace OMS.ViewModels.Settings;

public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
{
    #region Properties

    /// <summary>
    /// The generic overload types the command parameter as UserToNotifyViewModel, so the bound
    /// row's user is passed to RemoveUserToNotifySaleOrderOnHold as the item to drop.
    /// </summary>
    public DelegateCommand RemoveUserToNotifySaleOrderOnHoldCommand => GetCommand<DelegateCommand, UserToNotifyViewModel>(() => RemoveUserToNotifySaleOrderOnHoldCommand, RemoveUserToNotifySaleOrderOnHold);

    /// <summary>
    /// The non-generic overload is used because adding takes no parameter;
    /// AddUserToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO decides what gets added.
    /// </summary>
    public DelegateCommand AddUserToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPOCommand =>
        GetCommand(() => AddUserToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPOCommand, AddUserToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO);

    /// <summary>
    /// Pairs with the add command above; the UserToNotifyViewModel parameter identifies which entry
    /// to remove from the open-PO expected-date notification list.
    /// </summary>
    public DelegateCommand RemoveUserToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPOCommand => GetCommand<DelegateCommand, UserToNotifyViewModel>(() => RemoveUserToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPOCommand, RemoveUserToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO);

    /// <summary>
    /// Nullable so a cleared input field maps to null; the RequiredRule has no
    /// IsEnableValidationProperty, so unlike the other rules here it is not gated by any
    /// notification flag.
    /// </summary>
    [RequiredRule(Order = 0)]
    public int? DefaultEmailsPerIterationOnBulkEmails { get => Model.DefaultEmailsPerIterationOnBulkEmails; set => SetProperty(() => DefaultEmailsPerIterationOnBulkEmails, () => Model.DefaultEmailsPerIterationOnBulkEmails, Model, value); }

    /// <summary>
    /// No setter here: the value is read from Model on each get, so the view only sees changes when
    /// it re-reads the property.
    /// </summary>
    public bool NotifyReadyToShip => Model.NotifyReadyToShip;

    /// <summary>
    /// Negated copy of NotifyReadyToShip for bindings that need the inverse (for example to enable
    /// or hide controls when the notification is off).
    /// </summary>
    public bool NotNotifyReadyToShip => !NotifyReadyToShip;



    public bool NotifyWhenPoQtyWasChanged => Model.NotifyWhenPoQtyWasChanged;

    public bool NotifyUserIfSoWasApprovedToProcess => Model.NotifyUserIfSoWasApprovedToProcess;

    public bool NotifyUsersSaleOrderOnHold => Model.NotifyUsersSaleOrderOnHold;

    public bool NotifyCustomerWhenOrderIsPartiallyReadyToShip => Model.NotifyCustomerWhenOrderIsPartiallyReadyToShip;

    public bool NotifyUserWhenSaleOrderCreated => Model.NotifyUserWhenSaleOrderCreated;

    public bool NotifyUserWhenSaleOrderProcessed => Model.NotifyUserWhenSaleOrderProcessed;

    public bool NotifyUserWhenSaleOrderShipped => Model.NotifyUserWhenSaleOrderShipped;

    public bool NotifyCustomerWhenOrderIsReadyToShip => Model.NotifyCustomerWhenOrderIsReadyToShip;

    public bool NotifyCustomerWhenSaleOrderIsShipped => Model.NotifyCustomerWhenSaleOrderIsShipped;


    public bool NotifyCustomerContactsIfSoWasShippedFromApp => Model.NotifyCustomerContactsIfSoWasShippedFromApp;

    /// <summary>
    /// Besides storing the DTO, the setter copies value?.Id into the separate Id field after
    /// SetProperty, so choosing a template sets the Id and clearing it (null) clears the Id as
    /// well.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(NotifyCustomerContactsIfSoWasShippedFromApp))]
    public EmailTemplateDto NotifyCustomerContactsIfSoWasShippedFromAppEmailTemplate { get => Model.NotifyCustomerContactsIfSoWasShippedFromAppEmailTemplate; set { SetProperty(() => NotifyCustomerContactsIfSoWasShippedFromAppEmailTemplate, () => Model.NotifyCustomerContactsIfSoWasShippedFromAppEmailTemplate, Model, value); Model.NotifyCustomerContactsIfSoWasShippedFromAppEmailTemplateId = value?.Id; } }


    public bool NotifyCustomerAfterPayingByLink => Model.NotifyCustomerAfterPayingByLink;

    /// <summary>
    /// Required only while NotifyCustomerAfterPayingByLink is true; the setter stores just the DTO
    /// and does not touch any Id field.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(NotifyCustomerAfterPayingByLink))]
    public EmailTemplateDto NotifyCustomerAfterPayingByLinkEmailTemplate { get => Model.NotifyCustomerAfterPayingByLinkEmailTemplate; set => SetProperty(() => NotifyCustomerAfterPayingByLinkEmailTemplate, () => Model.NotifyCustomerAfterPayingByLinkEmailTemplate, Model, value); }


    public bool NotifySalesRepAfterPayingByLink => Model.NotifySalesRepAfterPayingByLink;

    /// <summary>
    /// Rules run by Order: the required check (0) comes before the EmailListRule (1), and both are
    /// skipped while NotifySalesRepAfterPayingByLink is false, so a blank or malformed address list
    /// is accepted when the notification is off.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifySalesRepAfterPayingByLink))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifySalesRepAfterPayingByLink))]
    public string NotifySalesRepAfterPayingByLinkContactCardTo { get => Model.NotifySalesRepAfterPayingByLinkContactCardTo; set => SetProperty(() => NotifySalesRepAfterPayingByLinkContactCardTo, () => Model.NotifySalesRepAfterPayingByLinkContactCardTo, Model, value); }



    /// <summary>
    /// Template for the sales rep notice; validated only when NotifySalesRepAfterPayingByLink is
    /// enabled.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(NotifySalesRepAfterPayingByLink))]
    public EmailTemplateDto NotifySalesRepAfterPayingByLinkEmailTemplate { get => Model.NotifySalesRepAfterPayingByLinkEmailTemplate; set => SetProperty(() => NotifySalesRepAfterPayingByLinkEmailTemplate, () => Model.NotifySalesRepAfterPayingByLinkEmailTemplate, Model, value); }


    public bool NotifyUserAfterPayingByLink => Model.NotifyUserAfterPayingByLink;

    /// <summary>
    /// Validation is delegated to ValidateNotifyUserAfterPayingByLinkUser, and a failure is
    /// reported with the v_RequiredMessage resource text; the check is active only while
    /// NotifyUserAfterPayingByLink is true.
    /// </summary>
    [ActionRule(IsEnableValidationProperty = nameof(NotifyUserAfterPayingByLink), Action = nameof(ValidateNotifyUserAfterPayingByLinkUser), ErrorMessageCode = nameof(OMS.Resources.Dictionary.v_RequiredMessage))]
    public List<UserDto> NotifyUserAfterPayingByLinkUser { get => Model.NotifyUserAfterPayingByLinkUser; set => SetProperty(() => NotifyUserAfterPayingByLinkUser, () => Model.NotifyUserAfterPayingByLinkUser, Model, value); }



    /// <summary>
    /// Required template for the user notice, gated by the same flag as the user list above.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(NotifyUserAfterPayingByLink))]
    public EmailTemplateDto NotifyUserAfterPayingByLinkEmailTemplate { get => Model.NotifyUserAfterPayingByLinkEmailTemplate; set => SetProperty(() => NotifyUserAfterPayingByLinkEmailTemplate, () => Model.NotifyUserAfterPayingByLinkEmailTemplate, Model, value); }


    /// <summary>
    /// Flag governing the user list managed by the add and remove commands declared near the top.
    /// </summary>
    public bool NotifyIfExpectedDateIsEmptyTwoDaysInOpenPO => Model.NotifyIfExpectedDateIsEmptyTwoDaysInOpenPO;

    public bool AutoEmailUserWithPaymentReceipt => Model.AutoEmailUserWithPaymentReceipt;

    /// <summary>
    /// Same two-step pattern as the sales rep address field: required first, then the address-list
    /// format check, both only while AutoEmailUserWithPaymentReceipt is true.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(AutoEmailUserWithPaymentReceipt))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(AutoEmailUserWithPaymentReceipt))]
    public string AutoEmailUserWithPaymentReceiptContactCardTo { get => Model.AutoEmailUserWithPaymentReceiptContactCardTo; set => SetProperty(() => AutoEmailUserWithPaymentReceiptContactCardTo, () => Model.AutoEmailUserWithPaymentReceiptContactCardTo, Model, value); }



    /// <summary>
    /// Receipt email template, required only while AutoEmailUserWithPaymentReceipt is enabled.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(AutoEmailUserWithPaymentReceipt))]
    public EmailTemplateDto AutoEmailUserWithPaymentReceiptEmailTemplate { get => Model.AutoEmailUserWithPaymentReceiptEmailTemplate; set => SetProperty(() => AutoEmailUserWithPaymentReceiptEmailTemplate, () => Model.AutoEmailUserWithPaymentReceiptEmailTemplate, Model, value); }


    /// <summary>
    /// Returns Model's own list reference, so adding or removing days through this property changes
    /// Model directly without going through SetProperty.
    /// </summary>
    public List<CustomDayOfWeek> ReminderWorkingDays => Model.ReminderWorkingDays;






    /// <summary>
    /// The third argument, CanAddPickOrderExternalEmail, drives whether the add action is enabled.
    /// </summary>
    public DelegateCommand AddPickOrderExternalEmailCommand => GetCommand(() => AddPickOrderExternalEmailCommand, AddPickOrderExternalEmail, CanAddPickOrderExternalEmail);
    /// <summary>
    /// The parameter type resolves through the using alias to the Notifications
    /// ExternalRecipientModel, which is the row passed in for removal.
    /// </summary>
    public DelegateCommand RemovePickOrderExternalEmailCommand => GetCommand<DelegateCommand, ExternalRecipientModel>(() => RemovePickOrderExternalEmailCommand, RemovePickOrderExternalEmail);

    /// <summary>
    /// Phone counterpart of the email add command, with its own can-execute check
    /// CanAddPickOrderExternalPhone.
    /// </summary>
    public DelegateCommand AddPickOrderExternalPhoneCommand => GetCommand(() => AddPickOrderExternalPhoneCommand, AddPickOrderExternalPhone, CanAddPickOrderExternalPhone);
    public DelegateCommand RemovePickOrderExternalPhoneCommand => GetCommand<DelegateCommand, ExternalRecipientModel>(() => RemovePickOrderExternalPhoneCommand, RemovePickOrderExternalPhone);

    /// <summary>
    /// Async lookup command; each invocation hands the bound SearchFilterModel to
    /// SearchEmailTemplates.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchEmailTemplatesCommand => GetAsyncCommand(() => SearchEmailTemplatesCommand, SearchEmailTemplates);


    public bool ProjectNotifyUserByEmail => Model.ProjectNotifyUserByEmail;

    /// <summary>
    /// Like the shipped-from-app template, the setter mirrors value?.Id into
    /// ProjectEmailTemplateId, so a null selection also nulls the Id.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(ProjectNotifyUserByEmail))]
    public EmailTemplateDto ProjectEmailTemplate { get => Model.ProjectEmailTemplate; set { SetProperty(() => ProjectEmailTemplate, () => Model.ProjectEmailTemplate, Model, value); Model.ProjectEmailTemplateId = value?.Id; } }

    public bool ProjectNotifyUserBySms => Model.ProjectNotifyUserBySms;

    /// <summary>
    /// SMS templates use the same EmailTemplateDto type; the setter keeps ProjectSmsTemplateId in
    /// step with the chosen DTO in the same way.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(ProjectNotifyUserBySms))]
    public EmailTemplateDto ProjectSmsTemplate { get => Model.ProjectSmsTemplate; set { SetProperty(() => ProjectSmsTemplate, () => Model.ProjectSmsTemplate, Model, value); Model.ProjectSmsTemplateId = value?.Id; } }

    public AsyncDelegateCommand<SearchFilterModel> SearchProjectEmailTemplatesCommand => GetAsyncCommand(() => SearchProjectEmailTemplatesCommand, SearchProjectEmailTemplates);

    public AsyncDelegateCommand<SearchFilterModel> SearchLeadEmailTemplatesCommand => GetAsyncCommand(() => SearchLeadEmailTemplatesCommand, SearchLeadEmailTemplates);

    public AsyncDelegateCommand<SearchFilterModel> SearchLeadSmsTemplatesCommand => GetAsyncCommand(() => SearchLeadSmsTemplatesCommand, SearchLeadSmsTemplates);

    public AsyncDelegateCommand<SearchFilterModel> SearchProjectSmsTemplatesCommand => GetAsyncCommand(() => SearchProjectSmsTemplatesCommand, SearchProjectSmsTemplates);

    /// <summary>
    /// Shares SearchReminderEmailTemplates with the SMS lookup below; only the EmailTemplateType
    /// argument differs (Reminder here).
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchReminderEmailTemplatesCommand => GetAsyncCommand(() => SearchReminderEmailTemplatesCommand, arg => SearchReminderEmailTemplates(arg, EmailTemplateType.Reminder));

    /// <summary>
    /// Same handler as the reminder email lookup, but passing EmailTemplateType.SmsReminder, so one
    /// method serves both lookups and the type argument selects which set is searched.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchReminderSmsTemplatesCommand => GetAsyncCommand(() => SearchReminderSmsTemplatesCommand, arg => SearchReminderEmailTemplates(arg, EmailTemplateType.SmsReminder));

    /// <summary>
    /// Each pay-by-link audience (customer, user, sales rep) gets its own search command and
    /// handler rather than a shared one.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchNotifyCustomerAfterPayingByLinkEmailTemplatesCommand => GetAsyncCommand(() => SearchNotifyCustomerAfterPayingByLinkEmailTemplatesCommand, SearchNotifyCustomerAfterPayingByLinkEmailTemplates);

    public AsyncDelegateCommand<SearchFilterModel> SearchNotifyUserAfterPayingByLinkEmailTemplatesCommand => GetAsyncCommand(() => SearchNotifyUserAfterPayingByLinkEmailTemplatesCommand, SearchNotifyUserAfterPayingByLinkEmailTemplates);

    public AsyncDelegateCommand<SearchFilterModel> SearchNotifySalesRepAfterPayingByLinkEmailTemplatesCommand => GetAsyncCommand(() => SearchNotifySalesRepAfterPayingByLinkEmailTemplatesCommand, SearchNotifySalesRepAfterPayingByLinkEmailTemplates);

    public AsyncDelegateCommand<SearchFilterModel> SearchNotifyCustomerIfItemShippingWasSavedEmailTemplatesCommand => GetAsyncCommand(() => SearchNotifyCustomerIfItemShippingWasSavedEmailTemplatesCommand, SearchNotifyCustomerIfItemShippingWasSavedEmailTemplates);

    public AsyncDelegateCommand<SearchFilterModel> SearchAutoEmailUserWithPaymentReceiptEmailTemplatesCommand => GetAsyncCommand(() => SearchAutoEmailUserWithPaymentReceiptEmailTemplatesCommand, SearchAutoEmailUserWithPaymentReceiptEmailTemplates);

    /// <summary>
    /// Lookup for the pick-order popup template; editing it is a separate parameterless command
    /// below.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchPickOrderWorkflowPopupTemplatesCommand => GetAsyncCommand(() => SearchPickOrderWorkflowPopupTemplatesCommand, SearchPickOrderWorkflowPopupTemplates);

    /// <summary>
    /// Takes no parameter, so EditPickOrderPopupTemplate itself works out which template to open.
    /// </summary>
    public DelegateCommand EditPickOrderPopupTemplateCommand => GetCommand(() => EditPickOrderPopupTemplateCommand, EditPickOrderPopupTemplate);

    /// <summary>
    /// Pick-order workflow has separate email and SMS lookups, each paired with its own edit
    /// command below.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchPickOrderWorkflowEmailTemplatesCommand => GetAsyncCommand(() => SearchPickOrderWorkflowEmailTemplatesCommand, SearchPickOrderWorkflowEmailTemplates);

    public AsyncDelegateCommand<SearchFilterModel> SearchPickOrderWorkflowSmsTemplatesCommand => GetAsyncCommand(() => SearchPickOrderWorkflowSmsTemplatesCommand, SearchPickOrderWorkflowSmsTemplates);

    /// <summary>
    /// Parameterless edit action for the pick-order email template.
    /// </summary>
    public DelegateCommand EditPickOrderEmailTemplateCommand => GetCommand(() => EditPickOrderEmailTemplateCommand, EditPickOrderEmailTemplate);

    /// <summary>
    /// Parameterless edit action for the pick-order SMS template, matching the email one above.
    /// </summary>
    public DelegateCommand EditPickOrderSmsTemplateCommand => GetCommand(() => EditPickOrderSmsTemplateCommand, EditPickOrderSmsTemplate);

    #endregion
}
