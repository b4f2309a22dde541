/*
 * Assigns document tags and attention-needed reasons to single documents and items, either through
 * a server call alone or by opening a modal dialog first. Dialog input is written into the shared
 * view parameters under keys such as "InputModel", "Id" and "InputParameter" just before the
 * dialog is shown, so each call overwrites what earlier calls left there. Server work goes through
 * the workflow and reason services, each call wrapped in ShowLoading with the caller's wait
 * callback. Outcomes reach the caller through the callbacks it passes in, through return values,
 * or through messages sent by the messenger.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.DocumentTags;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.View.Core.Controls.Dialog;
using OMS.UserControls.DocumentTags.Dialogs;
using OMS.UserControls.Dialogs;
using OMS.Resources;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace OMS.ViewModels.DocumentTags;
using Dictionary = OMS.Resources.Dictionary;

/// <summary>
/// Facade over document-tag and attention-needed workflows. Wraps
/// <see cref="DocumentTagWorkflowService"/>, <see cref="AttentionNeededReasonService"/>,
/// <see cref="DialogControl{TControlModel}"/>, and <see cref="Messenger"/> when opening dialogs and
/// posting related messages.
/// </summary>
public class DocumentTagAttentionController
{
    private readonly DocumentTagWorkflowService _documentTagWorkflowService;
    private readonly AttentionNeededReasonService _attentionNeededReasonService;
    private readonly MessageDialog _messageDialog;
    /// <summary>
    /// Shared with other code: the keys written here stay set after a method returns, and the next
    /// dialog-opening call replaces them.
    /// </summary>
    private readonly ViewParams _viewParams;
    private readonly Messenger _messenger;

    public DocumentTagAttentionController(
        DocumentTagWorkflowService documentTagWorkflowService,
        AttentionNeededReasonService attentionNeededReasonService,
        MessageDialog messageDialog,
        ViewParams viewParams,
        Messenger messenger)
    {
        _documentTagWorkflowService = documentTagWorkflowService;
        _attentionNeededReasonService = attentionNeededReasonService;
        _messageDialog = messageDialog;
        _viewParams = viewParams;
        _messenger = messenger;
    }

    /// <summary>
    /// Applies a tag picked from an autocomplete editor: default tag (no id) assigns without dialog;
    /// named tags open <see cref="AssignDocumentTagDialog"/>.
    /// </summary>
    public async Task ConfirmTagSelectionViaDialog(
        BusinessObjectType documentType,
        long entityId,
        string entityNumber,
        DocumentTagDto picked,
        Func<Task> onCancelled,
        Action<long?, string, string> onTagApplied,
        Action onModelChanged,
        Action<bool> wait,
        Func<AssignDocumentTagDialogResult, Task<bool>> onResultIntercept = null,
        DateTime? existingRequestedPickupDate = null,
        Action<DateTime?> onRequestedPickupDateApplied = null)
    {
        // A null pick and a pick with no id are both handled as the default tag, which is assigned
        // at once with no dialog.
        if (picked?.Id == null)
        {
            // Loads the tasks linked to this one document, so the user can be asked whether to
            // complete them along with the tag change.
            var loadedTasks = await _documentTagWorkflowService
                .LoadLinkedTagTasks(new LoadLinkedTagTasksModel
                {
                    Ids = new List<long> { entityId },
                    EntityType = documentType
                })
                .ShowLoading(wait);

            var clearLinkedTasks = false;
            // With no linked tasks there is no question, and clearLinkedTasks stays false.
            if (loadedTasks.Count > 0)
            {
                // Singular or plural wording by count: one task uses m_completeRelatedTask, and
                // three use m_completeRelatedTasks.
                var confirmText = loadedTasks.Count == 1
                    ? Dictionary.m_completeRelatedTask
                    : Dictionary.m_completeRelatedTasks;
                var confirmResult = _messageDialog.Show(confirmText, MessageType.Question, MessageBoxButton.YesNo);
                clearLinkedTasks = confirmResult == MessageBoxResult.Yes;
            }

            // A null DocumentTagId is what the default pick sends to the server.
            await _documentTagWorkflowService
                .AssignTag(new AssignDocumentTagModel
                {
                    EntityType = documentType,
                    EntityIds = new List<long> { entityId },
                    DocumentTagId = null,
                    CompleteLinkedTasks = clearLinkedTasks
                })
                .ShowLoading(wait);

            // Reports an empty tag (null id, name and color), then signals the model change.
            onTagApplied.Invoke(null, null, null);
            onModelChanged.Invoke();
            return;
        }

        // The dialog opens with the picked tag preselected, and it gets the document number and
        // current pickup date as well.
        _viewParams["InputModel"] = new AssignDocumentTagDialogInputModel
        {
            EntityType = documentType,
            EntityIds = new List<long> { entityId },
            SingleEntityNumber = entityNumber,
            PreselectedTagId = picked.Id,
            ExistingRequestedPickupDate = existingRequestedPickupDate
        };

        var result = await new DialogControl<AssignDocumentTagDialogResult>(typeof(AssignDocumentTagDialog)).ShowDialog();

        // The intercept runs only for a non-null result. When it returns true, nothing further
        // happens: no assignment, no callbacks, and onCancelled is not called.
        if (onResultIntercept != null && result != null && await onResultIntercept(result))
        {
            return;
        }

        // A closed dialog and a result without a tag are treated the same way and go to
        // onCancelled.
        if (result == null || result.Tag == null)
        {
            await onCancelled();
            return;
        }

        // The pickup date is sent every time, but UpdateRequestedPickupDate tells the server
        // whether to apply it.
        await _documentTagWorkflowService
            .AssignTag(new AssignDocumentTagModel
            {
                EntityType = documentType,
                EntityIds = new List<long> { entityId },
                DocumentTagId = result.Tag.Id,
                Task = result.Task,
                CompleteLinkedTasks = result.CompleteLinkedTasks,
                UpdateRequestedPickupDate = result.RequestedPickupDateChanged,
                RequestedPickupDate = result.RequestedPickupDate
            })
            .ShowLoading(wait);

        // The optional date callback runs only when the dialog reports a date change, and it runs
        // before the tag callback.
        if (result.RequestedPickupDateChanged)
        {
            onRequestedPickupDateApplied?.Invoke(result.RequestedPickupDate);
        }

        onTagApplied.Invoke(result.Tag.Id, result.Tag.Name, result.Tag.Color);
        onModelChanged.Invoke();
    }

    /// <summary>
    /// Opens <see cref="AssignDocumentTagDialog"/> for <paramref name="entityId"/> and, if a tag
    /// was confirmed, calls <paramref name="onTagApplied"/> with the selected tag's id, name, and color.
    /// Returns true when a tag was assigned; callers apply whatever post-assign logic they need.
    /// </summary>
    public async Task<bool> ShowAssignTagDialog(
        BusinessObjectType documentType,
        long entityId,
        string entityNumber,
        Action<long?, string, string> onTagApplied,
        Action<bool> wait,
        RoutePickupStage preselectStage = RoutePickupStage.NA,
        DateTime? existingRequestedPickupDate = null,
        Action<DateTime?> onRequestedPickupDateApplied = null)
    {
        // Opens with no preselected tag. The route pickup stage defaults to NA unless the caller
        // passes one.
        _viewParams["InputModel"] = new AssignDocumentTagDialogInputModel
        {
            EntityType = documentType,
            EntityIds = new List<long> { entityId },
            SingleEntityNumber = entityNumber,
            PreselectedTagId = null,
            PreselectedRoutePickupStage = preselectStage,
            ExistingRequestedPickupDate = existingRequestedPickupDate
        };

        var result = await new DialogControl<AssignDocumentTagDialogResult>(typeof(AssignDocumentTagDialog)).ShowDialog();
        // Cancel or no chosen tag returns false without calling the service or any callback.
        if (result?.Tag == null)
        {
            return false;
        }

        // Same assignment request as the dialog path of ConfirmTagSelectionViaDialog.
        await _documentTagWorkflowService
            .AssignTag(new AssignDocumentTagModel
            {
                EntityType = documentType,
                EntityIds = new List<long> { entityId },
                DocumentTagId = result.Tag.Id,
                Task = result.Task,
                CompleteLinkedTasks = result.CompleteLinkedTasks,
                UpdateRequestedPickupDate = result.RequestedPickupDateChanged,
                RequestedPickupDate = result.RequestedPickupDate
            })
            .ShowLoading(wait);

        if (result.RequestedPickupDateChanged)
        {
            onRequestedPickupDateApplied?.Invoke(result.RequestedPickupDate);
        }

        // Unlike ConfirmTagSelectionViaDialog, no model-changed callback is called here. The true
        // return is the caller's signal.
        onTagApplied.Invoke(result.Tag.Id, result.Tag.Name, result.Tag.Color);

        return true;
    }

    /// <summary>
    /// Applies a tag picked in a panel's inline editor to the panel's fields only (the panel saves
    /// it with the order). The default tag (no id) clears the fields; a named tag opens
    /// <see cref="AssignDocumentTagDialog"/> preselected with it, and a cancelled dialog puts the
    /// previous tag back.
    /// </summary>
    public async Task ApplyTagQuick(
        Action<DocumentTagDto> setId,
        Action<DocumentTagDto> setName,
        Action<DocumentTagDto> setColor,
        DocumentTagDto picked,
        DocumentTagDto previous,
        BusinessObjectType documentType)
    {
        // The default pick (null or no id) is applied as is, so the setters must accept null.
        var applied = picked;
        if (picked?.Id != null)
        {
            // An empty EntityIds list names no saved document, and nothing is sent to the server
            // here.
            _viewParams["InputModel"] = new AssignDocumentTagDialogInputModel
            {
                EntityType = documentType,
                EntityIds = new List<long>(),
                PreselectedTagId = picked.Id
            };

            var result = await new DialogControl<AssignDocumentTagDialogResult>(typeof(AssignDocumentTagDialog)).ShowDialog();
            // Cancel falls back to the previous tag: with A set, picking B and cancelling gives A
            // again.
            applied = result?.Tag ?? previous;
        }

        // Every setter gets the same DTO and takes its own field from it.
        setId(applied);
        setName(applied);
        setColor(applied);
    }

    /// <summary>
    /// Applies an attention-needed reason picked in a panel's inline editor to the panel's fields
    /// only (the panel saves it with the order); picking the reason already set changes nothing.
    /// </summary>
    public Task ApplyAttentionNeededQuick(
        Action<AttentionNeededReasonListItemDto> setId,
        Action<AttentionNeededReasonListItemDto> setName,
        Action<AttentionNeededReasonListItemDto> setDescription,
        Action<AttentionNeededReasonListItemDto> onChanged,
        AttentionNeededReasonListItemDto picked,
        AttentionNeededReasonListItemDto previous,
        BusinessObjectType documentType)
    {
        // Ids are compared, including null: two null picks, or picking the reason already set,
        // changes nothing and skips onChanged. The work is synchronous and returns an
        // already-completed task.
        if (picked?.Id == previous?.Id)
        {
            return Task.CompletedTask;
        }

        setId(picked);
        setName(picked);
        setDescription(picked);
        onChanged(picked);
        return Task.CompletedTask;
    }

    public async Task ConfirmAttentionNeededSelectionViaDialog(
        BusinessObjectType documentType,
        long entityId,
        AttentionNeededReasonListItemDto picked,
        Func<Task> onCancelled,
        Action<long?, string, string> onReasonApplied,
        Action onModelChanged,
        Action<bool> wait)
    {
        // Pairs the document id with its type, for both the service call and the dialog.
        var entityIdModel = new IdTypeModel(entityId, documentType);

        // A null pick or a pick with no id clears the attention-needed mark on the server at once,
        // with no dialog.
        if (picked?.Id == null)
        {
            await _attentionNeededReasonService
                .MarkNoAttentionNeeded(entityIdModel)
                .ShowLoading(wait);

            onReasonApplied.Invoke(null, null, null);
            onModelChanged.Invoke();
            return;
        }

        // Both keys are set before the dialog opens: the target document and the preselected
        // reason.
        _viewParams["Id"] = entityIdModel;
        _viewParams["InputModel"] = picked;

        // No service call follows the dialog here. Its result is only passed on to the callbacks.
        var dialogResult = await new DialogControl<AttentionNeededReasonDto>(typeof(MarkAttentionNeededDialog)).ShowDialog();

        // A null result means cancel and goes to onCancelled.
        if (dialogResult == null)
        {
            await onCancelled();
            return;
        }

        onReasonApplied.Invoke(dialogResult.Id, dialogResult.Name, dialogResult.Description);
        onModelChanged.Invoke();
    }

    public async Task<IList<AttentionNeededEntryModel>> OpenAttentionNeededDialog(
        IList<AttentionNeededEntryModel> entries,
        BusinessObjectType documentType)
    {
        // The document type is passed as "InputParameter" along with the entries.
        _viewParams["InputModel"] = entries;
        _viewParams["InputParameter"] = documentType;

        // A null dialog result becomes an empty list, so this method never returns null.
        return await new DialogControl<List<AttentionNeededEntryModel>>(typeof(AttentionNeededDialog)).ShowDialog()
               ?? new List<AttentionNeededEntryModel>();
    }

    public async Task<AttentionNeededReasonDto> MarkItemAttentionNeeded(
        BusinessObjectType itemType,
        BusinessObjectType documentType,
        long itemEntityId,
        AttentionNeededReasonDto existingReason)
    {
        // "Id" carries the item's own type, while "InputParameter" carries the owning document's
        // type.
        _viewParams["Id"] = new IdTypeModel(itemEntityId, itemType);
        _viewParams["InputParameter"] = documentType;

        // With no existing reason, "InputModel" is not written and keeps whatever an earlier call
        // left there.
        if (existingReason != null)
        {
            // Copies the existing reason into a list-item DTO tagged with the document type.
            _viewParams["InputModel"] = new AttentionNeededReasonListItemDto
            {
                Id = existingReason.Id,
                Name = existingReason.Name,
                Description = existingReason.Description,
                BusinessObjectType = documentType
            };
        }

        // The dialog result is returned unchanged, with no null substitution.
        return await new DialogControl<AttentionNeededReasonDto>(typeof(MarkAttentionNeededDialog)).ShowDialog();
    }

    public async Task<bool> RemoveItemAttentionNeeded(
        BusinessObjectType itemType,
        long itemEntityId,
        Action<bool> wait)
    {
        var entity = new IdTypeModel(itemEntityId, itemType);
        // Clears the item's mark and returns the service's boolean result.
        return await _attentionNeededReasonService.MarkNoAttentionNeeded(entity).ShowLoading(wait);
    }

    /// <summary>
    /// Sends an entity-level message after a tag/attention-needed operation.
    /// </summary>
    public void NotifyModelChanged<TModel>(EventMessageTypes eventType, TModel model)
    {
        // Sends the given model to messenger subscribers under the given event type.
        _messenger.Send(eventType, model);
    }

    /// <summary>
    /// The ids of the documents the assign-tag dialog input in the shared view parameters names,
    /// or null when there is none.
    /// </summary>
    public IList<long> TryGetEffectiveExpandedLineKeys()
    {
        // Reads whatever assign-tag input was written last. After ShowAssignTagDialog for entity
        // 42 this gives [42], and after ApplyTagQuick it gives an empty list.
        return _viewParams.Get<AssignDocumentTagDialogInputModel>(ViewParams.InputModel)?.EntityIds;
    }
}
