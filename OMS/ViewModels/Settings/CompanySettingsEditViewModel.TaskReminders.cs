/*
 * Edits the reminder schedule and message templates of the selected user-task workflow event in
 * the company settings editor. Adding an offset requires a recurring event with fewer than five
 * offsets and a valid amount and unit. The new offset is appended, the schedule helper reorders
 * the list, and the add form closes. Removing an offset snapshots the selections first so they can
 * be reapplied after the list changes. The three template searches share one paging routine, and
 * the three edit actions share one dialog routine that passes parameters through ViewParams.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Domain.Models.Contact;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Notification;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShippingSettings;
using OMS.Models.Shared.StoreAllocateSettings;
using OMS.Models.Shared.User;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Notification;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Providers.Smtp;
using OMS.Shared.Common.Providers.Smtp.Authorization.Google;
using OMS.Shared.Common.Providers.Smtp.Authorization.Microsoft365;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Settings.Notifications.Helpers;
using OMS.ViewModels.Settings.OutgoingEmails.Models;
using OMS.ViewModels.UnitOfMeasure;
using OMS.Models.Shared.TransferOrder;
using OMS.Models.Shared.WorkOrder;
using OMS.Quoting.Models;
using OMS.UnitOfMeasure.Models;

namespace OMS.ViewModels.Settings;
public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
{
    #region Properties

    #region User-Task Reminder Add Flow

    private void AddUserTaskReminderOffset()
    {
        var selected = SelectedUserTaskWorkflowEvent;
        if (selected?.ReminderSchedule == null || !selected.IsRecurringEvent)
            return;
        // Caps the schedule at five offsets; with five already present the call returns without
        // change.
        if (selected.ReminderSchedule.Count >= 5)
            return;
        // Validity is checked again here because the command's can-execute state may be stale when
        // the call runs.
        if (!Notifications.Helpers.ReminderScheduleHelper.IsValidOffset(NewReminderOffsetAmount, NewReminderOffsetUnit))
            return;
        var model = new Notifications.ReminderOffsetModel
        {
            Amount = NewReminderOffsetAmount,
            Unit = NewReminderOffsetUnit,
            IsBefore = NewReminderOffsetIsBefore
        };
        selected.ReminderSchedule.Add(model);
        // Reorders right after the append, so the new offset takes its sorted place instead of
        // staying last.
        Notifications.Helpers.ReminderScheduleHelper.SortAndRemapSelections(selected);
        IsAddingUserTaskReminderOffset = false;
        // The start-add command is told to re-query its state because the offset count has
        // changed.
        StartAddUserTaskReminderOffsetCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Checks only the amount and unit, not the recurring flag or the five-offset cap, so the
    /// command can be enabled while the add still returns early.
    /// </summary>
    private bool CanAddUserTaskReminderOffset()
    {
        return Notifications.Helpers.ReminderScheduleHelper.IsValidOffset(NewReminderOffsetAmount, NewReminderOffsetUnit);
    }

    private void RemoveUserTaskReminderOffset(Notifications.ReminderOffsetModel offset)
    {
        var selected = SelectedUserTaskWorkflowEvent;
        if (selected?.ReminderSchedule == null || offset == null)
            return;
        // The snapshot is taken before removal so the helper can map the saved selections onto the
        // shortened list.
        var snapshot = Notifications.Helpers.ReminderScheduleHelper.SnapshotSelectedOffsets(selected);
        selected.ReminderSchedule.Remove(offset);
        Notifications.Helpers.ReminderScheduleHelper.ApplyScheduleOrder(selected, snapshot);
        StartAddUserTaskReminderOffsetCommand.RaiseCanExecuteChanged();
    }

    private Task<bool> SearchUserTaskWorkflowPopupTemplates(SearchFilterModel filter)
    {
        return SearchUserTaskWorkflowTemplates(filter, EmailTemplateType.Popup, list => UserTaskWorkflowPopupTemplates = list, () => UserTaskWorkflowPopupTemplates);
    }

    private Task<bool> SearchUserTaskWorkflowEmailTemplates(SearchFilterModel filter)
    {
        return SearchUserTaskWorkflowTemplates(filter, EmailTemplateType.Email, list => UserTaskWorkflowEmailTemplates = list, () => UserTaskWorkflowEmailTemplates);
    }

    private Task<bool> SearchUserTaskWorkflowSmsTemplates(SearchFilterModel filter)
    {
        return SearchUserTaskWorkflowTemplates(filter, EmailTemplateType.Sms, list => UserTaskWorkflowSmsTemplates = list, () => UserTaskWorkflowSmsTemplates);
    }

    /// <summary>
    /// A Skip of 0 is the first page and replaces the whole collection; later pages are appended.
    /// Returns true only when this page held items. If no collection exists yet, a later page is
    /// dropped by the null-conditional call.
    /// </summary>
    private async Task<bool> SearchUserTaskWorkflowTemplates(SearchFilterModel filter, EmailTemplateType type, Action<ObservableRangeCollection<EmailTemplateDto>> setter, Func<ObservableRangeCollection<EmailTemplateDto>> getter)
    {
        var list = await _emailTemplateService.Search(filter, BusinessObjectType.TaskType, type: type);
        if (filter.Skip == 0)
            setter(new ObservableRangeCollection<EmailTemplateDto>(list));
        else
            getter()?.AddRange(list);
        return list.Count > 0;
    }

    private void EditUserTaskPopupTemplate()
    {
        // The lambda reads SelectedUserTaskWorkflowEvent only after the dialog closes, which is
        // after the shared method's null check.
        EditUserTaskWorkflowTemplate(SelectedUserTaskWorkflowEvent?.PopupTemplate, EmailTemplateType.Popup, dto => SelectedUserTaskWorkflowEvent.PopupTemplate = dto);
    }

    private void EditUserTaskEmailTemplate()
    {
        EditUserTaskWorkflowTemplate(SelectedUserTaskWorkflowEvent?.EmailTemplate, EmailTemplateType.Email, dto => SelectedUserTaskWorkflowEvent.EmailTemplate = dto);
    }

    private void EditUserTaskSmsTemplate()
    {
        EditUserTaskWorkflowTemplate(SelectedUserTaskWorkflowEvent?.SmsTemplate, EmailTemplateType.Sms, dto => SelectedUserTaskWorkflowEvent.SmsTemplate = dto);
    }
    /// <summary>
    /// An existing template is opened by its Id. Otherwise Id is cleared and the task-type input
    /// model is passed, so the dialog opens for a new template.
    /// </summary>
    private void EditUserTaskWorkflowTemplate(EmailTemplateDto current, EmailTemplateType channel, Action<EmailTemplateDto> onSelected)
    {
        if (SelectedUserTaskWorkflowEvent == null)
            return;
        if (current?.Id != null)
            ViewParams[nameof(BaseDto.Id)] = current.Id;
        else
        {
            ViewParams["Id"] = null;
            ViewParams["InputModel"] = BusinessObjectType.TaskType;
        }

        // The channel is set in both branches, so the dialog always knows which template kind it
        // edits.
        ViewParams["WorkflowChannelType"] = channel;

        var result = _navigationExplorer.ShowEmailTemplateEditDialog();

        // A dialog closed without a template output leaves the event's template unchanged.
        if (!result.HasOutputResult<EmailTemplateDto>())
            return;

        var dto = result.GetOutputResult<EmailTemplateDto>();
        onSelected(dto);
    }

    #endregion

    #endregion
}
