/*
 * Lets the user pick a task from a paged, name-filtered list and closes the window with one of
 * three outcomes. Initialization loads the first 100 tasks into Tasks. Later searches either
 * replace that list or append to it, so appending needs a first page to have set Tasks. Reassign
 * can only run while SelectedTask is set. The selected task goes back in the close parameter's
 * Result; the other two outcomes carry no Result.
 */
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.UserTask;
using OMS.Remote.Services.User;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.UserTask
{
    /// <summary>
    /// Asked before a task is deleted: the user picks the task its work moves to, deletes without
    /// moving it, or cancels. The picked task (or none) is the window's result.
    /// </summary>
    public class UserTaskReassignViewModel : EditViewModel
    {
        private readonly UserTaskService _userTaskService;
        private ObservableRangeCollection<UserTaskListItemModel> _tasks;
        private UserTaskListItemModel _selectedTask;

        public UserTaskReassignViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, UserTaskService userTaskService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _userTaskService = userTaskService;
        }

        /// <summary>
        /// The view supplies the filter, including its paging values. The command awaits
        /// SearchTasks and gets back whether that page held any tasks.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchTasksCommand =>
            GetAsyncCommand(() => SearchTasksCommand, SearchTasks);

        public DelegateCommand ReassignCommand =>
            GetCommand<DelegateCommand, BaseChildControl>(() => ReassignCommand, Reassign, _ => SelectedTask != null);

        public DelegateCommand DeleteWithoutReassignCommand =>
            GetCommand<DelegateCommand, BaseChildControl>(() => DeleteWithoutReassignCommand, DeleteWithoutReassign);

        public DelegateCommand CancelCommand =>
            GetCommand<DelegateCommand, BaseChildControl>(() => CancelCommand, Cancel);

        public ObservableRangeCollection<UserTaskListItemModel> Tasks
        {
            get => _tasks;
            set
            {
                _tasks = value;
                RaisePropertyChanged(() => Tasks);
            }
        }

        public UserTaskListItemModel SelectedTask
        {
            get => _selectedTask;
            set
            {
                _selectedTask = value;
                RaisePropertyChanged(() => SelectedTask);
                // Makes ReassignCommand check its SelectedTask != null condition again; without
                // this the command would stay in its old enabled state after a pick or a clear.
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The window opens with the first page of tasks.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();

            // Skip 0 makes this the replacing first page that any later appends build on. The base
            // result is returned whether or not any tasks came back.
            await SearchTasks(new SearchFilterModel { Skip = 0, Take = 100 });

            return result;
        }

        /// <summary>
        /// Paged search by task name: a first page replaces the list, later pages append.
        /// </summary>
        private async Task<bool> SearchTasks(SearchFilterModel filter)
        {
            var tasks = await _userTaskService.Search(new UserTaskFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            // For example, Skip 0, Take 100 sets a new list of up to 100 tasks; Skip 100, Take 100
            // adds the next page to that same list.
            if (filter.Skip == 0)
            {
                Tasks = new ObservableRangeCollection<UserTaskListItemModel>(tasks);
            }
            else
            {
                Tasks.AddRange(tasks);
            }

            // False for an empty page, whether it is the first page or a later one.
            return tasks.Any();
        }

        private void Reassign(BaseChildControl window)
        {
            // The command's condition keeps SelectedTask non-null here. Only the id and name are
            // copied into the result.
            NavigationManager.CloseWindow(window, new CloseParameter
            {
                Result = new UserTaskSummaryModel { Id = SelectedTask.Id, Name = SelectedTask.Name }
            });
        }

        private void DeleteWithoutReassign(BaseChildControl window)
        {
            // No Result and IsCancel left false; only the IsCancel flag sets this apart from
            // Cancel.
            NavigationManager.CloseWindow(window, new CloseParameter());
        }

        private void Cancel(BaseChildControl window)
        {
            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });
        }
    }
}
