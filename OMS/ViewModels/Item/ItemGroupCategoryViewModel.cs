/*
 * One category row in an item's group-category list, with a paged server search that fills the
 * choices for the row. The row holds a weak reference to its ItemEditViewModel parent. Picking a
 * category on the parent's last row while it is still empty asks the parent to append a new row,
 * so an empty row stays at the end for further input. SearchCategoriesAsync replaces Categories
 * for the first page and appends later pages, reporting whether the page returned anything.
 * Selection state is kept in a field of its own, apart from the model.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using NLog;
using OMS.Remote.Services.Dictionaries;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.ItemGroup;
using OMS.ViewModels.Core.Helpers;
using OMS.Remote.Services;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Utils;
using OMS.Utils.Extensions;
using System.ComponentModel;
using MireDex.Client.Commands;
using OMS.Navigation;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item
{
    public class ItemGroupCategoryViewModel : EditViewModel<ItemGroupCategoryDto>, ISelectableItemViewModel
    {
        #region Services

        private readonly CategoryService _categoryService;
        
        #endregion

        #region Private Fields

        private ObservableRangeCollection<CategoryDto> _categories;
        /// <summary>
        /// Weak so the row does not keep the item editor alive; the getter returns null after the
        /// parent is collected.
        /// </summary>
        private WeakReferenceEx<ItemEditViewModel> _parentViewModel;
        private bool _selected;

        #endregion

        #region Constructors
        
        public ItemGroupCategoryViewModel(IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams, 
            NavigationManager navigationManager, Utils.Helpers.Messenger.Messenger messenger, CategoryService categoryService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _categoryService = categoryService;
        }
        
        #endregion

        #region Commands
        
        public MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel> SearchCategoriesCommand => GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCategoriesCommand, SearchCategoriesAsync);

        #endregion
        
        #region Public Properties

        public bool Selected { get => _selected; set => SetSelection(value); }

        public ItemEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemEditViewModel>(value);
        }

        public ObservableRangeCollection<CategoryDto> Categories
        {
            get => _categories;
            set
            {
                _categories = value;
                RaisePropertyChanged(() => Categories);
            }
        }

        public CategoryDto SelectedCategory
        {
            get => Model.Category;
            set
            {
                // As a group item line does, a pick on the last, still empty row adds a fresh empty row after it.
                if (Model.Category == null && ParentViewModel?.GroupCategories.LastOrDefault() == this)
                {
                    ParentViewModel.CreateNewGroupCategory();
                }

                // Description is re-announced only when SetProperty reports that the value
                // actually changed.
                if (SetProperty(() => SelectedCategory, () => Model.Category, Model, value))
                {
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public string Description => SelectedCategory?.Description;

        /// <summary>
        /// True for a row with no category picked, such as the trailing placeholder row.
        /// </summary>
        public bool IsEmptyItem => SelectedCategory == null;
        
        #endregion

        #region Public Methods

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// The interface member routes to the same SetSelection, so setting selection either way
        /// raises notification for Selected.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// A filter with Skip 0 replaces the list, while Skip 20 appends to it. Appending needs a
        /// Categories collection created by an earlier first-page call. A false return means the
        /// page was empty.
        /// </summary>
        private async Task<bool> SearchCategoriesAsync(SearchFilterModel filter)
        {
            var result = await _categoryService.Search(filter);

            if (filter.Skip == 0)
            {
                Categories = new ObservableRangeCollection<CategoryDto>(result);
            }
            else
            {
                Categories.AddRange(result);
            }

            return result.Any();
        }

        #endregion
    }
}
