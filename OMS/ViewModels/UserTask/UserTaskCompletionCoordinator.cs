using MireDex.Client.Utils;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.UserTask;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.UserControls.UserTasks;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Helpers.Interfaces;
using NextStepMode = OMS.Shared.Common.Enums.NextStepMode;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.UserTask;
using Dictionary = OMS.Resources.Dictionary;

/// <summary>
/// Completes user tasks that were created by a document tag, letting the user
/// pick the next tags when the tag's workflow asks for it.
/// </summary>
public class UserTaskCompletionCoordinator
{
    private readonly DocumentTagService _documentTagService;
    private readonly DocumentTagGroupService _documentTagGroupService;
    private readonly UserTaskService _userTaskService;
    private readonly ViewParams _viewParams;
    private readonly Messenger _messenger;
    private readonly ISendNotificationManager _notification;

    public UserTaskCompletionCoordinator(
        DocumentTagService documentTagService,
        DocumentTagGroupService documentTagGroupService,
        UserTaskService userTaskService,
        ViewParams viewParams,
        Messenger messenger,
        ISendNotificationManager notification)
    {
        _documentTagService = documentTagService;
        _documentTagGroupService = documentTagGroupService;
        _userTaskService = userTaskService;
        _viewParams = viewParams;
        _messenger = messenger;
        _notification = notification;
    }

    /// <summary>
    /// Completes the task through its source tag's workflow. Tasks without a source tag,
    /// or whose tag or permanent tag group cannot be found, return Handled=false so the
    /// caller runs the default completion flow. Auto-advancing tags are submitted without
    /// the picker; otherwise the user picks the next tags from the allowed ones, or from
    /// all other active tags when none are listed.
    /// </summary>
    public async Task<CompleteTransitionOutcome> TryCompleteWithTransition(UserTaskModel task)
    {
        // No id or no source tag means this flow does not apply; the default outcome lets the
        // caller run its own completion.
        if (task?.Id is null || task.CreatedByDocumentTagId is null)
            return new CompleteTransitionOutcome();

        DocumentTagDto sourceTag;

        try
        {
            sourceTag = await _documentTagService.Get(task.CreatedByDocumentTagId.Value);

            if (sourceTag is null)
                return new CompleteTransitionOutcome();

            var groups = await _documentTagGroupService.GetAll(sourceTag.BusinessObjectType);

            // Only tags in a Permanent group of the same business object type use this workflow;
            // an ungrouped tag or missing group falls back to the default flow.
            if (!sourceTag.GroupId.HasValue || !groups.Any(g =>
                    g.Id == sourceTag.GroupId && g.Mode == DocumentTagGroupMode.Permanent))
                return new CompleteTransitionOutcome();

            // Auto-advance: submit an empty selection instead of opening the picker.
            if (sourceTag.NextStepMode == NextStepMode.AutoAdvance)
                return await Submit(new CompleteUserTaskWithTransitionModel
                {
                    UserTaskId = task.Id.Value,
                    NextTags = new List<NextTagSelectionModel>()
                });

            var definitions = await _documentTagService.GetAll(sourceTag.BusinessObjectType);
            var allowed = sourceTag.AllowedNextTagIds ?? new List<long>();

            // An explicit allowed list wins even for inactive tags; an empty or null list offers
            // every other active tag, excluding the source tag itself.
            var candidates = allowed.Count > 0
                ? definitions.Where(t => t.Id.HasValue && allowed.Contains(t.Id.Value)).ToList()
                : definitions
                    .Where(t => t.Id != sourceTag.Id && !t.Inactive)
                    .ToList();

            var inputModel = new CompleteTaskTransitionInputModel
            {
                UserTaskId = task.Id.Value,
                TaskName = task.Name,
                OriginalTagName = sourceTag.Name,
                RequiredNext = sourceTag.NextStepMode == NextStepMode.Required,
                CandidateTags = candidates,
                DocumentNumber = task.TaskEntity?.Name
            };

            // The dialog reads its input from the shared view params, so this must be set before
            // ShowDialog.
            _viewParams["InputModel"] = inputModel;
            var selection = await new DialogControl<CompleteUserTaskWithTransitionModel>(typeof(CompleteTaskTransitionDialog))
                .ShowDialog();

            // A cancelled dialog counts as handled, so the caller must not fall back to the
            // default completion.
            if (selection is null)
                return new CompleteTransitionOutcome { Handled = true, Completed = false };

            return await Submit(selection);
        }
        catch
        {
            _notification.Error(Dictionary.m_failedToLoadTagWorkflowData);
            return new CompleteTransitionOutcome { Handled = true, Completed = false };
        }
    }

    private async Task<CompleteTransitionOutcome> Submit(CompleteUserTaskWithTransitionModel model)
    {
        try
        {
            var result = await _userTaskService.CompleteWithTransition(model);
            // A null result is treated as a failed completion, like an exception.
            if (result is null)
            {
                _notification.Error(Dictionary.m_failedToCompleteTask);
                return new CompleteTransitionOutcome { Handled = true, Completed = false };
            }

            // Ask open views to reload so the completed task and its follow-ups show up.
            _messenger.Send(
                Utils.Helpers.Messenger.EventMessageTypes.ReloadCollectionAndSetFocus,
                true);

            // Reached only after the reload request, so Completed=true implies lists were told to
            // refresh.
            return new CompleteTransitionOutcome { Handled = true, Completed = true };
        }
        catch
        {
            _notification.Error(Dictionary.m_failedToCompleteTask);
            return new CompleteTransitionOutcome { Handled = true, Completed = false };
        }
    }
}
