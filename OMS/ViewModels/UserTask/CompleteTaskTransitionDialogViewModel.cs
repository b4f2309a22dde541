/*
 * Drives a dialog in which the user picks the next document tag after completing a user task,
 * optionally asking for a follow-up task with assignee, due date and notes. The input arrives
 * through ViewParams and must be read by InitViewParamsInternal before InitializeInternal copies
 * the candidate tags and clears every selection. The dialog ends with one of three results. Save
 * returns a model with at most one chosen tag, Skip returns a model with an empty tag list, and
 * Cancel returns null. Assignee lookup pages results into AssigneeUsers through the search
 * command.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Base;
using OMS.Domain.Extensions;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.UserTask;
using OMS.Remote.Services.User;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Controls.Dialog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.UserTask
{
    public class CompleteTaskTransitionDialogViewModel : EditViewModel
    {
        private readonly UserService _userService;

        private List<DocumentTagDto> _candidateTags;
        private DocumentTagDto _selectedNextTag;
        private bool _createTask;
        private ObservableRangeCollection<UserModel> _assigneeUsers;
        private UserModel _selectedAssignee;
        private DateTime? _dueDate;
        private string _notes;

        public CompleteTaskTransitionDialogViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, UserService userService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _userService = userService;
        }

        /// <summary>
        /// CanSave gates the command, so the button is enabled only when a next tag is chosen and
        /// the due-date rule holds.
        /// </summary>
        public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(
            () => SaveDialogCommand,
            SaveDialog,
            _ => CanSave);

        /// <summary>
        /// Skip is disabled when the input marks a next step as required.
        /// </summary>
        public DelegateCommand SkipDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(
            () => SkipDialogCommand,
            SkipDialog,
            _ => CanSkip);

        public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(
            () => CancelDialogCommand,
            CancelDialog);

        public AsyncDelegateCommand<SearchFilterModel> SearchAssigneeUsersCommand => GetAsyncCommand(
            () => SearchAssigneeUsersCommand,
            SearchAssigneeUsers);

        /// <summary>
        /// Stays null until InitViewParamsInternal finds an "InputModel" entry, so the pass-through
        /// properties below return null until then.
        /// </summary>
        protected CompleteTaskTransitionInputModel InputModel { get; private set; }

        public List<DocumentTagDto> CandidateTags => _candidateTags;
        public DocumentTagDto SelectedNextTag { get => _selectedNextTag; set => SetProperty(() => SelectedNextTag, ref _selectedNextTag, value); }
        public bool CreateTask { get => _createTask; set => SetProperty(() => CreateTask, ref _createTask, value); }
        public ObservableRangeCollection<UserModel> AssigneeUsers => _assigneeUsers;
        public UserModel SelectedAssignee { get => _selectedAssignee; set => SetProperty(() => SelectedAssignee, ref _selectedAssignee, value); }
        public DateTime? DueDate { get => _dueDate; set => SetProperty(() => DueDate, ref _dueDate, value); }
        public string Notes { get => _notes; set => SetProperty(() => Notes, ref _notes, value); }

        public bool IsTerminalSelected => SelectedNextTag?.IsTerminal ?? false;

        /// <summary>
        /// A due date is required only when a task is being created. For example, CreateTask false
        /// with DueDate null still allows saving once a tag is selected.
        /// </summary>
        public bool CanSave => SelectedNextTag != null && (!CreateTask || DueDate.HasValue);

        /// <summary>
        /// A missing InputModel or a null RequiredNext counts as not required, so skipping is
        /// allowed.
        /// </summary>
        public bool CanSkip => !(InputModel?.RequiredNext ?? false);

        public string OriginalTagName => InputModel?.OriginalTagName;
        public string TaskName => InputModel?.TaskName;
        public string DocumentNumber => InputModel?.DocumentNumber;
        public string DocumentStatusName => InputModel?.DocumentStatusName;
        public decimal? DocumentTotal => InputModel?.DocumentTotal;

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<CompleteTaskTransitionInputModel>("InputModel"))
            {
                InputModel = ViewParams.Get<CompleteTaskTransitionInputModel>("InputModel");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Copies the candidate tags into a new list, so later changes to the input's
            // collection do not reach the dialog.
            _candidateTags = InputModel.CandidateTags.NotNull().ToList();

            // The backing fields are reset without change notifications, because this runs before
            // the base initialization.
            _selectedNextTag = null;
            _createTask = false;
            _assigneeUsers = new ObservableRangeCollection<UserModel>();
            _selectedAssignee = null;
            _dueDate = null;
            _notes = null;

            return await base.InitializeInternal();
        }

        private void SaveDialog(BaseDialogContent dialogContent)
        {
            // Returns without setting a result when saving is not allowed, so the dialog stays
            // open.
            if (!CanSave) { return; }

            dialogContent?.DialogContainer?.SetResult(BuildModel());
        }

        private void SkipDialog(BaseDialogContent dialogContent)
        {
            if (!CanSkip) { return; }

            dialogContent?.DialogContainer?.SetResult(BuildSkipModel());
        }

        private void CancelDialog(BaseDialogContent dialogContent)
        {
            // A null result tells the caller the dialog was cancelled, which is different from
            // Skip's model with no tags.
            dialogContent?.DialogContainer?.SetResult(null);
        }

        private async Task<bool> SearchAssigneeUsers(SearchFilterModel filter)
        {
            var users = await _userService.Search(NameFilter.GetFilter<UserFilter>(filter.GetNameFilter()));

            // The first page replaces the collection, and the change must be raised explicitly
            // because AssigneeUsers has no setter. Later pages are appended to the existing
            // collection.
            if (filter.Skip == 0)
            {
                _assigneeUsers = new ObservableRangeCollection<UserModel>(users);
                RaisePropertyChanged(() => AssigneeUsers);
            }
            else
            {
                AssigneeUsers.AddRange(users);
            }

            // Reports whether this page returned any users, for example so paging can stop on an
            // empty page.
            return users.Any();
        }

        private async Task SeedAssigneeFromTag(DocumentTagDto tag)
        {
            var assigneeId = tag.DocumentTypeGroupId ?? tag.TaskAssignToUserId;
            if (assigneeId == null) { return; }

            var user = await _userService.Get(assigneeId.Value);
            if (user == null) { return; }

            if (!AssigneeUsers.Any(u => u.Id == user.Id))
            {
                AssigneeUsers.Add(user);
            }

            _selectedAssignee = user;
        }

        private CompleteUserTaskWithTransitionModel BuildModel()
        {
            // Notes and the assignee and due-date overrides are sent only when CreateTask is on.
            // Whitespace-only notes become null. The selected tag must carry an Id, because its
            // Value is read directly.
            return new CompleteUserTaskWithTransitionModel
            {
                UserTaskId = InputModel.UserTaskId,
                Notes = CreateTask ? (string.IsNullOrWhiteSpace(Notes) ? null : Notes) : null,
                NextTags = SelectedNextTag != null
                    ? new List<NextTagSelectionModel>
                    {
                        new NextTagSelectionModel
                        {
                            DocumentTagId = SelectedNextTag.Id!.Value,
                            CreateTask = CreateTask,
                            AssigneeUserIdOverride = CreateTask ? SelectedAssignee?.Id : null,
                            DueDateOverride = CreateTask ? DueDate : null
                        }
                    }
                    : new List<NextTagSelectionModel>()
            };
        }

        private CompleteUserTaskWithTransitionModel BuildSkipModel()
        {
            // Carries only the task id with an empty tag list, meaning the task is completed
            // without moving to a next tag.
            return new CompleteUserTaskWithTransitionModel
            {
                UserTaskId = InputModel.UserTaskId,
                NextTags = new List<NextTagSelectionModel>()
            };
        }
    }
}
