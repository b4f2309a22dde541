/*
 * Supplies the paged search callbacks behind template pickers, the editing logic for pick-order
 * workflow events, and the add and remove handling for order payment term rules. Each search
 * builds a filter, queries `_emailTemplateService`, then either replaces the bound collection
 * (first page) or appends to it (later pages), and reports whether the page returned anything.
 * Pick-order actions all work on `SelectedPickOrderWorkflowEvent`: they manage its external email
 * and phone recipients and open the template edit dialog through `ViewParams`. Static helpers turn
 * saved or default template ids into DTOs.
 */
using MireDex.Client.Attributes;
using MireDex.Client.Commands;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Notification;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Notification;
using OMS.Shared.Common.Enums.Settings;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Settings.Notifications;
using OMS.View.Core.Models;
using SimpleInjector;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Settings
{
    public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
    {
        private async Task<bool> SearchLeadSmsTemplates(SearchFilterModel filter)
        {
            // The name filter sets the text criteria; the object type and template type are then
            // forced, so the picker lists only Lead SMS templates whatever the user typed.
            var filterModel = NameFilter.GetFilter<EmailTemplateFilter>(filter.GetNameFilter());
            filterModel.OrderTypes = [BusinessObjectType.Lead];
            filterModel.Type = EmailTemplateType.Sms;
            var list = await _emailTemplateService.Search(filterModel);

            // A Skip of zero means a fresh search, so the collection is rebuilt and earlier
            // results are discarded; any other Skip is a further page and is appended.
            if (filterModel.Skip == 0)
                LeadEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(list);
            else
                LeadEmailTemplates.AddRange(list);

            // Returns true when the page held at least one template; an empty page returns false.
            return list.Any();
        }

        private async Task<bool> SearchProjectEmailTemplates(SearchFilterModel filter)
        {
            var filterModel = NameFilter.GetFilter<EmailTemplateFilter>(filter.GetNameFilter());
            filterModel.OrderTypes = [BusinessObjectType.Project];
            filterModel.Type = EmailTemplateType.Email;
            var list = await _emailTemplateService.Search(filterModel);

            if (filterModel.Skip == 0)
                ProjectEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(list);
            else
                ProjectEmailTemplates.AddRange(list);

            return list.Any();
        }

        private async Task<bool> SearchProjectSmsTemplates(SearchFilterModel filter)
        {
            var filterModel = NameFilter.GetFilter<EmailTemplateFilter>(filter.GetNameFilter());
            filterModel.OrderTypes = [BusinessObjectType.Project];
            filterModel.Type = EmailTemplateType.Sms;
            var list = await _emailTemplateService.Search(filterModel);

            // The SMS results are stored in `ProjectEmailTemplates`, the same property
            // `SearchProjectEmailTemplates` fills, so whichever search ran last decides its
            // contents.
            if (filterModel.Skip == 0)
                ProjectEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(list);
            else
                ProjectEmailTemplates.AddRange(list);

            return list.Any();
        }

        private async Task<bool> SearchNotifyCustomerAfterPayingByLinkEmailTemplates(SearchFilterModel filter)
        {
            var filterModel = NameFilter.GetFilter<EmailTemplateFilter>(filter.GetNameFilter());
            // The three "after paying by link" searches use identical criteria (Invoice, Email)
            // and differ only in which collection they fill.
            filterModel.OrderTypes = [BusinessObjectType.Invoice];
            filterModel.Type = EmailTemplateType.Email;
            var list = await _emailTemplateService.Search(filterModel);

            if (filterModel.Skip == 0)
                NotifyCustomerAfterPayingByLinkEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(list);
            else
                NotifyCustomerAfterPayingByLinkEmailTemplates.AddRange(list);

            return list.Any();
        }

        private async Task<bool> SearchNotifyUserAfterPayingByLinkEmailTemplates(SearchFilterModel filter)
        {
            var filterModel = NameFilter.GetFilter<EmailTemplateFilter>(filter.GetNameFilter());
            filterModel.OrderTypes = [BusinessObjectType.Invoice];
            filterModel.Type = EmailTemplateType.Email;
            var list = await _emailTemplateService.Search(filterModel);

            if (filterModel.Skip == 0)
                NotifyUserAfterPayingByLinkEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(list);
            else
                NotifyUserAfterPayingByLinkEmailTemplates.AddRange(list);

            return list.Any();
        }

        private async Task<bool> SearchNotifySalesRepAfterPayingByLinkEmailTemplates(SearchFilterModel filter)
        {
            var filterModel = NameFilter.GetFilter<EmailTemplateFilter>(filter.GetNameFilter());
            filterModel.OrderTypes = [BusinessObjectType.Invoice];
            filterModel.Type = EmailTemplateType.Email;
            var list = await _emailTemplateService.Search(filterModel);

            if (filterModel.Skip == 0)
                NotifySalesRepAfterPayingByLinkEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(list);
            else
                NotifySalesRepAfterPayingByLinkEmailTemplates.AddRange(list);

            return list.Any();
        }

        private bool ValidateNotifyUserAfterPayingByLinkUser()
        {
            // A null list gives a null comparison, which is false, so validation fails both when
            // the list is missing and when it is empty.
            return NotifyUserAfterPayingByLinkUser?.Count > 0;
        }

        private async Task<bool> SearchNotifyCustomerIfItemShippingWasSavedEmailTemplates(SearchFilterModel filter)
        {
            var filterModel = NameFilter.GetFilter<EmailTemplateFilter>(filter.GetNameFilter());
            // Shipment-scoped email templates only, for the notice sent when an item's shipping is
            // saved.
            filterModel.OrderTypes = [BusinessObjectType.Shipment];
            filterModel.Type = EmailTemplateType.Email;

            var list = await _emailTemplateService.Search(filterModel);

            if (filterModel.Skip == 0)
                NotifyCustomerIfItemShippingWasSavedEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(list);
            else
                NotifyCustomerIfItemShippingWasSavedEmailTemplates.AddRange(list);

            return list.Any();
        }

        private async Task<bool> SearchAutoEmailUserWithPaymentReceiptEmailTemplates(SearchFilterModel filter)
        {
            var filterModel = NameFilter.GetFilter<EmailTemplateFilter>(filter.GetNameFilter());
            // Uses the same Invoice/Email criteria as the pay-by-link searches but fills its own
            // collection.
            filterModel.OrderTypes = [BusinessObjectType.Invoice];
            filterModel.Type = EmailTemplateType.Email;
            var list = await _emailTemplateService.Search(filterModel);

            if (filterModel.Skip == 0)
                AutoEmailUserWithPaymentReceiptTemplates = new ObservableRangeCollection<EmailTemplateDto>(list);
            else
                AutoEmailUserWithPaymentReceiptTemplates.AddRange(list);

            return list.Any();
        }

        #region Packing/Pick Orders settings

        private IList<WorkflowEventUserChannelModel> BuildPickOrderUserChannels(IList<WorkflowEventUserChannelDto> savedChannels)
        {
            // Returns an empty list when no users are loaded, so callers never get null.
            if (NotifyUserAfterPayingByLinkUsers == null)
                return [];

            // Builds one channel row per user in `NotifyUserAfterPayingByLinkUsers`, in that
            // list's order; saved channels for users not in the list are dropped.
            return NotifyUserAfterPayingByLinkUsers.Select(user =>
            {
                // Matches the saved settings by user id. If several saved rows share an id, the
                // first wins; if none match, or `savedChannels` is null, every flag below defaults
                // to false.
                var dto = savedChannels?.FirstOrDefault(sc => sc.UserId == user.Id);

                return new WorkflowEventUserChannelModel
                {
                    UserId = user.Id.Value,
                    UserName = user.UserName,
                    UserEmail = user.Email,
                    UserPhone = user.Phone,
                    Popup = dto?.Popup ?? false,
                    Email = dto?.Email ?? false,
                    Sms = dto?.Sms ?? false,
                    OnlyIfShortPicked = dto?.OnlyIfShortPicked ?? false
                };
            }).ToList();
        }

        private void AddPickOrderExternalEmail()
        {
            var email = NewPickOrderExternalEmail?.Trim();

            // If no event is selected, the method returns early and the typed text stays in the
            // input box.
            if (string.IsNullOrWhiteSpace(email) || SelectedPickOrderWorkflowEvent?.ExternalEmails == null)
                return;

            if (!SelectedPickOrderWorkflowEvent.ExternalEmails.Any(x => string.Equals(x.Address, email, StringComparison.OrdinalIgnoreCase)))
                SelectedPickOrderWorkflowEvent.ExternalEmails.Add(new ExternalRecipientModel { Address = email });

            NewPickOrderExternalEmail = string.Empty;
        }

        private bool CanAddPickOrderExternalEmail()
        {
            // Enables the add command only when the trimmed text matches an email-shaped pattern,
            // with a local part, "@", and a dotted domain; blank or null input is rejected before
            // the regex runs.
            return !string.IsNullOrWhiteSpace(NewPickOrderExternalEmail)
                    && Regex.IsMatch(NewPickOrderExternalEmail.Trim(), @"(?i)^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)+)(?<!\.)@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$");
        }

        private void RemovePickOrderExternalEmail(ExternalRecipientModel recipient)
        {
            if (recipient == null)
                return;

            // Missing events or lists make removal a no-op. `Remove` on an address not in the list
            // does nothing.
            SelectedPickOrderWorkflowEvent?.ExternalEmails?.Remove(recipient);
        }

        private void AddPickOrderExternalPhone()
        {
            var phone = NewPickOrderExternalPhone?.Trim();

            if (string.IsNullOrWhiteSpace(phone) || SelectedPickOrderWorkflowEvent?.ExternalPhones == null)
                return;

            // Phone numbers are deduplicated by exact text, ignoring case only. "555 1234" and
            // "5551234" count as different entries.
            if (!SelectedPickOrderWorkflowEvent.ExternalPhones.Any(x => string.Equals(x.Address, phone, StringComparison.OrdinalIgnoreCase)))
                SelectedPickOrderWorkflowEvent.ExternalPhones.Add(new ExternalRecipientModel { Address = phone });

            NewPickOrderExternalPhone = string.Empty;
        }

        private bool CanAddPickOrderExternalPhone()
        {
            // Unlike the email check, any non-blank text enables adding a phone; no format is
            // checked.
            return !string.IsNullOrWhiteSpace(NewPickOrderExternalPhone);
        }

        private void RemovePickOrderExternalPhone(ExternalRecipientModel recipient)
        {
            if (recipient == null)
                return;

            SelectedPickOrderWorkflowEvent?.ExternalPhones?.Remove(recipient);
        }

        private Task<bool> SearchPickOrderWorkflowPopupTemplates(SearchFilterModel filter)
        {
            // The setter and getter lambdas let one shared routine fill the Popup, Email or SMS
            // collection without knowing which property it targets.
            return SearchPickOrderWorkflowTemplates(
                filter, EmailTemplateType.Popup,
                list => PickOrderWorkflowPopupTemplates = list,
                () => PickOrderWorkflowPopupTemplates);
        }

        private Task<bool> SearchPickOrderWorkflowEmailTemplates(SearchFilterModel filter)
        {
            return SearchPickOrderWorkflowTemplates(
                filter, EmailTemplateType.Email,
                list => PickOrderWorkflowEmailTemplates = list,
                () => PickOrderWorkflowEmailTemplates);
        }

        private Task<bool> SearchPickOrderWorkflowSmsTemplates(SearchFilterModel filter)
        {
            return SearchPickOrderWorkflowTemplates(
                filter, EmailTemplateType.Sms,
                list => PickOrderWorkflowSmsTemplates = list,
                () => PickOrderWorkflowSmsTemplates);
        }

        /// <summary>
        /// Unlike the other searches, this passes the caller's filter straight to the service
        /// together with PickOrder, no action type, and the channel's template type.
        /// </summary>
        private async Task<bool> SearchPickOrderWorkflowTemplates(SearchFilterModel filter,
            EmailTemplateType type,
            Action<ObservableRangeCollection<EmailTemplateDto>> setter,
            Func<ObservableRangeCollection<EmailTemplateDto>> getter)
        {
            var list = await _emailTemplateService.Search(filter, BusinessObjectType.PickOrder, EmailTemplateActionType.None, type);

            // The first page goes through the setter so the property is replaced. Later pages go
            // through the getter, and if that collection is still null the page is ignored.
            if (filter.Skip == 0)
                setter(new ObservableRangeCollection<EmailTemplateDto>(list));
            else
                getter()?.AddRange(list);

            return list.Count > 0;
        }

        private void EditPickOrderPopupTemplate()
        {
            // The setter lambda reads `SelectedPickOrderWorkflowEvent` again when it runs after
            // the dialog closes, not when this method is called.
            EditPickOrderWorkflowTemplate(SelectedPickOrderWorkflowEvent?.PopupTemplate, EmailTemplateType.Popup,
                dto => SelectedPickOrderWorkflowEvent.PopupTemplate = dto);
        }

        private void EditPickOrderEmailTemplate()
        {
            EditPickOrderWorkflowTemplate(SelectedPickOrderWorkflowEvent?.EmailTemplate, EmailTemplateType.Email,
                dto => SelectedPickOrderWorkflowEvent.EmailTemplate = dto);
        }

        private void EditPickOrderSmsTemplate()
        {
            EditPickOrderWorkflowTemplate(SelectedPickOrderWorkflowEvent?.SmsTemplate, EmailTemplateType.Sms,
                dto => SelectedPickOrderWorkflowEvent.SmsTemplate = dto);
        }

        private void EditPickOrderWorkflowTemplate(EmailTemplateDto current, EmailTemplateType channel,
            Action<EmailTemplateDto> onSelected)
        {
            // Without a selected event there is nothing to attach a template to, so the dialog is
            // not opened.
            if (SelectedPickOrderWorkflowEvent == null)
                return;

            // An existing template id opens that template for editing; otherwise the dialog gets a
            // null id and PickOrder as its input model, which sets it up to create a new template.
            if (current?.Id is { } id)
                ViewParams["Id"] = id;
            else
            {
                ViewParams["Id"] = null;
                ViewParams["InputModel"] = BusinessObjectType.PickOrder;
            }

            // The event and channel are passed on so the dialog knows which workflow slot it is
            // editing.
            ViewParams["WorkflowEventType"] = SelectedPickOrderWorkflowEvent.EventType;
            ViewParams["WorkflowChannelType"] = channel;

            var result = _navigationExplorer.ShowEmailTemplateEditDialog();
            // Only a returned `EmailTemplateDto` updates the event's template; closing without one
            // leaves the current template in place.
            if (result.HasOutputResult<EmailTemplateDto>())
            {
                var model = result.GetOutputResult<EmailTemplateDto>();
                onSelected(model);
            }
        }

        private static EmailTemplateDto ResolvePickOrderTemplate(
            IDictionary<long, EmailTemplateDto> lookup, long? id)
        {
            // Returns null for a null id or an id missing from the lookup. For example, id 7 with
            // a lookup holding only 3 and 5 gives null.
            return id is { } value && lookup.TryGetValue(value, out var dto) ? dto : null;
        }

        private static long? ResolveDefaultPickOrderTemplateId(long? saved,
            UserNotificationCategory eventType, EmailTemplateType channel,
            IDictionary<(UserNotificationCategory Event, EmailTemplateType Channel), long> defaults)
        {
            // A saved id always wins. Otherwise the (event, channel) default is used; otherwise
            // null. For example, saved null with a default of 12 for that pair gives 12, while
            // saved 5 gives 5 whatever the defaults are.
            return saved ?? (defaults.TryGetValue((eventType, channel), out var id) ? id : null);
        }

        #endregion

        #region Order Payment Term Rules

        public ObservableCollection<CompanySettingsOrderPaymentTermRuleViewModel> OrderPaymentTermRules
        {
            get { return _orderPaymentTermRules; }
            set { SetProperty(ref _orderPaymentTermRules, value); }
        }

        public DelegateCommand AddOrderPaymentTermRuleCommand
        {
            // The command is obtained through `GetCommand`, keyed by this property's expression,
            // with `AddOrderPaymentTermRule` as its action.
            get { return GetCommand(() => AddOrderPaymentTermRuleCommand, AddOrderPaymentTermRule); }
        }

        public void DeleteOrderPaymentTermRule(CompanySettingsOrderPaymentTermRuleViewModel setting)
        {
            // Removing a rule not in the collection does nothing. `RaiseCanExecuteChanged` then
            // makes the bound commands re-check whether they can run, since the rule count
            // changed.
            OrderPaymentTermRules.Remove(setting);
            RaiseCanExecuteChanged();
        }

        private void AddOrderPaymentTermRule()
        {
            // Each rule view model comes from the dependency locator rather than `new`, so its
            // dependencies are injected.
            var rule = OMS.ViewModels.Core.Locators.DependencyLocatorBase.Resolve<CompanySettingsOrderPaymentTermRuleViewModel>();
            // New rules start as SaleOrder rules; the user can change the type afterwards.
            rule.Model = new OrderPaymentTermRuleDto
            {
                RuleType = BusinessObjectType.SaleOrder
            };
            // The parent is assigned before `Initialize` so initialization can already reach this
            // settings view model.
            rule.ParentViewModel = this;
            // `Forget` starts initialization without awaiting it, so the rule is added to the list
            // and shown before its asynchronous setup finishes.
            rule.Initialize().Forget();
            OrderPaymentTermRules.Add(rule);

            RaiseCanExecuteChanged();
        }

        #endregion
    }
}
