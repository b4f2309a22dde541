/*
 * Owns the two child lists, hands itself to each as their parent and starts their initialization
 * without awaiting it, so the children read Name and AssemblyJob from this object whenever they
 * search. Clearing the filter resets both fields and searches again. The assembly job lookup pages
 * through the server: the first page replaces AssemblyJobs and raises a change notification, and
 * later pages are appended to it.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.WorkOrder.AssemblyJob;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dictionary.WorkOrderTemplate.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Dictionary.WorkOrderTemplate
{
	/// <summary>
	/// Host screen sharing one name and assembly job filter between two template lists; a search
	/// refreshes both.
	/// </summary>
	public class WorkOrderTemplateListViewModel : BaseViewModel
	{
		private readonly AssemblyJobService _assemblyJobService;
		private string _name;
		private WorkOrderTemplateType _type;
		private AssemblyJobListDto _assemblyJob;
		/// <summary>
		/// The setter does not notify, so SearchAssemblyJobs raises PropertyChanged itself whenever
		/// it replaces the collection.
		/// </summary>
		private ObservableRangeCollection<AssemblyJobListDto> _assemblyJobs;

		public WorkOrderTemplateListViewModel(NavigationManager navigationManager,
			Messenger messenger,
			ViewParams viewParams,
			WorkOrderListDictionaryViewModel workOrderListDictionaryViewModel,
			SimpleWorkOrderTemplateListViewModel simpleWorkOrderTemplateListViewModel,
			AssemblyJobService assemblyJobService)
			: base(navigationManager, messenger, viewParams)
		{
			_assemblyJobService = assemblyJobService;

			WorkOrderListDictionaryViewModel = workOrderListDictionaryViewModel;
			SimpleWorkOrderTemplateListViewModel = simpleWorkOrderTemplateListViewModel;
		}

		public SimpleAsyncDelegateCommand ClearFilterCommand =>
			GetAsyncCommand(() => ClearFilterCommand, ClearFilter);

		/// <summary>
		/// Receives the search text and paging from the view; SearchAssemblyJobs decides whether to
		/// replace or append.
		/// </summary>
		public AsyncDelegateCommand<SearchFilterModel> SearchAssemblyJobsCommand =>
			GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAssemblyJobsCommand, SearchAssemblyJobs);

		public WorkOrderListDictionaryViewModel WorkOrderListDictionaryViewModel { get; private set; }

		public SimpleWorkOrderTemplateListViewModel SimpleWorkOrderTemplateListViewModel { get; private set; }

		#region Search Filter

		public WorkOrderTemplateType Type => _type;

		public string Name { get => _name; set => SetProperty(() => Name, ref _name, value); }

		public AssemblyJobListDto AssemblyJob { get => _assemblyJob; set => SetProperty(() => AssemblyJob, ref _assemblyJob, value); }

		#endregion

		public ObservableRangeCollection<AssemblyJobListDto> AssemblyJobs { get => _assemblyJobs; set => _assemblyJobs = value; }

		protected override Task<bool> InitializeInternal()
		{
			// The base task is captured first and returned last, so callers wait only for the base
			// initialization, not for the children.
			var task = base.InitializeInternal();

			// Each child gets its parent before Initialize, because the children read the filter
			// from it when they search.
			WorkOrderListDictionaryViewModel.ParentViewModel = this;
			WorkOrderListDictionaryViewModel.Initialize().Forget();

			SimpleWorkOrderTemplateListViewModel.ParentViewModel = this;
			SimpleWorkOrderTemplateListViewModel.Initialize().Forget();

			return task;
		}

		protected override Task RefreshDataInternal(bool externalRefresh = false)
		{
			// Refreshing this screen means searching both children again; externalRefresh is
			// ignored.
			return Search();
		}

		/// <summary>
		/// Both lists are shown, so both are searched with the shared filter.
		/// </summary>
		private async Task Search()
		{
			// The two searches run one after the other, so the simple list starts only after the
			// full list finishes.
			await WorkOrderListDictionaryViewModel.Search();
			await SimpleWorkOrderTemplateListViewModel.Search();
		}

		private Task ClearFilter()
		{
			// The children read these values in ApplySearchParams, so the following Search runs
			// without a name or assembly job restriction.
			Name = null;
			AssemblyJob = null;
			return Search();
		}

		private async Task<bool> SearchAssemblyJobs(SearchFilterModel filter)
		{
			var items =
				await _assemblyJobService.Search(new AssemblyJobFilter()
				{
					Name = filter.Search,
					Skip = filter.Skip,
					Take = filter.Take
				});

			// Skip 0 starts a new lookup and replaces the list; with Take 20, a later call with
			// Skip 20 appends rows 21 to 40 to the existing collection.
			if (filter.Skip == 0)
			{
				AssemblyJobs = new ObservableRangeCollection<AssemblyJobListDto>(items);
				RaisePropertyChanged(() => AssemblyJobs);
			}
			else
			{
				AssemblyJobs.AddRange(items);
			}

			// True only if this page returned at least one item.
			return items.Any();
		}
	}
}
