/*
 * Turns the company's saved user-task notification settings into editable rows for three fixed
 * event types, edits each row's external recipients and reminder-offset entry state, and writes
 * the rows back to the DTO on save. InitializeInternalUserTaskNotifications must run first: it
 * sets SelectedUserTaskWorkflowEvent, which every add and remove command acts on, and without it
 * MapSaveModelUserTaskNotifications leaves the model untouched. Per-user channels are built from
 * NotifyUserAfterPayingByLinkUsers, so that list has to be loaded before initialization or each
 * row gets no user channels. Users pick reminders by position in the row's reminder schedule, and
 * ReminderScheduleHelper keeps those positions in step with the schedule.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.RegularExpressions;
using OMS.Domain.Extensions;
using OMS.Domain.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Notification;
using OMS.Models.Shared.Settings;
using OMS.Remote;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Settings.Notifications;
using OMS.ViewModels.Settings.Notifications.Helpers;
using OMS.View.Core.Helpers;
using EmailTemplateService = OMS.Remote.Services.Dictionaries.EmailTemplateService;

namespace OMS.ViewModels.Settings;

public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
{
    #region UserTask Workflow Event Notifications

    /// <summary>
    /// Initializes UserTask notification UI models from current model values.
    /// Loads popup, email and SMS templates into each event setting by their ids.
    /// </summary>
    public async Task InitializeInternalUserTaskNotifications()
    {
        // The palette is loaded first because each row's SelectedPopupColor is looked up in it
        // below.
        UserTaskPopupColors = new ObservableCollection<ColorModel>(
            OMS.View.Core.Helpers.ColorsHelper.GetNotificationPopupColors());

        // ToDictionary throws if the saved list holds two entries with the same EventType. Saved
        // entries whose type is not one of the three defaults are never read, and the save path
        // later replaces the whole list, so those entries are lost.
        var savedByType = (Model.UserTaskNotificationEventSettings ?? new List<UserTaskWorkflowEventSettingDto>())
            .ToDictionary(s => s.EventType);

        // Row order follows this array, and the first entry becomes the selected row after
        // loading.
        UserTaskNotificationEventType[] defaultEvents =
        {
            UserTaskNotificationEventType.TaskAssigned,
            UserTaskNotificationEventType.UserTaskWorkflowEventIsUpcoming,
            UserTaskNotificationEventType.TaskReminder,
        };

        var list = new List<UserTaskWorkflowEventSettingModel>(defaultEvents.Length);
        foreach (var eventType in defaultEvents)
        {
            // The defaults only apply when the saved color or icon is null or empty.
            var (defaultColor, defaultIcon) = UserTaskNotificationDefaults.Get(eventType);
            // When nothing is saved for this type, saved stays null and every ?? below supplies a
            // first-time default.
            savedByType.TryGetValue(eventType, out var saved);
            // The schedule is built before the user channels because each channel's reminder
            // selections are derived from it.
            var reminderSchedule = (saved?.ReminderSchedule ?? new List<ReminderOffsetDto>())
                .Select(o => new ReminderOffsetModel
                {
                    Amount = o.Amount,
                    Unit = o.Unit,
                    IsBefore = o.IsBefore,
                })
                .ToList();

            var userChannels = BuildUserTaskUserChannels(saved?.UserChannels, reminderSchedule);

            // With no saved entry, TaskAssigned and UserTaskWorkflowEventIsUpcoming start enabled
            // and TaskReminder starts disabled. In-app starts on, and every other channel and role
            // flag starts off. Blank external addresses are dropped, and OnlyIfShortPicked is
            // always reset to false.
            var row = new UserTaskWorkflowEventSettingModel
            {
                EventType = eventType,
                DisplayName = eventType.GetDescription(),
                Enabled = saved?.Enabled ?? eventType != UserTaskNotificationEventType.TaskReminder,
                InAppEnabled = saved?.InAppEnabled ?? true,
                EmailEnabled = saved?.EmailEnabled ?? false,
                SmsEnabled = saved?.SmsEnabled ?? false,
                PopupTemplateId = saved?.PopupTemplateId,
                EmailTemplateId = saved?.EmailTemplateId,
                SmsTemplateId = saved?.SmsTemplateId,
                PopupColor = string.IsNullOrEmpty(saved?.PopupColor) ? defaultColor : saved.PopupColor,
                IconKey = string.IsNullOrEmpty(saved?.IconKey) ? defaultIcon : saved.IconKey,
                TaskAssigneePopup = saved?.TaskAssigneePopup ?? false,
                TaskAssigneeEmail = saved?.TaskAssigneeEmail ?? false,
                TaskAssigneeSms = saved?.TaskAssigneeSms ?? false,
                TaskCreatorPopup = saved?.TaskCreatorPopup ?? false,
                TaskCreatorEmail = saved?.TaskCreatorEmail ?? false,
                TaskCreatorSms = saved?.TaskCreatorSms ?? false,
                DocumentSalesRepPopup = saved?.DocumentSalesRepPopup ?? false,
                DocumentSalesRepEmail = saved?.DocumentSalesRepEmail ?? false,
                DocumentSalesRepSms = saved?.DocumentSalesRepSms ?? false,
                UserChannels = new ObservableCollection<WorkflowEventUserChannelModel>(userChannels),
                ReminderSchedule = new ObservableCollection<ReminderOffsetModel>(reminderSchedule),
                ExternalEmails = new ObservableCollection<ExternalRecipientModel>(
                    (saved?.ExternalEmails ?? new List<ExternalRecipientDto>())
                        .Where(x => !string.IsNullOrWhiteSpace(x?.Address))
                        .Select(x => new ExternalRecipientModel
                        {
                            Address = x.Address,
                            OnlyIfShortPicked = false,
                        })),
                ExternalPhones = new ObservableCollection<ExternalRecipientModel>(
                    (saved?.ExternalPhones ?? new List<ExternalRecipientDto>())
                        .Where(x => !string.IsNullOrWhiteSpace(x?.Address))
                        .Select(x => new ExternalRecipientModel
                        {
                            Address = x.Address,
                            OnlyIfShortPicked = false,
                        })),
            };
            // The match ignores letter case. An unknown saved color falls back to the first
            // palette entry for the picker, while PopupColor keeps the saved string.
            row.SelectedPopupColor = UserTaskPopupColors
                .FirstOrDefault(c => string.Equals(c.ColorHex, row.PopupColor, StringComparison.OrdinalIgnoreCase))
                ?? UserTaskPopupColors.FirstOrDefault();
            // Runs on the finished row, after both the schedule and the user channels are in
            // place.
            ReminderScheduleHelper.SortAndRemapSelections(row);
            list.Add(row);
        }

        // The collection and the selection are assigned before any await below, so the rows exist
        // even while their templates are still loading.
        UserTaskWorkflowEventSettings = new ObservableCollection<UserTaskWorkflowEventSettingModel>(list);
        SelectedUserTaskWorkflowEvent = UserTaskWorkflowEventSettings.FirstOrDefault();

        foreach (var row in list)
        {
            // Templates are fetched one after another, and a null id skips the fetch. If a Get
            // call throws, the exception ends the method and templates for later rows stay
            // unloaded.
            if (row.PopupTemplateId is { } popupId)
                row.PopupTemplate = await _emailTemplateService.Get(popupId);
            if (row.EmailTemplateId is { } emailId)
                row.EmailTemplate = await _emailTemplateService.Get(emailId);
            if (row.SmsTemplateId is { } smsId)
                row.SmsTemplate = await _emailTemplateService.Get(smsId);
        }
    }

    /// <summary>
    /// Copies UI model values into Model (CompanySettingsDto) for save.
    /// </summary>
    public void MapSaveModelUserTaskNotifications()
    {
        // Returns before initialization has run, leaving whatever list the model was loaded with.
        if (UserTaskWorkflowEventSettings == null) return;

        // Replaces the entire list with one DTO per row. User channels with no popup, email, SMS
        // or selected reminder are left out; loading rebuilds them with every flag false, so
        // nothing is lost. Selected reminder indexes are saved in ascending order, so selections
        // at positions 2 and 0 are stored as [0, 2]. External addresses are trimmed here but not
        // on load, blank ones are dropped, and OnlyIfShortPicked is always written as false.
        Model.UserTaskNotificationEventSettings = UserTaskWorkflowEventSettings.Select(e => new UserTaskWorkflowEventSettingDto
        {
            EventType = e.EventType,
            Enabled = e.Enabled,
            InAppEnabled = e.InAppEnabled,
            EmailEnabled = e.EmailEnabled,
            SmsEnabled = e.SmsEnabled,
            PopupTemplateId = e.PopupTemplateId,
            EmailTemplateId = e.EmailTemplateId,
            SmsTemplateId = e.SmsTemplateId,
            PopupColor = e.PopupColor,
            IconKey = e.IconKey,
            TaskAssigneePopup = e.TaskAssigneePopup,
            TaskAssigneeEmail = e.TaskAssigneeEmail,
            TaskAssigneeSms = e.TaskAssigneeSms,
            TaskCreatorPopup = e.TaskCreatorPopup,
            TaskCreatorEmail = e.TaskCreatorEmail,
            TaskCreatorSms = e.TaskCreatorSms,
            DocumentSalesRepPopup = e.DocumentSalesRepPopup,
            DocumentSalesRepEmail = e.DocumentSalesRepEmail,
            DocumentSalesRepSms = e.DocumentSalesRepSms,
            UserChannels = e.UserChannels?
                .Where(uc => uc.Popup || uc.Email || uc.Sms || (uc.ReminderIndexSelections?.Any(s => s.IsSelected) == true))
                .Select(uc => new WorkflowEventUserChannelDto
                {
                    UserId = uc.UserId,
                    Popup = uc.Popup,
                    Email = uc.Email,
                    Sms = uc.Sms,
                    SelectedReminderIndexes = uc.ReminderIndexSelections?
                        .Where(s => s.IsSelected)
                        .Select(s => s.OffsetIndex)
                        .OrderBy(i => i)
                        .ToList() ?? new List<int>(),
                    OnlyIfShortPicked = false,
                })
                .ToList() ?? new List<WorkflowEventUserChannelDto>(),
            ReminderSchedule = e.ReminderSchedule?
                .Select(r => new ReminderOffsetDto
                {
                    Amount = r.Amount,
                    Unit = r.Unit,
                    IsBefore = r.IsBefore,
                })
                .ToList() ?? new List<ReminderOffsetDto>(),
            ExternalEmails = e.ExternalEmails?
                .Where(x => !string.IsNullOrWhiteSpace(x?.Address))
                .Select(x => new ExternalRecipientDto
                {
                    Address = x.Address.Trim(),
                    OnlyIfShortPicked = false,
                })
                .ToList() ?? new List<ExternalRecipientDto>(),
            ExternalPhones = e.ExternalPhones?
                .Where(x => !string.IsNullOrWhiteSpace(x?.Address))
                .Select(x => new ExternalRecipientDto
                {
                    Address = x.Address.Trim(),
                    OnlyIfShortPicked = false,
                })
                .ToList() ?? new List<ExternalRecipientDto>(),
        }).ToList();
    }

    /// <summary>
    /// Produces one channel per user in NotifyUserAfterPayingByLinkUsers, or an empty list when
    /// that list is null. Saved channels for users who are no longer listed are dropped.
    /// </summary>
    private IList<WorkflowEventUserChannelModel> BuildUserTaskUserChannels(
        IList<WorkflowEventUserChannelDto> savedChannels,
        IList<ReminderOffsetModel> schedule)
    {
        if (NotifyUserAfterPayingByLinkUsers == null)
            return new List<WorkflowEventUserChannelModel>();

        return NotifyUserAfterPayingByLinkUsers.Select(user =>
        {
            // If several saved channels share a UserId, only the first is used.
            var saved = savedChannels?.FirstOrDefault(sc => sc.UserId == user.Id);
            var selectedIndexes = saved?.SelectedReminderIndexes ?? new List<int>();
            // user.Id!.Value throws InvalidOperationException for a user whose Id is null.
            var wuc = new WorkflowEventUserChannelModel
            {
                UserId = user.Id!.Value,
                UserName = user.UserName,
                UserEmail = user.Email,
                UserPhone = user.Phone,
                Popup = saved?.Popup ?? false,
                Email = saved?.Email ?? false,
                Sms = saved?.Sms ?? false,
                ReminderIndexSelections = new ObservableCollection<ReminderIndexSelectionModel>()
            };
            // Fills ReminderIndexSelections from the schedule and the saved positions, so the
            // collection created empty above is only a starting point.
            ReminderScheduleHelper.RebuildIndexSelections(wuc, schedule, selectedIndexes);
            return wuc;
        }).ToList();
    }


    /// <summary>
    /// The input is trimmed and compared with existing addresses ignoring case. A duplicate is not
    /// added, but the input is still cleared and add mode still closes.
    /// </summary>
    private void AddUserTaskExternalEmail()
    {
        var email = NewUserTaskExternalEmail?.Trim();
        if (string.IsNullOrWhiteSpace(email) || SelectedUserTaskWorkflowEvent?.ExternalEmails == null)
            return;

        if (!SelectedUserTaskWorkflowEvent.ExternalEmails.Any(x => string.Equals(x.Address, email, StringComparison.OrdinalIgnoreCase)))
            SelectedUserTaskWorkflowEvent.ExternalEmails.Add(new ExternalRecipientModel
            {
                Address = email
            });

        NewUserTaskExternalEmail = string.Empty;
        IsAddingUserTaskExternalEmail = false;
    }

    private bool CanAddUserTaskExternalEmail()
    {
        if (string.IsNullOrWhiteSpace(NewUserTaskExternalEmail))
            return false;

        var pattern = @"(?i)^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)+)(?<!\.)@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";
        return Regex.IsMatch(NewUserTaskExternalEmail.Trim(), pattern);
    }

    /// <summary>
    /// Removal is by reference from the selected row; a null recipient or a missing row does
    /// nothing.
    /// </summary>
    private void RemoveUserTaskExternalEmail(ExternalRecipientModel recipient)
    {
        if (recipient == null)
            return;

        SelectedUserTaskWorkflowEvent?.ExternalEmails?.Remove(recipient);
    }

    /// <summary>
    /// The input is cleared when add mode opens so that an earlier draft does not reappear.
    /// </summary>
    private void StartAddUserTaskExternalEmail()
    {
        NewUserTaskExternalEmail = string.Empty;
        IsAddingUserTaskExternalEmail = true;
    }

    private void CancelAddUserTaskExternalEmail()
    {
        NewUserTaskExternalEmail = string.Empty;
        IsAddingUserTaskExternalEmail = false;
    }

    /// <summary>
    /// Works the same way as adding an email: trimmed, a case-insensitive duplicate check, then
    /// input reset and add mode closed.
    /// </summary>
    private void AddUserTaskExternalPhone()
    {
        var phone = NewUserTaskExternalPhone?.Trim();
        if (string.IsNullOrWhiteSpace(phone) || SelectedUserTaskWorkflowEvent?.ExternalPhones == null)
            return;

        if (!SelectedUserTaskWorkflowEvent.ExternalPhones.Any(x => string.Equals(x.Address, phone, StringComparison.OrdinalIgnoreCase)))
            SelectedUserTaskWorkflowEvent.ExternalPhones.Add(new ExternalRecipientModel
            {
                Address = phone
            });

        NewUserTaskExternalPhone = string.Empty;
        IsAddingUserTaskExternalPhone = false;
    }

    /// <summary>
    /// Unlike email, a phone number gets no format check; any non-blank text enables adding.
    /// </summary>
    private bool CanAddUserTaskExternalPhone()
    {
        return !string.IsNullOrWhiteSpace(NewUserTaskExternalPhone);
    }

    /// <summary>
    /// Removes by reference and ignores a null recipient or a missing row.
    /// </summary>
    private void RemoveUserTaskExternalPhone(ExternalRecipientModel recipient)
    {
        if (recipient == null)
            return;

        SelectedUserTaskWorkflowEvent?.ExternalPhones?.Remove(recipient);
    }

    private void StartAddUserTaskExternalPhone()
    {
        NewUserTaskExternalPhone = string.Empty;
        IsAddingUserTaskExternalPhone = true;
    }

    private void CancelAddUserTaskExternalPhone()
    {
        NewUserTaskExternalPhone = string.Empty;
        IsAddingUserTaskExternalPhone = false;
    }



    /// <summary>
    /// The entry form starts as one day before.
    /// </summary>
    private void StartAddUserTaskReminderOffset()
    {
        NewReminderOffsetAmount = 1;
        NewReminderOffsetUnit = ReminderTimeUnit.Days;
        NewReminderOffsetIsBefore = true;
        IsAddingUserTaskReminderOffset = true;
    }

    /// <summary>
    /// Adding offsets is allowed only for recurring events and only while the schedule holds fewer
    /// than five entries; a null schedule counts as zero.
    /// </summary>
    private bool CanStartAddUserTaskReminderOffset()
    {
        if (SelectedUserTaskWorkflowEvent is not { IsRecurringEvent: true })
            return false;

        return (SelectedUserTaskWorkflowEvent.ReminderSchedule?.Count ?? 0) < 5;
    }


    /// <summary>
    /// Only closes the form; the amount, unit and direction fields are left as they are, and
    /// StartAddUserTaskReminderOffset resets them the next time the form opens.
    /// </summary>
    private void CancelAddUserTaskReminderOffset()
    {
        IsAddingUserTaskReminderOffset = false;
    }


    #endregion
}
