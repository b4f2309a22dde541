/*
 * Side panel that hosts a CategoryListViewModel in selection mode and, on save, appends the chosen
 * categories to the parent's Categories collection. The inner list is created on the first
 * InitData and searched again on every InitData. Clearing resets its filter, and destroying the
 * panel destroys the inner list before the base teardown.
 */
using System.Linq;
using System.Threading.Tasks;

using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dictionary.Category.Interfaces;

using MireDex.Client.Utils;

namespace OMS.ViewModels.Dictionary.Category.DetailedPanels
{
	public class CategoryListDetailedPanelViewModel : DetailedPanelViewModel
	{
		private WeakReferenceEx<IHaveCategoriesViewModel> _parentViewModel;
		private CategoryListViewModel _viewModel;

		public CategoryListDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(
			validationManager, viewParams, navigationManager, messenger)
		{
		}

		public IHaveCategoriesViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<IHaveCategoriesViewModel>(value);
		}
		public CategoryListViewModel ViewModel { get => _viewModel; set => SetProperty(() => ViewModel, ref _viewModel, value); }

		protected override void ClearDataInternal()
		{
			ViewModel?.ExternalClearFilter();
		}

		protected override async Task InitData(object param)
		{
			if (ViewModel == null)
			{
				ViewModel = DependencyLocatorBase.Initialize<CategoryListViewModel>();
				ViewModel.ViewMode = ViewMode.Selection;
			}
			
			await ViewModel.Search();
		}

		protected override async Task Save()
		{
			// Without a parent or a parent Categories collection, only the base save runs.
			if (ParentViewModel?.Categories == null)
			{
				await base.Save();
				return;
			}

			var selectedCategories = ViewModel.Items?.Where(x => x.Id != null && x.Selected)
				.Select(x => x.Model).ToList();

			// Keeps the selected categories whose id is not yet in the parent. For example, a
			// parent holding ids 1 and 2 with 2 and 3 selected gets only 3 added.
			var existedCategories = selectedCategories?.Where(s => ParentViewModel.Categories.All(x => x.Id != s.Id)).ToList();

			if (existedCategories?.Count > 0)
			{
				ParentViewModel.Categories.AddRange(existedCategories);

				// Raised explicitly so bindings on the parent see the added items.
				ParentViewModel.RaisePropertyChanged(() => ParentViewModel.Categories);
			}

			await base.Save();
		}

		protected override void DestroyInternal()
		{
			ViewModel?.Destroy();
			
			base.DestroyInternal();
		}
	}
}
