/*
 * Supports the notification part of the company settings editor. It checks whether that section
 * can be saved and copies the editor's notification choices onto Model before a save. It also
 * manages editable recipient rows for three notifications that each have a toggle, and serves
 * paged lookups for users and email templates. The three row lists are shared state: the add and
 * remove methods change them, CanSaveNotifications reads them, and MapSaveModelNotifications turns
 * them into user lists on the model. Each search method replaces its backing list when Skip is
 * zero, appends later pages, and reports whether the page returned anything.
 */
using Flurl;
using OMS.Domain.Models.Filter;
using OMS.Models;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.User;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Settings.Notifications;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings;

public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
{
        /// <summary>
        /// Returns true only when each of the three toggled notifications is either switched off or
        /// has a usable recipient list.
        /// </summary>
        private bool CanSaveNotifications()
        {
            // A switched-off toggle passes at once. A switched-on toggle needs a non-null list
            // with at least one row, and every row must report IsValid. A null list makes the
            // null-conditional Any yield null, and null == true is false, so a toggle that is on
            // with no list fails. For example, toggle on with rows [valid, invalid] gives false.
            var notificationSalesRepChangedItemRateOnSaleOrder = !NotifyUsersSalesRepChangedItemRateOnSaleOrder || (UsersToNotifySalesRepChangedItemRateOnSaleOrder?.Any() == true && UsersToNotifySalesRepChangedItemRateOnSaleOrder.All(x => x.IsValid()));
            var notificationSaleOrderOnHold = !NotifyUsersSaleOrderOnHold || (UsersToNotifySaleOrderOnHold?.Any() == true && UsersToNotifySaleOrderOnHold.All(x => x.IsValid()));
            var notificationIfExpectedDateIsEmptyTwoDaysInOpenPO = !NotifyIfExpectedDateIsEmptyTwoDaysInOpenPO || (UsersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO?.Any() == true && UsersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO.All(x => x.IsValid()));
            // All three checks must pass. One failing notification blocks the whole section.
            return notificationSalesRepChangedItemRateOnSaleOrder && notificationSaleOrderOnHold && notificationIfExpectedDateIsEmptyTwoDaysInOpenPO;
        }

        /// <summary>
        /// Writes the editor's notification state into Model. Single recipients and templates are
        /// copied by id, the three row lists are copied only while their toggle is on, and the pick
        /// order workflow settings are rebuilt as DTOs.
        /// </summary>
        private void MapSaveModelNotifications()
        {
            // Each single-recipient setting stores both the id and a name DTO. Both become null
            // when no user is chosen.
            Model.NotifyReadyToShipUserId = UserToNotifyReadyToShip?.Id;
            Model.NotifyReadyToShipUser = UserToNotifyReadyToShip?.ToNameDto();

            Model.NotifyPoRequestCreatedUserId = UserToNotifyPoRequestCreated?.Id;
            Model.NotifyPoRequestCreatedUser = UserToNotifyPoRequestCreated?.ToNameDto();

            Model.NotifyItemReceiptWithDamagedGoodsUserId = UserToNotifyItemReceiptWithDamagedGoodsUser?.Id;
            Model.NotifyItemReceiptWithDamagedGoodsUser = UserToNotifyItemReceiptWithDamagedGoodsUser?.ToNameDto();

            // users notify sales rep changed item rate on sale order
            if (NotifyUsersSalesRepChangedItemRateOnSaleOrder)
            {
                // Rows whose SelectedUser is missing or has no Id are dropped, so a blank row
                // added through the editor never reaches the model. When the toggle is off this
                // block is skipped and the model's existing list is left as it was.
                Model.UsersNotifySalesRepChangedItemRateOnSaleOrder = UsersToNotifySalesRepChangedItemRateOnSaleOrder
                                                                        .Where(x => x.SelectedUser?.Id.HasValue == true)
                                                                        .Select(x => x.SelectedUser)
                                                                        .ToList();
            }

            // users notify sales sale order on hold
            if (NotifyUsersSaleOrderOnHold)
            {
                Model.UsersToNotifySaleOrderOnHold = UsersToNotifySaleOrderOnHold
                                                    .Where(x => x.SelectedUser?.Id.HasValue == true)
                                                    .Select(x => x.SelectedUser)
                                                    .ToList();
            }

            // users notify if Expected date is empty When 2 days in open PO
            if (NotifyIfExpectedDateIsEmptyTwoDaysInOpenPO)
            {
                Model.UsersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO = UsersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO
                                                                          .Where(x => x.SelectedUser?.Id.HasValue == true)
                                                                          .Select(x => x.SelectedUser)
                                                                          .ToList();
            }

            // Unlike the other template settings, this one also stores the template object itself,
            // not just its Id.
            Model.NotifyCustomerWhenSaleOrderIsShippedEmailTemplateId = NotifyCustomerWhenSaleOrderIsShippedEmailTemplate?.Id;
            Model.NotifyCustomerWhenSaleOrderIsShippedEmailTemplate = NotifyCustomerWhenSaleOrderIsShippedEmailTemplate;

            Model.NotifyCustomerAfterPayingByLinkEmailTemplateId = NotifyCustomerAfterPayingByLinkEmailTemplate?.Id;

            Model.AutoEmailUserWithPaymentReceiptEmailTemplateId = AutoEmailUserWithPaymentReceiptEmailTemplate?.Id;

            // Collects the ids of every chosen user. The list is null when
            // NotifyUserAfterPayingByLinkUser is null.
            var userToNotifyAfterPayingByLinkIds = NotifyUserAfterPayingByLinkUser?.Select(x => x.Id!.Value).ToList();
            // The ids are stored as one semicolon-separated string. For example, users 5 and 9
            // give "5;9". A null or empty selection stores an empty string rather than null.
            Model.NotifyUserAfterPayingByLinkUserId = userToNotifyAfterPayingByLinkIds?.Count > 0 ? string.Join(';', userToNotifyAfterPayingByLinkIds) : string.Empty;
            Model.NotifyUserAfterPayingByLinkEmailTemplateId = NotifyUserAfterPayingByLinkEmailTemplate?.Id;

            Model.NotifySalesRepAfterPayingByLinkEmailTemplateId = NotifySalesRepAfterPayingByLinkEmailTemplate?.Id;

            Model.NotifyCustomerIfItemShippingWasSavedEmailTemplateId = NotifyCustomerIfItemShippingWasSavedEmailTemplate?.Id;

            Model.AutoApproveDropshipInvoicesEmailTemplateId = AutoApproveDropshipInvoicesEmailTemplate?.Id;

            // With no workflow settings loaded, the model's workflow list is not touched.
            if (PickOrderWorkflowEventSettings != null)
            {
                Model.PickOrderWorkflowNotificationSettings = PickOrderWorkflowEventSettings
                    .Where(e => !e.IsOthers)
                    .Select(e => new OMS.Models.Shared.Notification.PickOrderWorkflowEventSettingDto
                    {
                        EventType                 = (int)e.EventType,
                        EnableNotification        = e.EnableNotification,
                        AssignedPopup             = e.AssignedPopup,
                        AssignedEmail             = e.AssignedEmail,
                        AssignedSms               = e.AssignedSms,
                        AssignedOnlyIfShortPicked = e.AssignedOnlyIfShortPicked,
                        DocumentCreatorPopup      = e.DocumentCreatorPopup,
                        DocumentCreatorEmail      = e.DocumentCreatorEmail,
                        DocumentCreatorSms        = e.DocumentCreatorSms,
                        DocumentCreatorOnlyIfShortPicked = e.DocumentCreatorOnlyIfShortPicked,
                        SalesRepPopup             = e.SalesRepPopup,
                        SalesRepEmail             = e.SalesRepEmail,
                        SalesRepSms               = e.SalesRepSms,
                        SalesRepOnlyIfShortPicked = e.SalesRepOnlyIfShortPicked,
                        PopupColor                = e.SelectedPopupColor?.ColorHex,
                        PopupTemplateId           = e.PopupTemplateId,
                        EmailTemplateId           = e.EmailTemplateId,
                        SmsTemplateId             = e.SmsTemplateId,
                        UserChannels              = e.UserChannels?.Where(uc => uc.Popup || uc.Email || uc.Sms).Select(uc => new OMS.Models.Shared.Notification.WorkflowEventUserChannelDto
                                                    {
                                                        UserId                   = uc.UserId,
                                                        Popup                    = uc.Popup,
                                                        Email                    = uc.Email,
                                                        Sms                      = uc.Sms,
                                                        OnlyIfShortPicked        = uc.OnlyIfShortPicked,
                                                    }).ToList(),
                        ExternalEmails            = e.ExternalEmails?.Where(x => x != null && !string.IsNullOrWhiteSpace(x.Address))
                                                    .Select(x => new OMS.Models.Shared.Notification.ExternalRecipientDto
                                                    {
                                                        Address           = x.Address.Trim(),
                                                        OnlyIfShortPicked = x.OnlyIfShortPicked
                                                    }).ToList(),
                        ExternalPhones            = e.ExternalPhones?.Where(x => x != null && !string.IsNullOrWhiteSpace(x.Address))
                                                    .Select(x => new OMS.Models.Shared.Notification.ExternalRecipientDto
                                                    {
                                                        Address           = x.Address.Trim(),
                                                        OnlyIfShortPicked = x.OnlyIfShortPicked
                                                    }).ToList(),
                    }).ToList();
            }
        }

        /// <summary>
        /// Appends one empty recipient row, creating the list first if it is still null.
        /// </summary>
        private void AddUserToNotifySalesRepChangedItemRateOnSaleOrder()
        {
            if (UsersToNotifySalesRepChangedItemRateOnSaleOrder == null)
            {
                UsersToNotifySalesRepChangedItemRateOnSaleOrder = [];
            }

            // The row is resolved through DependencyLocatorBase. It is then given this view model
            // as its parent before being added.
            var usersToNotify = DependencyLocatorBase.Initialize<UserToNotifyViewModel>();
            usersToNotify.ParentViewModel = this;
            UsersToNotifySalesRepChangedItemRateOnSaleOrder.Add(usersToNotify);
            // Runs after the list changes, because CanSaveNotifications depends on how many rows
            // there are and whether they are valid.
            RaiseCanExecuteChanged();
        }

        private void RemoveUserToNotifySalesRepChangedItemRateOnSaleOrder(UserToNotifyViewModel user)
        {
            // Removal is by reference. If the row is not in the list, Remove returns false and the
            // list is unchanged, but the refresh below still runs.
            UsersToNotifySalesRepChangedItemRateOnSaleOrder.Remove(user);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Follows the same steps as the sales rep rate-change list: create the list if needed, add
        /// a parented row, then refresh.
        /// </summary>
        private void AddUserToNotifySaleOrderOnHold()
        {
            if (UsersToNotifySaleOrderOnHold == null)
            {
                UsersToNotifySaleOrderOnHold = [];
            }

            var usersToNotify = DependencyLocatorBase.Initialize<UserToNotifyViewModel>();
            usersToNotify.ParentViewModel = this;
            UsersToNotifySaleOrderOnHold.Add(usersToNotify);
            RaiseCanExecuteChanged();
        }

        private void RemoveUserToNotifySaleOrderOnHold(UserToNotifyViewModel user)
        {
            UsersToNotifySaleOrderOnHold.Remove(user);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Follows the same add-and-refresh steps for the open purchase order expected-date
        /// notification.
        /// </summary>
        private void AddUserToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO()
        {
            if (UsersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO == null)
            {
                UsersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO = [];
            }

            var usersToNotify = DependencyLocatorBase.Initialize<UserToNotifyViewModel>();
            usersToNotify.ParentViewModel = this;
            UsersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO.Add(usersToNotify);
            RaiseCanExecuteChanged();
        }

        private void RemoveUserToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO(UserToNotifyViewModel user)
        {
            UsersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO.Remove(user);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Loads one page of users matching the search text. Returns true when that page held at
        /// least one user, so an empty page tells the caller there is nothing more to load.
        /// </summary>
        private async Task<bool> SearchUsers(SearchFilterModel filter)
        {
            // Copies the name text, ordering and paging values from the generic search filter onto
            // a user-specific filter.
            var userFilter = new UserFilter
                             {
                                 Name = filter.Search,
                                 OrderBy = filter.OrderBy,
                                 OrderDirection = filter.OrderDirection,
                                 Skip = filter.Skip,
                                 Take = filter.Take
                             };

            var result = await _userService.SearchDto(userFilter);

            // Skip of zero means a new search, so the list is replaced rather than added to. For
            // example, Skip 0 and Take 20 replaces Users, and Skip 20 appends the second page.
            if (filter.Skip == 0)
            {
                Users = [..result];
            }
            else
            {
                Users.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Pages through email templates of the Email type that belong to the CompanySettings
        /// business object type, using the same replace-or-append rule.
        /// </summary>
        private async Task<bool> SearchEmailTemplates(SearchFilterModel filter)
        {
            // The name part of the search filter is converted into an EmailTemplateFilter. The
            // restrictions set below are then applied to that converted filter.
            var filterModel = filter.GetNameFilter().GetFilter<EmailTemplateFilter>();
            filterModel.OrderTypes = [BusinessObjectType.CompanySettings];
            filterModel.Type = EmailTemplateType.Email;
            var emailTemplates = await _emailTemplateService.Search(filterModel);

            // Uses the Skip value of the converted filter to decide between replacing and
            // appending.
            if (filterModel.Skip == 0)
            {
                EmailTemplates = [.. emailTemplates];
            }
            else
            {
                EmailTemplates.AddRange(emailTemplates);
            }

            return emailTemplates.Any();
        }
        /// <summary>
        /// Like SearchEmailTemplates, but limited to MailboxRelatedActivity templates. The template
        /// type comes from the caller instead of being fixed to Email.
        /// </summary>
        private async Task<bool> SearchReminderEmailTemplates(SearchFilterModel filter, EmailTemplateType type)
        {
            var filterModel = filter.GetNameFilter().GetFilter<EmailTemplateFilter>();
            filterModel.OrderTypes = [BusinessObjectType.MailboxRelatedActivity];
            filterModel.Type = type;
            var emailTemplates = await _emailTemplateService.Search(filterModel);

            if (filterModel.Skip == 0)
            {
                // A first page replaces ReminderEmailTemplates, so results from an earlier type do
                // not mix with this one.
                ReminderEmailTemplates = [.. emailTemplates];
            }
            else
            {
                ReminderEmailTemplates.AddRange(emailTemplates);
            }

            return emailTemplates.Any();
        }
        /// <summary>
        /// Searches lead notification email templates.
        /// </summary>
        private async Task<bool> SearchLeadEmailTemplates(SearchFilterModel filter)
        {
            // E-mail templates for payment by link are used for this lookup.
            var filterModel = filter.GetNameFilter().GetFilter<EmailTemplateFilter>();
            // Only Email-type templates for the PaymentByLink business object type are returned.
            filterModel.OrderTypes = [BusinessObjectType.PaymentByLink];
            filterModel.Type = EmailTemplateType.Email;
            var emailTemplates = await _emailTemplateService.Search(filterModel);

            if (filterModel.Skip == 0)
            {
                // A first page replaces LeadEmailTemplates, and later pages are appended. The
                // return value is true only when this page found templates.
                LeadEmailTemplates = [.. emailTemplates];
            }
            else
            {
                LeadEmailTemplates.AddRange(emailTemplates);
            }

            return emailTemplates.Any();
        }
}
