/*
 * Presents an item variation question as a single-choice step in the item selector. Map copies the
 * contract's options into ItemVariationOptionModel objects and wraps each in a container-resolved
 * ItemStepValueViewModel whose parent is this step. The wrapped options are then published as
 * Values. Toggling a value calls back into SelectionChanged, which awaits the parent's Unselect,
 * refreshes its commands and has every step re-raise SelectedValueNames. Map must run before
 * members that read Model, Values or the step model are used, because those start null.
 */
using System.Collections.ObjectModel;
using OMS.Measurements.Models.ItemSelector;
using OMS.Models.Shared.Base.ItemSelector;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Item;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums.Measurements;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MoreLinq;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using System.Windows.Controls;
using OMS.ViewModels.Core.Locators;
using OMS.Domain.Models.Item;
using OMS.Server.Core.DataContracts;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Measurements.ViewModels
{
    public class ItemVariableStepViewModel : EditViewModel<ItemVariationContract>, IItemStepViewModelBase
    {
        private readonly ItemService _itemService;
        private ObservableCollection<ItemStepValueViewModel<IStepValue>> _values;
        /// <summary>
        /// Created in the constructor and observed only between InitializeInternal and
        /// DestroyInternal; any add or remove on it calls SelectionChanged.
        /// </summary>
        private ObservableCollection<ItemStepValueViewModel<IStepValue>> _selectedItems;
        /// <summary>
        /// Set by Map; Required reads and writes through it, so Required needs Map to have run
        /// first.
        /// </summary>
        private ConfigurationMasterStepModel _configurationMasterStepModel;

        public ItemVariableStepViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ItemService itemService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemService = itemService;
            _selectedItems = new ObservableCollection<ItemStepValueViewModel<IStepValue>>();
        }

        #region Properties

        public string EnumName => null;

        public SelectionMode SelectionMode => SelectionMode.Single;

        public ConfigurationMasterStepType StepType => ConfigurationMasterStepType.ItemProperty;

        /// <summary>
        /// True once Map has produced at least one option; false when the contract had no options.
        /// </summary>
        public bool CanAdd => Values.Any();

        public ObservableCollection<ItemStepValueViewModel<IStepValue>> Values
        {
            get => _values;
            set => SetProperty(() => Values, ref _values, value);
        }

        public long? GeneralStepId { get; set; }

        public bool HasSelectedItems => Values.Any(x => x.IsSelected);

        public string Name => Model.Question;

        public string Question => Model.Question;

        public string SelectedValueNames
        {
            get
            {
                // Returns null rather than an empty string when nothing is selected.
                if (!Values.Any(x => x.IsSelected))
                {
                    return null;
                }

                // Names are joined in Values order, e.g. selected "Red" and "Blue" give "Red,
                // Blue".
                return string.Join(", ", Values.Where(x => x.IsSelected).Select(x => x.Name));
            }
        }

        public ItemSelectorViewModel ParentViewModel { get; set; }

        /// <summary>
        /// With 3 steps and this one at index 2, both sides are 2 and the result is true. If Steps
        /// is null, both sides are null and the lifted comparison also yields true.
        /// </summary>
        public bool IsLastItem =>
            ParentViewModel.Steps?.IndexOf(this) ==
            ParentViewModel.Steps?.Count - 1;

        public bool Required
        {
            get => _configurationMasterStepModel.Required;
            // Writes the new value into the step model's Required rather than into a field of this
            // class.
            set => SetProperty(() => Required, () => _configurationMasterStepModel.Required, _configurationMasterStepModel, value);
        }

        #endregion

        #region Commands

        public DelegateCommand ClearSelectedValueCommand => GetCommand(() => ClearSelectedValueCommand, ClearSelectedValue);

        #endregion

        #region Methods

        protected override Task<bool> InitializeInternal()
        {
            // The weak event manager lets the collection hold the handler without keeping this
            // view model alive; the handler is detached again in DestroyInternal.
            CollectionChangedEventManager.AddHandler(_selectedItems, OnSelectedItemsCollectionChanged);
            return base.InitializeInternal();
        }

        protected override void DestroyInternal()
        {
            CollectionChangedEventManager.RemoveHandler(_selectedItems, OnSelectedItemsCollectionChanged);
            base.DestroyInternal();
        }

        private void OnSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SelectionChanged();
        }

        private void ClearSelectedValue()
        {
            if (!HasSelectedItems)
            {
                return;
            }

            // Each value whose flag actually changes goes through its setter, which calls
            // SelectionChanged on this step once per changed value.
            foreach (var _ in Values)
            {
                _.IsSelected = false;
            }
        }

        /// <summary>
        /// Called by value view models when their selection flips. Being async void, callers are
        /// not made to wait for the awaited Unselect.
        /// </summary>
        public async void SelectionChanged()
        {
            await ParentViewModel.Unselect(null);
            ParentViewModel.RaiseCanExecuteChanged();
            // Every step raises a change for SelectedValueNames, so summary text refreshes across
            // the whole selector, not only this step.
            ParentViewModel.Steps.ForEach(c =>
            {
                c.RaisePropertyChanged(() => SelectedValueNames);
            });
        }

        /// <summary>
        /// Explicit interface member that exposes the protected base raise, letting other steps
        /// trigger notifications here as SelectionChanged does.
        /// </summary>
        void IItemStepViewModelBase.RaisePropertyChanged<T>(Expression<System.Func<T>> property, bool skipCanExecuteRaise, bool forceImmediateExecute)
        {
            base.RaisePropertyChanged(property, skipCanExecuteRaise, forceImmediateExecute);
        }

        public void UnselectAll()
        {
            // Uses Unselect rather than the setter, so clearing all values triggers no
            // SelectionChanged calls.
            Values.ForEach(c =>
            {
                c.Unselect();
            });
        }

        public void RaisePropertyChanged()
        {
            base.RaisePropertyChanged();
        }

        #endregion

        #region Interface Implementation

        public IList<CustomDictionaryItemDto> DictionaryItems { get; set; }

        public void Map<T>(ConfigurationMasterStepModel step, IList<T> dimensionDimensionValues) where T : IStepValue
        {
            // This step is only mapped from an ItemVariationContract through the other Map
            // overload.
            throw new System.NotSupportedException();
        }

        public long? SelectedItemSetId { get; set; }

        public void SelectRight()
        {
            // First throws if no value is selected, so callers must ensure HasSelectedItems
            // beforehand.
            SelectedItemSetId = Values.First(c => c.IsSelected).Id;
        }

        public Task<bool> CheckValues(IList<IItemStepViewModelBase> prevSteps)
        {
            return Task.FromResult(true);
        }

        public void Map(ConfigurationMasterStepModel step, ItemVariationContract model)
        {
            Model = model;

            _configurationMasterStepModel = step;
            // The stored id is kept as is; the values' IsSelected flags are not set from it here.
            SelectedItemSetId = step.SelectedItemSetId;

            GeneralStepId = step.GeneralStepId;
            var data = new List<ItemStepValueViewModel<IStepValue>>();

            // Null Options become an empty array, leaving Values empty and CanAdd false.
            var options = (model.Options ?? new ItemVariationOptionContract[0])
                .Select(x => new ItemVariationOptionModel
            {
                Id = x.Id,
                IsChecked = x.IsChecked,
                Text = x.Text,
                Amount = x.Amount,
            })
                    .ToArray();

            foreach (var variationItem in options)
            {
                // A fresh instance is resolved per option; ParentViewModel is set before
                // Initialize so the value can reach this step from the start.
                var valueModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemStepValueViewModel<IStepValue>>();
                valueModel.ParentViewModel = this;
                valueModel.Map(variationItem);
                valueModel.Initialize();

                data.Add(valueModel);
            }

            // The whole collection is replaced at once, giving a single Values change
            // notification.
            Values = new ObservableCollection<ItemStepValueViewModel<IStepValue>>(data);
        }

        #endregion
    }
}
