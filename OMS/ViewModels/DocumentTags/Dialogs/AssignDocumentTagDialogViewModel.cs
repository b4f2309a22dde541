/*
 * Backs a dialog where the user picks a document tag for one or more entities, clears the current
 * tag, or creates a new tag, and optionally sets up a follow-up task. The input model from the
 * view params supplies the entity type, entity ids and any preselection. Initialization loads the
 * active tags for that entity type and may preselect one. Choosing a tag resets the task toggle,
 * prefills the task fields and reloads the entities' linked tasks in the background. Save builds
 * one of three result shapes and hands it to the dialog container; cancel hands back null.
 */
using System;
using MireDex.Client.Commands;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using OMS.Utils;
using OMS.Navigation;
using OMS.Domain.Models.Bill;
using OMS.Models.Shared.DocumentTag;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Models;

namespace OMS.ViewModels.DocumentTags.Dialogs;

public class AssignDocumentTagDialogViewModel : EditViewModel
{
    private readonly DocumentTagService _documentTagService;
    private readonly UserService _userService;
    private readonly DocumentTagWorkflowService _documentTagWorkflowService;
    private readonly NavigationExplorer _navigationExplorer;

    /// <summary>
    /// Filled only when the view params carry an entry under this property's name. The entity type,
    /// entity ids and preselection used throughout come from here.
    /// </summary>
    protected AssignDocumentTagDialogInputModel InputModel { get; set; }

    private List<AssignTagRowModel> _availableTags;
    /// <summary>
    /// FilteredTags is computed from this list, so a new list also raises FilteredTags. AddNewTag
    /// relies on this by assigning a fresh list instead of mutating the old one.
    /// </summary>
    public List<AssignTagRowModel> AvailableTags { get => _availableTags; set { if (SetProperty(() => AvailableTags, ref _availableTags, value)) RaisePropertyChanged(() => FilteredTags); } }

    private AssignTagRowModel _selectedTag;

    public AssignTagRowModel SelectedTag
    {
        get => _selectedTag;
        set
        {
            // SetProperty reports whether the value changed, so reselecting the same row does
            // nothing here. A new non-null tag cancels clear mode, takes the tag's default task
            // toggle, and starts the prefill and linked-task load without awaiting them.
            if (SetProperty(() => SelectedTag, ref _selectedTag, value) && value != null)
            {
                ClearTag = false;
                TaskEnabled = value.DefaultTaskEnabled;
                PrefillTaskFromTag(value).Forget();
                LoadLinkedTasks().Forget();
            }
            // Raised on every assignment, including null or unchanged, because all these computed
            // properties read SelectedTag.
            RaisePropertyChanged(() => ShowTaskSection);
            RaisePropertyChanged(() => ShowEmptyState);
            RaisePropertyChanged(() => ShowTagDetail);
            RaisePropertyChanged(() => ShowNoTaskBlock);
            RaisePropertyChanged(() => NoTaskMessage);
            RaisePropertyChanged(() => SelectedTagColor);
            RaisePropertyChanged(() => SelectedTagName);
            RaisePropertyChanged(() => SelectedTagIsTerminal);
            RaisePropertyChanged(() => SelectedTagAutoCreatesTask);
            RaisePropertyChanged(() => CanToggleTask);
            RaisePropertyChanged(() => ShowRequestedPickupDate);
            SaveDialogCommand.RaiseCanExecuteChanged();
        }
    }

    private bool _clearTag;
    /// <summary>
    /// SaveDialog and CanSaveDialog check clear mode before anything else, so it overrides any
    /// selected tag.
    /// </summary>
    public bool ClearTag { get => _clearTag; set => SetProperty(() => ClearTag, ref _clearTag, value); }

    private string _headerText;
    public string HeaderText => _headerText;

    private string _searchTerm;

    public string SearchTerm { get => _searchTerm; set { if (SetProperty(() => SearchTerm, ref _searchTerm, value)) RaisePropertyChanged(() => FilteredTags); } }

    /// <summary>
    /// Case-insensitive substring match on the name, so "pick" matches "Pickup". Rows with a null
    /// name are treated as empty and drop out once a term is typed. A blank term returns the whole
    /// list.
    /// </summary>
    public IEnumerable<AssignTagRowModel> FilteredTags =>
        !string.IsNullOrWhiteSpace(SearchTerm)
            ? AvailableTags?.Where(t =>
                (t.Name ?? string.Empty).IndexOf(SearchTerm, System.StringComparison.OrdinalIgnoreCase) >= 0)
            : AvailableTags;

    private bool _focusSelectedTagOnOpen;
    public bool FocusSelectedTagOnOpen => _focusSelectedTagOnOpen;

    private bool _taskEnabled;
    public bool TaskEnabled { get => _taskEnabled; set => SetProperty(() => TaskEnabled, ref _taskEnabled, value); }

    private ObservableRangeCollection<NameDto> _linkedTasks = new ObservableRangeCollection<NameDto>();
    public ObservableRangeCollection<NameDto> LinkedTasks { get => _linkedTasks; set => SetProperty(() => LinkedTasks, ref _linkedTasks, value); }

    /// <summary>
    /// Zero when the collection is null.
    /// </summary>
    public int LinkedTasksCount => LinkedTasks?.Count ?? 0;

    /// <summary>
    /// For example, a count of 1 gives "Complete 1 linked task" and a count of 3 gives "Complete 3
    /// linked tasks".
    /// </summary>
    public string CompleteLinkedTasksLabel =>
        $"Complete {LinkedTasksCount} linked task{(LinkedTasksCount == 1 ? string.Empty : "s")}";

    private bool _completeLinkedTasks;
    public bool CompleteLinkedTasks { get => _completeLinkedTasks; set => SetProperty(() => CompleteLinkedTasks, ref _completeLinkedTasks, value); }

    /// <summary>
    /// With a tag selected and not clearing, exactly one of ShowTaskSection and ShowNoTaskBlock is
    /// true, depending on TaskEnabled.
    /// </summary>
    public bool ShowEmptyState => SelectedTag == null && !ClearTag;
    public bool ShowTagDetail => SelectedTag != null && !ClearTag;
    public bool ShowTaskSection => SelectedTag != null && !ClearTag && TaskEnabled;
    public bool ShowNoTaskBlock => SelectedTag != null && !ClearTag && !TaskEnabled;

    private DateTime? _requestedPickupDate;

    public DateTime? RequestedPickupDate { get => _requestedPickupDate; set => SetProperty(() => RequestedPickupDate, ref _requestedPickupDate, value); }

    /// <summary>
    /// True only for Trip, Job or Order entities when a tag is selected outside clear mode and its
    /// route pickup stage is Pickup or DropOff. A row without a DocumentTag has a null stage and
    /// gives false.
    /// </summary>
    public bool ShowRequestedPickupDate
    {
        get
        {
            if (ClearTag || SelectedTag == null || !SupportsRequestedPickupDate(InputModel?.EntityType))
            {
                return false;
            }

            var stage = SelectedTag.DocumentTag?.RoutePickupStage;
            return stage == RoutePickupStage.Pickup || stage == RoutePickupStage.DropOff;
        }
    }

    /// <summary>
    /// Orders use drop-off wording; every other entity type uses pickup wording. The hint below
    /// follows the same rule.
    /// </summary>
    public string RequestedPickupDateLabel =>
        InputModel?.EntityType == BusinessObjectType.Order
            ? Resources.Dictionary.l_requestedDropOffDate
            : Resources.Dictionary.l_requestedPickupDate;

    public string RequestedPickupDateHint =>
        InputModel?.EntityType == BusinessObjectType.Order
            ? Resources.Dictionary.m_requestedDropOffDateHint
            : Resources.Dictionary.m_requestedPickupDateHint;

    /// <summary>
    /// Baseline that SaveDialog compares with RequestedPickupDate to set
    /// RequestedPickupDateChanged.
    /// </summary>
    private DateTime? _initialRequestedPickupDate;

    private bool SupportsRequestedPickupDate(BusinessObjectType? entityType) =>
        entityType is BusinessObjectType.Trip or BusinessObjectType.Job or BusinessObjectType.Order;

    public bool HasLinkedTasks => LinkedTasksCount > 0;
    public string SelectedTagColor => SelectedTag?.Color;
    public string SelectedTagName => SelectedTag?.Name;
    public bool SelectedTagIsTerminal => SelectedTag?.IsTerminal ?? false;
    public bool SelectedTagAutoCreatesTask => SelectedTag?.AutoCreatesTask ?? false;
    /// <summary>
    /// False when no tag is selected or the tag locks its toggle. SetTaskEnabled applies the same
    /// lock.
    /// </summary>
    public bool CanToggleTask => SelectedTag != null && !SelectedTag.TaskToggleLocked;

    /// <summary>
    /// Message for the no-task state, differentiating a manual tag that deliberately doesn't create a task
    /// from one that would create one but was opted out via the toggle.
    /// </summary>
    public string NoTaskMessage
    {
        get
        {
            // A general label set to No always gets the fixed message. Otherwise the wording
            // depends on whether the tag would auto-create a task.
            if ((SelectedTag?.IsGeneral ?? false) && SelectedTag.CreateTaskMode == CreateTaskMode.No)
            {
                return "This tag doesn't create a task.";
            }
            return !(SelectedTag?.AutoCreatesTask ?? false)
                ? "This tag doesn't create a task."
                : "No task will be created on this assignment.";
        }
    }

    private string _taskName;

    public string TaskName { get => _taskName; set => SetProperty(() => TaskName, ref _taskName, value); }

    private UserModel _selectedTaskUser;

    public UserModel SelectedTaskUser { get => _selectedTaskUser; set => SetProperty(() => SelectedTaskUser, ref _selectedTaskUser, value); }

    private DateTime? _taskDueDate;

    public DateTime? TaskDueDate { get => _taskDueDate; set => SetProperty(() => TaskDueDate, ref _taskDueDate, value); }

    private string _taskDescription;

    public string TaskDescription { get => _taskDescription; set => SetProperty(() => TaskDescription, ref _taskDescription, value); }

    private ObservableRangeCollection<UserModel> _taskUsers;

    public ObservableRangeCollection<UserModel> TaskUsers { get => _taskUsers; set => SetProperty(() => TaskUsers, ref _taskUsers, value); }

    /// <summary>
    /// Keeps the tag, user and workflow services and the navigation explorer; the rest goes to the
    /// base edit view model.
    /// </summary>
    public AssignDocumentTagDialogViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, OMS.Utils.Helpers.Messenger.Messenger messenger, DocumentTagService documentTagService, UserService userService, DocumentTagWorkflowService documentTagWorkflowService, NavigationExplorer navigationExplorer)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _documentTagService = documentTagService;
        _userService = userService;
        _documentTagWorkflowService = documentTagWorkflowService;
        _navigationExplorer = navigationExplorer;
    }

    /// <summary>
    /// CanSaveDialog decides availability. The SelectedTag setter asks for re-evaluation each time
    /// it runs.
    /// </summary>
    public DelegateCommand SaveDialogCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);

    public DelegateCommand CancelDialogCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog, null);

    public DelegateCommand AddNewTagCommand =>
        GetCommand(() => AddNewTagCommand, AddNewTag);

    /// <summary>
    /// Both toggle commands go through SetTaskEnabled, so a locked tag ignores them.
    /// </summary>
    public DelegateCommand EnableTaskCommand =>
        GetCommand(() => EnableTaskCommand, () => SetTaskEnabled(true));

    public DelegateCommand DisableTaskCommand =>
        GetCommand(() => DisableTaskCommand, () => SetTaskEnabled(false));

    /// <summary>
    /// Pages through users for the assignee picker. A Skip of zero starts a new list.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchTaskUsersCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTaskUsersCommand, SearchTaskUsers, null);

    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<AssignDocumentTagDialogInputModel>(nameof(InputModel)))
        {
            InputModel = ViewParams.Get<AssignDocumentTagDialogInputModel>(nameof(InputModel));
        }
    }

    /// <summary>
    /// Tags must be loaded before preselection can search them. The preselected id is tried first
    /// among document rows. If nothing matches, the first document row with the preselected route
    /// pickup stage is used. With no match at all, nothing is selected and the empty state shows.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await LoadTags();

        var match = AvailableTags?.FirstOrDefault(t =>
            t.Kind == AssignTagKind.Document && t.Id == InputModel.PreselectedTagId);
        if (match == null && InputModel?.PreselectedRoutePickupStage != null)
        {
            match = AvailableTags?.FirstOrDefault(t =>
                t.Kind == AssignTagKind.Document &&
                t.DocumentTag?.RoutePickupStage == InputModel.PreselectedRoutePickupStage);
        }

        if (match != null)
        {
            SelectedTag = match;
        }

        return await base.InitializeInternal();
    }

    /// <summary>
    /// Requests tags for the input's entity type, or Undefined when there is no input, and drops
    /// inactive ones. When an id is given, that row is reselected afterwards; an id that is not
    /// found sets the selection to null.
    /// </summary>
    private async Task LoadTags(long? selectDocumentTagIdAfter = null)
    {
        var entityType = InputModel?.EntityType ?? BusinessObjectType.Undefined;
        var tags = await _documentTagService.GetAll(entityType);
        AvailableTags = (tags ?? new List<DocumentTagDto>())
            .Where(t => !t.Inactive)
            .Select(BuildDocumentTagRow)
            .ToList();

        if (selectDocumentTagIdAfter != null)
        {
            SelectedTag = AvailableTags?.FirstOrDefault(t =>
                t.Kind == AssignTagKind.Document && t.Id == selectDocumentTagIdAfter.Value);
        }
    }

    /// <summary>
    /// Ignored while the selected tag locks the toggle. Enabling re-runs the prefill, which
    /// overwrites task fields the user has edited. Disabling leaves the fields as they are.
    /// </summary>
    private void SetTaskEnabled(bool enabled)
    {
        if (SelectedTag != null && SelectedTag.TaskToggleLocked)
        {
            return;
        }

        TaskEnabled = enabled;
        if (enabled)
        {
            PrefillTaskFromTag(SelectedTag).Forget();
        }
    }

    /// <summary>
    /// Without entity ids the list is replaced by an empty one and no request is made. Otherwise
    /// the server's tasks for those ids and entity type replace it, with a null reply becoming
    /// empty.
    /// </summary>
    private async Task LoadLinkedTasks()
    {
        if (InputModel?.EntityIds == null || InputModel.EntityIds.Count == 0)
        {
            LinkedTasks = new ObservableRangeCollection<NameDto>();
            return;
        }

        var tasks = await _documentTagWorkflowService.LoadLinkedTagTasks(new OMS.Models.Shared.DocumentTag.LoadLinkedTagTasksModel
        {
            Ids = InputModel.EntityIds,
            EntityType = InputModel.EntityType
        });
        LinkedTasks = new ObservableRangeCollection<NameDto>(tasks ?? new List<NameDto>());
    }

    /// <summary>
    /// A null row resets the task fields and sets the due date to today. Label and document rows
    /// read their defaults from different models.
    /// </summary>
    private async Task PrefillTaskFromTag(AssignTagRowModel row)
    {
        if (row == null)
        {
            TaskName = null;
            TaskDueDate = DateTime.Today;
            TaskDescription = null;
            SelectedTaskUser = null;
            return;
        }

        if (row.Kind == AssignTagKind.Label)
        {
            var label = row.Label;
            // A label set to No leaves the name empty. With the task enabled, the user then
            // has to enter a name before saving.
            TaskName = label?.CreateTaskMode == CreateTaskMode.No ? null : label?.Name;
            // Due date is today plus the label's offset; for example, 3 gives three days from
            // today, and a missing offset gives today.
            TaskDueDate = DateTime.Today.AddDays(label?.DueDateDaysAhead ?? 0);
            TaskDescription = null;
            if (label?.AssigneeUserId != null)
            {
                var assignee = await _userService.Get(label.AssigneeUserId.Value);
                // If the user lookup returns null, a model holding only the id is used so the
                // assignee id still reaches the result.
                SelectedTaskUser = assignee ?? new UserModel { Id = label.AssigneeUserId.Value };
            }
            else
            {
                SelectedTaskUser = null;
            }

            return;
        }

        var tag = row.DocumentTag;
        // The tag's task name is taken only when the tag creates a task on assignment. Otherwise
        // the name stays empty and an enabled task blocks saving until a name is entered.
        TaskName = tag?.CreateTaskOnTagAssign == true ? tag.TaskName : null;
        TaskDueDate = DateTime.Today.AddDays(tag?.TaskDueInDays ?? 0);
        TaskDescription = null;

        if (tag?.TaskAssignToUserId != null)
        {
            var user = await _userService.Get(tag.TaskAssignToUserId.Value);
            SelectedTaskUser = user ?? new UserModel { Id = tag.TaskAssignToUserId.Value };
        }
        else
        {
            SelectedTaskUser = null;
        }
    }

    /// <summary>
    /// The first page replaces TaskUsers; later pages append to it. The return value tells the
    /// caller whether this page had any users.
    /// </summary>
    private async Task<bool> SearchTaskUsers(SearchFilterModel filter)
    {
        var result = await _userService.Search(NameFilter.GetFilter<UserFilter>(filter.GetNameFilter()));

        if (filter.Skip == 0)
        {
            TaskUsers = new ObservableRangeCollection<UserModel>(result);
        }
        else
        {
            TaskUsers.AddRange(result);
        }

        return result.Any();
    }

    /// <summary>
    /// Three shapes of result are built. Clear mode sends a document-kind result with a tag whose
    /// Id is null. A general tag sends a label-kind result and never completes linked tasks. Any
    /// other tag sends the document tag with its task and requested date.
    /// </summary>
    private void SaveDialog(BaseDialogContent dialogContent)
    {
        AssignDocumentTagDialogResult result;

        if (ClearTag)
        {
            result = new AssignDocumentTagDialogResult
            {
                Kind = AssignTagKind.Document,
                Tag = new DocumentTagDto { Id = null },
                CompleteLinkedTasks = CompleteLinkedTasks
            };
        }
        else if (SelectedTag?.IsGeneral == true)
        {
            result = new AssignDocumentTagDialogResult
            {
                Kind = AssignTagKind.Label,
                LabelId = SelectedTag.Id,
                LabelName = SelectedTag.Name,
                LabelColor = SelectedTag.Color,
                CreateTask = TaskEnabled,
                Task = BuildTaskModel(),
                CompleteLinkedTasks = false
            };
        }
        else
        {
            result = new AssignDocumentTagDialogResult
            {
                Kind = AssignTagKind.Document,
                Tag = SelectedTag?.DocumentTag,
                CreateTask = TaskEnabled,
                Task = BuildTaskModel(),
                RequestedPickupDate = RequestedPickupDate,
                RequestedPickupDateChanged = ShowRequestedPickupDate && RequestedPickupDate != _initialRequestedPickupDate,
                CompleteLinkedTasks = CompleteLinkedTasks
            };
        }

        dialogContent?.DialogContainer?.SetResult(result);
    }

    /// <summary>
    /// Returns null when the task is off or has no name, so no half-filled task is sent. A missing
    /// due date falls back to today.
    /// </summary>
    private AssignDocumentTagTaskModel BuildTaskModel()
    {
        if (!TaskEnabled || string.IsNullOrWhiteSpace(TaskName))
        {
            return null;
        }

        return new AssignDocumentTagTaskModel
        {
            Name = TaskName,
            Description = TaskDescription,
            AssignToUserId = SelectedTaskUser?.Id,
            DueDate = TaskDueDate ?? DateTime.Today
        };
    }

    /// <summary>
    /// For example, a tag with the task on but a blank name cannot be saved; turning the task off
    /// or typing a name allows it. Clear mode can always be saved.
    /// </summary>
    private bool CanSaveDialog(BaseDialogContent dialogContent) =>
        ClearTag || (SelectedTag != null && (!TaskEnabled || !string.IsNullOrWhiteSpace(TaskName)));

    /// <summary>
    /// A null result lets the caller tell cancel apart from any save result, since save never
    /// passes null.
    /// </summary>
    private void CancelDialog(BaseDialogContent dialogContent) =>
        dialogContent?.DialogContainer?.SetResult((object)null);

    /// <summary>
    /// Writes a null Id and the entity type into the shared view params before opening the tag
    /// editor, and reads its result once the call returns. Closing it without a saved tag leaves
    /// the list unchanged.
    /// </summary>
    private void AddNewTag()
    {
        var entityType = InputModel?.EntityType ?? BusinessObjectType.Undefined;
        ViewParams["Id"] = null;
        ViewParams["InputParameter"] = entityType;
        DialogResult result = _navigationExplorer.ShowDocumentTagEditDialog();

        var saved = result.GetOutputResult<DocumentTagDto>();
        if (saved == null)
        {
            return;
        }

        // The new tag goes to the top of a copied list and is then selected, which runs the usual
        // prefill and linked-task load.
        var rows = (AvailableTags ?? new List<AssignTagRowModel>()).ToList();
        rows.Insert(0, BuildDocumentTagRow(saved));
        AvailableTags = rows;
        SelectedTag = AvailableTags?.FirstOrDefault(t =>
            t.Kind == AssignTagKind.Document && t.Id == saved.Id);
    }

    /// <summary>
    /// A tag without an id gets row id 0. The badge shows the tag's business object type name.
    /// </summary>
    private AssignTagRowModel BuildDocumentTagRow(DocumentTagDto tag) => new AssignTagRowModel
    {
        Kind = AssignTagKind.Document,
        Id = tag.Id ?? 0,
        Name = tag.Name,
        Color = tag.Color,
        Badge = tag.BusinessObjectType.GetEnumName(),
        IsTerminal = tag.IsTerminal,
        DocumentTag = tag
    };
}
