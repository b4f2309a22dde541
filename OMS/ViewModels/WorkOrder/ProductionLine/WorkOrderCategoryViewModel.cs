/*
 * Edit view model for one category row of a work order. It wraps a WorkOrderCategoryModel and lets
 * the user pick a category from a list that is filled page by page through CategoryService. When
 * the picked category changes, the row refreshes its Description and calls CheckAddCategory on its
 * parent WorkOrderEditViewModel. A Selected flag, shared with ISelectableItemViewModel, marks the
 * row in a selectable list.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;

using OMS.Domain.Models.Filter;
using OMS.Domain.Models.WorkOrder.ProductionLine;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.WorkOrder.ProductionLine
{
    public class WorkOrderCategoryViewModel : EditViewModel<WorkOrderCategoryModel>, ISelectableItemViewModel
    {
        #region Fields

        private readonly CategoryService _categoryService;

        private ObservableRangeCollection<CategoryDto> _categories;

        /// <summary>
        /// Stored in WeakReferenceEx; ParentViewModel yields null when it has never been set or
        /// when its Target is null.
        /// </summary>
        private WeakReferenceEx<WorkOrderEditViewModel> _parentViewModel;

        private bool _selected;

        #endregion


        #region Constructors

        public WorkOrderCategoryViewModel(IValidationManager validationManager,
                                          ViewParams viewParams,
                                          NavigationManager navigationManager,
                                          Messenger messenger,
                                          CategoryService categoryService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _categoryService = categoryService;
        }

        #endregion


        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchCategoriesCommand
        {
            get
            {
                // The command hands its SearchFilterModel straight to SearchCategoriesAsync, whose
                // bool result reports whether the requested page held any items.
                return GetAsyncCommand(() => SearchCategoriesCommand,
                                       (filter) => SearchCategoriesAsync(filter));
            }
        }
        #endregion


        #region Properties

        /// <summary>
        /// Changed only through SetSelection (its setter too) so the change notification is
        /// raised.
        /// </summary>
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set => SetSelection(value);
        }
        /// <summary>
        /// The explicit interface member reads the same field and writes through SetSelection, so
        /// list code and bindings see one selection state.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

        public WorkOrderEditViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<WorkOrderEditViewModel>(value);
            }
        }

        public ObservableRangeCollection<CategoryDto> Categories
        {
            get
            {
                return _categories;
            }
            set
            {
                _categories = value;
                RaisePropertyChanged(() => Categories);
            }
        }

        public CategoryDto SelectedCategory
        {
            get
            {
                return Model.Category;
            }
            set
            {
                // Only when SetProperty returns true does the row update Description and notify
                // the parent, so setting the same category again triggers neither.
                if (SetProperty(() => SelectedCategory, () => Model.Category, Model, value))
                {
                    RaisePropertyChanged(() => Description);
                    // With no parent set, the new category is only stored in the model.
                    ParentViewModel?.CheckAddCategory();
                }
            }
        }

        public WorkOrderProductionFlowModel ProductionFlow
        {
            get
            {
                return Model.ProductionFlow;
            }
        }

        public string Description
        {
            get
            {
                return SelectedCategory?.Description;
            }
        }

        public bool IsEmptyItem
        {
            get
            {
                // True until a category is picked, or after SelectedCategory is set back to null.
                return SelectedCategory == null;
            }
        }

        #endregion


        #region Methods

        public void SetSelection(bool value)
        {
            _selected = value;
            // Notifies even when the value is unchanged.
            RaisePropertyChanged(() => Selected);
        }

        private async Task<bool> SearchCategoriesAsync(SearchFilterModel filter)
        {
            // The filter's Skip decides whether the results start a new list or extend the current
            // one.
            var categories = await _categoryService.Search(filter);

            // For example, Skip 0 returning 20 items replaces the list with those 20, and a later
            // call with Skip 20 appends the next page. Appending relies on a first-page call
            // having created Categories.
            if (filter.Skip == 0)
            {
                Categories = new ObservableRangeCollection<CategoryDto>(categories);
            }
            else
            {
                Categories.AddRange(categories);
            }

            // An empty page returns false; a page with at least one item returns true.
            return categories.Any();
        }

        #endregion
    }
}
