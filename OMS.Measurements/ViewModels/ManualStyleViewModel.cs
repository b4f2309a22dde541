/*
 * Represents a free-text label step in the item selector, mapped from a step model and a
 * ManualStyleModel value. The text can come from a custom dictionary: a paged search command fills
 * DictionaryItems, and choosing an entry copies its description or name into the value model.
 * Adding a dictionary entry passes the dictionary id and typed text through ViewParams to a
 * dialog. Selection members of the step interface are constants or empty, because this step offers
 * no list of choices. ParentViewModel must be set before initialization, and Map before ValueModel
 * is used.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.ItemSelector;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Shared.Common.Enums.Measurements;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OMS.Models.Shared.SaleOrder.CreateRequirements;
using OMS.View.Core.Models;
using OMS.Measurements.Models.ItemSelector;
using MireDex.Client.Utils;
using MireDex.Client.Commands;
using System.Linq.Expressions;
using OMS.Models.Shared.Filter.CustomDictionary;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils;
using OMS.Models.Shared.Filter;
using OMS.Domain.Models.Filter;
using System.Linq;
using System.Threading.Tasks;

using OMS.View.Core.Extensions;

namespace OMS.Measurements.ViewModels
{
    public class ManualStyleViewModel : EditViewModel<ConfigurationMasterStepModel>, IItemStepViewModelBase
    {
        private readonly CustomDictionaryService _customDictionaryService;
        private readonly INavigationExplorer _navigationExplorer;
        /// <summary>
        /// Copied once from the parent during initialization; later changes on the parent are not
        /// picked up.
        /// </summary>
        private bool _useUppercaseForManualStyle;
        private ObservableRangeCollection<CustomDictionaryItemDto> _dictionaryItems;
        private CustomDictionaryItemDto _selectedDictionaryValue;
        private bool _useDictionary;
        private ManualStyleModel _valueModel;
        private string _newItemName;

        public ManualStyleViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CustomDictionaryService customDictionaryService,
            INavigationExplorer navigationExplorer)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customDictionaryService = customDictionaryService;
            _navigationExplorer = navigationExplorer;
        }

        #region Properties

        public string SelectedValueNames { get; } = string.Empty;

        public string Name => Model.GeneralStepName;

        public bool CanAdd { get; } = true;

        public ItemSelectorViewModel ParentViewModel { get; set; }

        public bool UseUppercaseForManualStyle
        {
            get => _useUppercaseForManualStyle;
            set => SetProperty(() => UseUppercaseForManualStyle, ref _useUppercaseForManualStyle, value);
        }

        public ConfigurationMasterStepType StepType => ConfigurationMasterStepType.Label;

        /// <summary>
        /// Reads and writes the model directly, without raising a change notification.
        /// </summary>
        public long? GeneralStepId
        {
            get => Model.GeneralStepId;
            set => Model.GeneralStepId = value;
        }

        public bool IsLastItem =>
            ParentViewModel.Steps?.IndexOf(this) ==
            ParentViewModel.Steps?.Count - 1;

        public bool Required { get; set; }

        /// <summary>
        /// Never assigned, so it stays false.
        /// </summary>
        public bool HasSelectedItems { get; }

        public string EnumName => null;

        /// <summary>
        /// Not filled by this class; it keeps whatever value is assigned from outside.
        /// </summary>
        public ObservableCollection<ItemStepValueViewModel<IStepValue>> Values { get; set; }

        public long? SelectedItemSetId
        {
            get => Model.SelectedItemSetId;
            set => SetProperty(() => SelectedItemSetId, () => Model.SelectedItemSetId, Model, value);
        }

        public ObservableRangeCollection<CustomDictionaryItemDto> DictionaryItems
        {
            get => _dictionaryItems;
            set => SetProperty(() => DictionaryItems, ref _dictionaryItems, value);
        }

        public CustomDictionaryItemDto SelectedDictionaryValue
        {
            get => _selectedDictionaryValue;
            set
            {
                if (SetProperty(() => SelectedDictionaryValue, ref _selectedDictionaryValue, value))
                {
                    // Prefers Description and falls back to Name. An entry named "Bold" with no
                    // description writes "Bold", and clearing the selection writes null.
                    // ValueModel must already be set by Map.
                    ValueModel.Description = value?.Description ?? value?.Name;
                }
            }
        }

        public bool UseDictionary
        {
            get => _useDictionary;
            set => SetProperty(() => UseDictionary, ref _useDictionary, value);
        }

        public string GeneralStepName
        {
            get => Model.GeneralStepName;
            set => SetProperty(() => GeneralStepName, () => Model.GeneralStepName, Model, value);
        }

        public ManualStyleModel ValueModel
        {
            get => _valueModel;
            set => SetProperty(() => ValueModel, ref _valueModel, value);
        }

        public string NewItemName
        {
            get => _newItemName;
            set => SetProperty(() => NewItemName, ref _newItemName, value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command parameter is the name typed by the user, which AddNewDictionary forwards to
        /// the dialog.
        /// </summary>
        public DelegateCommand AddNewDictionaryCommand => GetCommand<DelegateCommand, string>(() => AddNewDictionaryCommand, AddNewDictionary);

        public AsyncDelegateCommand<SearchFilterModel> SearchDictionaryItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDictionaryItemsByNameCommand, SearchDictionaryItemsByName);

        /// <summary>
        /// Present to satisfy the step interface; executing it does nothing for this step type.
        /// </summary>
        public DelegateCommand ClearSelectedValueCommand => GetCommand(() => ClearSelectedValueCommand, () => { });

        #endregion

        #region Methods

        protected override Task<bool> InitializeInternal()
        {
            // Reads the parent, so ParentViewModel must be assigned before Initialize.
            UseUppercaseForManualStyle = ParentViewModel.UseUppercaseForManualStyle;

            return base.InitializeInternal();
        }

        public void Map<T>(ConfigurationMasterStepModel step, IList<T> dimensionDimensionValues) where T : IStepValue
        {
            Model = step;
            // Uses only the first value. An empty list throws, and a value that is not a
            // ManualStyleModel leaves ValueModel null.
            ValueModel = dimensionDimensionValues.First() as ManualStyleModel;

            // Only switches UseDictionary on; a step without a dictionary keeps its previous
            // setting.
            if (step.DictionaryId.HasValue)
            {
                UseDictionary = true;
            }
        }

        private void AddNewDictionary(string name)
        {
            // The dialog reads its input from ViewParams under these two keys, so both are set
            // before it opens.
            ViewParams["Id"] = Model.DictionaryId;
            ViewParams["AddNewSearch"] = name;

            DialogResult result = _navigationExplorer.ShowCustomDictionaryDialog();

            // Only an explicit true result counts as confirmation; any other outcome leaves the
            // current selection untouched.
            if (result.Result == true)
            {
                if (Model.DictionaryId.HasValue)
                {
                    // Going through the setter also resets ValueModel.Description to null.
                    SelectedDictionaryValue = null;
                    NewItemName = null;
                }
            }
        }

        private async Task<bool> SearchDictionaryItemsByName(SearchFilterModel filter)
        {
            if (!Model.DictionaryId.HasValue)
            {
                // Without a dictionary there is nothing to search, so false is returned before any
                // service call.
                return false;
            }

            var filterModel = new CustomDictionaryItemFilter
            {
                ParentId = Model.DictionaryId.Value,
                Name = filter.Search,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                Skip = filter.Skip,
                Take = filter.Take,
            };

            var items = await _customDictionaryService.Search(filterModel);

            // Perform paged collection.
            if (filter.Skip == 0)
            {
                // With Take 20, a request with Skip 0 starts a new result set by replacing the
                // collection, while Skip 20 falls through to append the next page.
                DictionaryItems = new ObservableRangeCollection<CustomDictionaryItemDto>(items);
            }
            else
            {
                // Appending relies on an earlier Skip 0 call having created DictionaryItems.
                DictionaryItems.AddRange(items);
            }

            // True when the page returned items, and false for an empty page.
            return items.Any();
        }

        #endregion

        #region Interface Implementation

        public void Map(ConfigurationMasterStepModel step, OMS.Models.Shared.Item.ItemVariationContract model)
        {
            // This step is only mapped through the generic Map overload with a ManualStyleModel
            // value.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Empty because this step has no selectable values to clear.
        /// </summary>
        public void UnselectAll()
        {
        }

        void IItemStepViewModelBase.RaisePropertyChanged<T>(Expression<System.Func<T>> property, bool skipCanExecuteRaise, bool forceImmediateExecute)
        {
            // Explicit interface member that lets other steps raise notifications through the
            // protected base method.
            base.RaisePropertyChanged(property, skipCanExecuteRaise, forceImmediateExecute);
        }

        public void RaisePropertyChanged()
        {
            base.RaisePropertyChanged();
        }
        
        /// <summary>
        /// Empty because this step holds no selection whose change must be propagated.
        /// </summary>
        public void SelectionChanged()
        {

        }

        public void SelectRight()
        {

        }

        public Task<bool> CheckValues(IList<IItemStepViewModelBase> prevSteps)
        {
            // Always succeeds regardless of the previous steps.
            return Task.FromResult(true);
        }

        #endregion
    }
}
