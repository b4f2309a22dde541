/*
 * Loads the notification part of the company settings into the view model's bindable state. Saved
 * user ids and email template ids are turned into objects through the user and email template
 * services, and saved user lists are wrapped in child view models. One full user search feeds the
 * pay-by-link, credit approval, safety stock digest and customer order updates sections, so it
 * must finish before they are built. Pick order workflow rows merge saved per-event settings with
 * defaults from the server. The template lookup is keyed by template id, and the popup color list
 * is built before the per-event loop that picks from it.
 */
using OMS.Domain;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Contact;
using OMS.Models.Schedule;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Notification;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.User;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Schedule;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Settings.Notifications;
using OMS.Shared.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.View.Core.Helpers;
using DevExpress.Xpf.Scheduling;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.SalesRepresentative;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.ViewModels.Settings
{
    public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
    {
        /// <summary>
        /// Every service call is awaited in turn, so the steps run strictly in order. A failing
        /// call ends the method and leaves all later sections unset.
        /// </summary>
        public async Task InitializeInternalNotifications()
        {
            // A single-user setting is fetched only when its id is saved; a null id leaves the
            // bound property as it was.
            if (Model.NotifyReadyToShipUserId != null)
                UserToNotifyReadyToShip = await _userService.GetDto(Model.NotifyReadyToShipUserId);

            if (Model.NotifyPoRequestCreatedUserId != null)
                UserToNotifyPoRequestCreated = await _userService.GetDto(Model.NotifyPoRequestCreatedUserId);

            if (Model.NotifyItemReceiptWithDamagedGoodsUserId != null)
                UserToNotifyItemReceiptWithDamagedGoodsUser = await _userService.GetDto(Model.NotifyItemReceiptWithDamagedGoodsUserId);

            // A null or empty saved list leaves the bound collection untouched. Otherwise each
            // saved user becomes a child view model from the locator, with this view model as its
            // parent and the user preselected.
            if (Model.UsersNotifySalesRepChangedItemRateOnSaleOrder is not null && Model.UsersNotifySalesRepChangedItemRateOnSaleOrder.Any())
            {
                var users = new List<UserToNotifyViewModel>();
                foreach (var user in Model.UsersNotifySalesRepChangedItemRateOnSaleOrder)
                {
                    var userModel = DependencyLocatorBase.Initialize<UserToNotifyViewModel>();
                    userModel.ParentViewModel = this;
                    userModel.SelectedUser = user;

                    users.Add(userModel);
                }

                // The collection is replaced with a new instance holding all rows, rather than
                // filled item by item.
                UsersToNotifySalesRepChangedItemRateOnSaleOrder = new OMS.Utils.ObservableRangeCollection<UserToNotifyViewModel>(users);
            }

            // Same wrapping as the previous block, for users told about sale orders on hold.
            if (Model.UsersToNotifySaleOrderOnHold is not null && Model.UsersToNotifySaleOrderOnHold.Any())
            {
                var users = new List<UserToNotifyViewModel>();
                foreach (var user in Model.UsersToNotifySaleOrderOnHold)
                {
                    var userModel = DependencyLocatorBase.Initialize<UserToNotifyViewModel>();
                    userModel.ParentViewModel = this;
                    userModel.SelectedUser = user;

                    users.Add(userModel);
                }

                UsersToNotifySaleOrderOnHold = new OMS.Utils.ObservableRangeCollection<UserToNotifyViewModel>(users);
            }

            // Same wrapping again, for users told when an open purchase order has no expected
            // date.
            if (Model.UsersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO is not null && Model.UsersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO.Any())
            {
                var users = new List<UserToNotifyViewModel>();
                foreach (var user in Model.UsersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO)
                {
                    var userModel = DependencyLocatorBase.Initialize<UserToNotifyViewModel>();
                    userModel.ParentViewModel = this;
                    userModel.SelectedUser = user;

                    users.Add(userModel);
                }

                UsersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO = new OMS.Utils.ObservableRangeCollection<UserToNotifyViewModel>(users);
            }

            // The cast to long is reached only after the null check, so it cannot fail on a
            // missing id.
            if (Model.NotifyCustomerWhenSaleOrderIsShippedEmailTemplateId != null)
                NotifyCustomerWhenSaleOrderIsShippedEmailTemplate = await _emailTemplateService.Get((long)Model.NotifyCustomerWhenSaleOrderIsShippedEmailTemplateId);

            if (Model.NotifyCustomerAfterPayingByLinkEmailTemplateId != null)
                NotifyCustomerAfterPayingByLinkEmailTemplate = await _emailTemplateService.Get((long)Model.NotifyCustomerAfterPayingByLinkEmailTemplateId);

            // Take = int.MaxValue fetches every user in one page. This list is the base for all
            // the user pickers and per-user rows built below.
            var users1 = await _userService.SearchDto(new UserFilter { Skip = 0, Take = int.MaxValue });
            NotifyUserAfterPayingByLinkUsers = users1.ToList();

            // Saved credit approval users are matched by Id against the full user list, and a null
            // saved list gives an empty selection. For example, saved ids {3, 7} with only user 3
            // returned by the search select just user 3.
            var creditApprovalUserIds = Model.SaleOrderCreditApprovalUsers?.Select(x => x.Id).ToList() ?? new List<long?>();
            SaleOrderCreditApprovalUsers = NotifyUserAfterPayingByLinkUsers
                .Where(x => creditApprovalUserIds.Contains(x.Id))
                .ToList();

            // The pay-by-link users are stored as one semicolon-separated string of ids.
            if (!string.IsNullOrEmpty(Model.NotifyUserAfterPayingByLinkUserId))
            {
                // For example, "4;9" gives [4, 9]. A part that is not a number, such as the empty
                // piece after a trailing ";", makes Convert.ToInt64 throw.
                var ids = Model.NotifyUserAfterPayingByLinkUserId.Split(";").Select(x => Convert.ToInt64(x)).ToList();
                if (ids.Count > 0)
                {
                    // Only ids that match a loaded user are selected; unknown ids are dropped.
                    NotifyUserAfterPayingByLinkUser = NotifyUserAfterPayingByLinkUsers.Where(x => ids.Contains(x.Id.Value)).ToList();
                }
            }

            if (Model.NotifyUserAfterPayingByLinkEmailTemplateId != null)
                NotifyUserAfterPayingByLinkEmailTemplate = await _emailTemplateService.Get((long)Model.NotifyUserAfterPayingByLinkEmailTemplateId);

            if (Model.NotifyCustomerIfItemShippingWasSavedEmailTemplateId != null)
                NotifyCustomerIfItemShippingWasSavedEmailTemplate = await _emailTemplateService.Get((long)Model.NotifyCustomerIfItemShippingWasSavedEmailTemplateId);

            if (Model.AutoApproveDropshipInvoicesEmailTemplateId != null)
                AutoApproveDropshipInvoicesEmailTemplate = await _emailTemplateService.Get((long)Model.AutoApproveDropshipInvoicesEmailTemplateId);

            if (Model.NotifySalesRepAfterPayingByLinkEmailTemplateId != null)
                NotifySalesRepAfterPayingByLinkEmailTemplate = await _emailTemplateService.Get((long)Model.NotifySalesRepAfterPayingByLinkEmailTemplateId);

            if (Model.AutoEmailUserWithPaymentReceiptEmailTemplateId != null)
                AutoEmailUserWithPaymentReceiptEmailTemplate = await _emailTemplateService.Get((long)Model.AutoEmailUserWithPaymentReceiptEmailTemplateId);

            // Only active sales reps that have a linked user are loaded. Each becomes a contact
            // card in a group named "Default", with the rep's id as OwnerId and the user name as
            // both name and title.
            var salesReps = await _salesRepresentativeService.Search(new SalesRepresentativeFilter { Skip = 0, Take = int.MaxValue, OnlyWithUser = true, ShowInactive = false });
            var contactCards = salesReps.Select(x => new ContactCardShortModel
            {
                ContactName = x.UserName,
                Email = x.UserEmail,
                OwnerId = x.Id,
                Title = x.UserName,
                Group = new NameModel { Name = "Default" }
            }).ToList();

            // The two pickers get separate collection instances, so adding or removing in one does
            // not change the other. The card objects inside are shared.
            NotifySalesRepAfterPayingByLinkContactCards = new ObservableCollection<IContactCardShortModel>(contactCards.ToList());
            AutoEmailUserWithPaymentReceiptContactCards = new ObservableCollection<IContactCardShortModel>(contactCards.ToList());

            // ── Daily Safety Stock Report ──
            var safetyUserRecipients = NotifyUserAfterPayingByLinkUsers.Select(user => new SafetyStockDigestUserRecipientModel
            {
                UserId = user.Id.Value,
                UserName = user.UserName,
                UserEmail = user.Email,
                Email = SafetyStock.InternalUserIds.Contains(user.Id.Value)
            }).ToList();
            // A user's Email flag is ticked only when their id is in the saved internal list.
            // Saved ids for users not returned by the search are not shown. A tick rebuilds the
            // saved list.
            safetyUserRecipients.ForEach(x => x.PropertyChanged += OnSafetyStockDigestInternalUserPropertyChanged);
            // The handlers are attached before the rows go into the collection, so every row
            // starts out wired.
            SafetyStockDigestInternalUsers = new ObservableCollection<SafetyStockDigestUserRecipientModel>(safetyUserRecipients);
            // A null saved list of external addresses shows as an empty collection.
            SafetyStockDigestExternalEmails = new ObservableCollection<string>(SafetyStock.ExternalEmails ?? new List<string>());

            // With no saved digest template id, the default template for the safety stock digest
            // business object type is loaded.
            if (SafetyStockDigestEmailTemplateId != null)
                SafetyStockDigestEmailTemplate = await _emailTemplateService.Get((long)SafetyStockDigestEmailTemplateId);
            else
                SafetyStockDigestEmailTemplate = await _emailTemplateService.LoadDefaultTemplate(OMS.Shared.Common.Enums.BusinessObjectType.SafetyStockDigest, EmailTemplateActionType.None, false);

            // ── Customer Order Updates ──
            var assignedSalesRepEvent = CustomerOrderUpdates.Recipients.FirstOrDefault(r => r.RecipientType == OMS.Shared.Common.Enums.Notifications.CustomerOrderUpdatesRecipientType.AssignedSalesRepresentative);
            // A recipient type with no saved entry is shown as Off.
            CustomerOrderUpdatesAssignedSalesRepFrequency = assignedSalesRepEvent?.Frequency ?? OMS.Shared.Common.Enums.Notifications.CustomerOrderUpdatesFrequency.Off;

            // Same lookup as the assigned sales rep, for the sale order creator; a missing entry
            // again shows as Off.
            var saleOrderCreatedByEvent = CustomerOrderUpdates.Recipients.FirstOrDefault(r => r.RecipientType == OMS.Shared.Common.Enums.Notifications.CustomerOrderUpdatesRecipientType.SaleOrderCreatedBy);
            CustomerOrderUpdatesSaleOrderCreatedByFrequency = saleOrderCreatedByEvent?.Frequency ?? OMS.Shared.Common.Enums.Notifications.CustomerOrderUpdatesFrequency.Off;

            // One row is built per loaded user, so users without a saved entry show Off. Saved
            // internal-user entries whose user is not in the list get no row.
            var internalRows = NotifyUserAfterPayingByLinkUsers.Select(user =>
            {
                // A row matches on both the internal-user type and the user id. If several entries
                // match, the first one wins.
                var evt = CustomerOrderUpdates.Recipients.FirstOrDefault(r =>
                    r.RecipientType == OMS.Shared.Common.Enums.Notifications.CustomerOrderUpdatesRecipientType.InternalUser &&
                    r.UserId == user.Id);
                return new CustomerOrderUpdatesRecipientRowModel
                {
                    UserId = user.Id.Value,
                    UserName = user.UserName,
                    UserEmail = user.Email,
                    Frequency = evt?.Frequency ?? OMS.Shared.Common.Enums.Notifications.CustomerOrderUpdatesFrequency.Off
                };
            }).ToList();
            CustomerOrderUpdatesInternalUsers = new ObservableCollection<CustomerOrderUpdatesRecipientRowModel>(internalRows);

            // One row is made per saved external email entry, in saved order, with duplicates
            // kept.
            var externalRows = CustomerOrderUpdates.Recipients
                .Where(r => r.RecipientType == OMS.Shared.Common.Enums.Notifications.CustomerOrderUpdatesRecipientType.ExternalEmail)
                .Select(r => new CustomerOrderUpdatesExternalEmailRowModel
                {
                    Email = r.Email,
                    Frequency = r.Frequency
                }).ToList();
            // External addresses come only from saved entries, unlike internal users, whose rows
            // come from the loaded user list.
            CustomerOrderUpdatesExternalEmails = new ObservableCollection<CustomerOrderUpdatesExternalEmailRowModel>(externalRows);

            // Runs only after both frequency properties and both row collections are set.
            RebuildCustomerOrderUpdatesRecipients();

            // With no saved template id, the default template for the customer order updates
            // business object type is used.
            if (CustomerOrderUpdatesEmailTemplateId != null)
                CustomerOrderUpdatesEmailTemplate = await _emailTemplateService.Get((long)CustomerOrderUpdatesEmailTemplateId);
            else
                CustomerOrderUpdatesEmailTemplate = await _emailTemplateService.LoadDefaultTemplate(OMS.Shared.Common.Enums.BusinessObjectType.CustomerOrderUpdates, EmailTemplateActionType.None, false);

            // ── Pick Order Workflow Notifications ──
            PickOrderPopupColors = new ObservableCollection<OMS.Domain.Models.ColorModel>(ColorsHelper.GetNotificationPopupColors());

            // Each configurable event comes as a tuple of event type, display name and a QC-only
            // flag.
            var configurableEvents = PickOrderWorkflowSettingsHelper.GetConfigurableEvents();
            // Null saved settings count as none, so every event falls back to defaults.
            var savedSettings = Model.PickOrderWorkflowNotificationSettings ?? new List<PickOrderWorkflowEventSettingDto>();
            var isQcEnabled = Model.EnablePickOrderQCVerification;

            // Load all default templates upfront from server-side list
            var defaultTemplates = await _emailTemplateService.LoadPickOrderWorkflowDefaults();
            // Keyed by (event type, template type). ToDictionary throws if the server returns the
            // same pair twice.
            var workflowDefaults = defaultTemplates.ToDictionary(
                d => (d.EventType, d.TemplateType),
                d => d.EmailTemplateId
            );

            // Every saved popup, email and SMS template id is gathered together with the default
            // ids, without duplicates, so one Load call fetches them all. For example, saved popup
            // 5 and email 5 with defaults {5, 8} give [5, 8].
            var templateIds = savedSettings
                .SelectMany(s => new long?[] { s.PopupTemplateId, s.EmailTemplateId, s.SmsTemplateId })
                .Where(id => id.HasValue)
                .Select(id => id.Value)
                .Concat(workflowDefaults.Values)
                .Distinct()
                .ToList();

            // The server call is skipped when there are no ids. Loaded templates are keyed by
            // Id.Value for the per-event lookup.
            var templateDictionary = templateIds.Count > 0
                ? (await _emailTemplateService.Load(templateIds))
                    .ToDictionary(t => t.Id.Value, t => t)
                : new Dictionary<long, EmailTemplateDto>();

            var uiItems = new List<PickOrderWorkflowEventSettingModel>();

            // A QC-only event gets no row while QC verification is off, and any saved setting for
            // it is not shown.
            foreach (var (eventType, displayName, isQcOnly) in configurableEvents)
            {
                // Skip QC-only events when QC is disabled
                if (isQcOnly && !isQcEnabled) continue;

                // The saved setting is found by comparing the enum's int value with the stored
                // event type; the first match is used.
                var savedSetting = savedSettings.FirstOrDefault(s => s.EventType == (int)eventType);

                // A null or unknown saved hex falls back to the first popup color. First throws if
                // the color list is empty.
                var colorHex = savedSetting?.PopupColor;
                var matchedColor = PickOrderPopupColors.FirstOrDefault(c => c.ColorHex == colorHex)
                                   ?? PickOrderPopupColors.First();

                // Load user channel selections from saved settings
                var userChannels = BuildPickOrderUserChannels(savedSetting?.UserChannels);

                // Determine default templates: use saved settings, or fall back to workflow defaults
                var defaultPopupTemplateId = ResolveDefaultPickOrderTemplateId(
                    savedSetting?.PopupTemplateId, eventType, EmailTemplateType.Popup, workflowDefaults);
                var defaultEmailTemplateId = ResolveDefaultPickOrderTemplateId(
                    savedSetting?.EmailTemplateId, eventType, EmailTemplateType.Email, workflowDefaults);
                var defaultSmsTemplateId = ResolveDefaultPickOrderTemplateId(
                    savedSetting?.SmsTemplateId, eventType, EmailTemplateType.Sms, workflowDefaults);

                // With no saved setting, the event starts enabled but every recipient channel is
                // off. Saved external emails and phones with a null entry or blank address are
                // dropped.
                var item = new PickOrderWorkflowEventSettingModel
                {
                    EventType = eventType,
                    DisplayName = displayName,
                    IsQcOnly = isQcOnly,
                    SupportsNotifyAssigned = PickOrderWorkflowSettingsHelper.SupportsNotifyAssigned(eventType),
                    SupportsOnlyIfShortPicked = PickOrderWorkflowSettingsHelper.SupportsOnlyIfShortPicked(eventType),

                    EnableNotification = savedSetting?.EnableNotification ?? true,
                    AssignedPopup = savedSetting?.AssignedPopup ?? false,
                    AssignedEmail = savedSetting?.AssignedEmail ?? false,
                    AssignedSms = savedSetting?.AssignedSms ?? false,
                    AssignedOnlyIfShortPicked = savedSetting?.AssignedOnlyIfShortPicked ?? false,
                    DocumentCreatorPopup = savedSetting?.DocumentCreatorPopup ?? false,
                    DocumentCreatorEmail = savedSetting?.DocumentCreatorEmail ?? false,
                    DocumentCreatorSms = savedSetting?.DocumentCreatorSms ?? false,
                    DocumentCreatorOnlyIfShortPicked = savedSetting?.DocumentCreatorOnlyIfShortPicked ?? false,
                    SalesRepPopup = savedSetting?.SalesRepPopup ?? false,
                    SalesRepEmail = savedSetting?.SalesRepEmail ?? false,
                    SalesRepSms = savedSetting?.SalesRepSms ?? false,
                    SalesRepOnlyIfShortPicked = savedSetting?.SalesRepOnlyIfShortPicked ?? false,

                    SelectedPopupColor = matchedColor,
                    PopupTemplateId = defaultPopupTemplateId,
                    EmailTemplateId = defaultEmailTemplateId,
                    SmsTemplateId = defaultSmsTemplateId,
                    PopupTemplate = ResolvePickOrderTemplate(templateDictionary, defaultPopupTemplateId),
                    EmailTemplate = ResolvePickOrderTemplate(templateDictionary, defaultEmailTemplateId),
                    SmsTemplate = ResolvePickOrderTemplate(templateDictionary, defaultSmsTemplateId),
                    UserChannels = new ObservableCollection<WorkflowEventUserChannelModel>(userChannels),
                    ExternalEmails = new ObservableCollection<ExternalRecipientModel>(
                        (savedSetting?.ExternalEmails ?? new List<ExternalRecipientDto>())
                        .Where(x => !string.IsNullOrWhiteSpace(x?.Address))
                        .Select(x => new ExternalRecipientModel { Address = x.Address, OnlyIfShortPicked = x.OnlyIfShortPicked })),
                    ExternalPhones = new ObservableCollection<ExternalRecipientModel>(
                        (savedSetting?.ExternalPhones ?? new List<ExternalRecipientDto>())
                        .Where(x => !string.IsNullOrWhiteSpace(x?.Address))
                        .Select(x => new ExternalRecipientModel { Address = x.Address, OnlyIfShortPicked = x.OnlyIfShortPicked })),
                };

                uiItems.Add(item);
            }

            // Add the "Others" item
            var othersItem = new PickOrderWorkflowEventSettingModel
            {
                DisplayName = "Others",
                IsOthers = true
            };
            // The Others row is always appended last. It carries no event type and no channel
            // settings.
            uiItems.Add(othersItem);

            // The list always holds at least the Others row. So the first row is selected: the
            // first event not skipped, or Others when every event is skipped.
            PickOrderWorkflowEventSettings = new ObservableCollection<PickOrderWorkflowEventSettingModel>(uiItems);
            if (PickOrderWorkflowEventSettings.Count > 0)
            {
                SelectedPickOrderWorkflowEvent = PickOrderWorkflowEventSettings[0];
            }
        }
    }
}
