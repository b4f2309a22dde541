/*
 * Models one step of an item selector wizard: it wraps a ConfigurationMasterStepModel, holds one
 * value view model per choice, and exposes a filtered subset of those choices for display. Map
 * builds the value view models and must run first, because Values stays null until then and most
 * members read it. CheckValues narrows FilteredValues to the dimension values that
 * MeasurementService still reports as available, given what earlier steps of the same item set
 * have selected. Selection changes flow back to ParentViewModel, which is told about the change,
 * refreshes every step's summary text and advances when exactly one value is picked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using MoreLinq;
using OMS.Measurements.Models.ItemSelector;
using OMS.Measurements.Services;
using OMS.Models.Shared.Base.ItemSelector;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Shared.Common.Enums.Measurements;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Measurements.ViewModels
{
    public class SimpleItemStepViewModel : EditViewModel<ConfigurationMasterStepModel>, IItemStepViewModelBase
    {
        #region fields

        /// <summary>
        /// Full list of choices, replaced as a whole by Map.
        /// </summary>
        private ObservableCollection<ItemStepValueViewModel<IStepValue>> _values;

        /// <summary>
        /// Subset actually offered; equals Values whenever CheckValues finds nothing to filter on.
        /// </summary>
        private ObservableCollection<ItemStepValueViewModel<IStepValue>> _filteredValues;

        /// <summary>
        /// Starts empty; any collection change on it runs SelectionChanged through the handler
        /// added in InitializeInternal.
        /// </summary>
        private readonly ObservableCollection<ItemStepValueViewModel<IStepValue>> _selectedItems;

        private readonly MeasurementService _measurementService;

        #endregion

        public SimpleItemStepViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, MeasurementService measurementService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _measurementService = measurementService;
            _selectedItems = [];
        }

        #region commands handlers

        public DelegateCommand ClearSelectedValueCommand => GetCommand(() => ClearSelectedValueCommand, ClearSelectedValue);

        #endregion

        public SelectionMode SelectionMode => SelectionMode.Single;

        /// <summary>
        /// Lifted int? comparison: with 3 steps and this at index 2, 2 == 2 gives true; with Steps
        /// null both sides are null and the result is also true.
        /// </summary>
        public bool IsLastItem => ParentViewModel.Steps?.IndexOf(this) == ParentViewModel.Steps?.Count - 1;

        public string EnumName => Model.Dimension?.EnumName;

        public long? GeneralStepId
        {
            get => Model.GeneralStepId;
            set => Model.GeneralStepId = value;
        }

        public bool CanAdd => Values != null && Values.Any();

        public bool HasSelectedItems => Values.Any(c => c.IsSelected);

        public ObservableCollection<ItemStepValueViewModel<IStepValue>> FilteredValues
        {
            get => _filteredValues;
            set => SetProperty(() => FilteredValues, ref _filteredValues, value, skipCanExecuteRaise: true);
        }

        public ObservableCollection<ItemStepValueViewModel<IStepValue>> Values
        {
            get => _values;
            set => SetProperty(() => Values, ref _values, value, skipCanExecuteRaise: true);
        }

        public string Name => Model.GeneralStepName;

        /// <summary>
        /// Joins the names of selected values, e.g. "Red, Blue", and gives null rather than an
        /// empty string when nothing is selected.
        /// </summary>
        public string SelectedValueNames => Values.Any(c => c.IsSelected) ? string.Join(", ", Values.Where(c => c.IsSelected).Select(c => c.Name)) : null;

        public string GeneralStepName
        {
            get => Model.GeneralStepName;
            set => SetProperty(() => GeneralStepName, () => Model.GeneralStepName, Model, value);
        }

        public long? SelectedItemSetId
        {
            get => Model.SelectedItemSetId;
            set => SetProperty(() => SelectedItemSetId, () => Model.SelectedItemSetId, Model, value);
        }

        public IList<CustomDictionaryItemDto> DictionaryItems { get; set; }

        public string GeneralStepMessage
        {
            get => Model.GeneralStepMessage;
            set => SetProperty(() => GeneralStepMessage, () => Model.GeneralStepMessage, Model, value);
        }

        public ConfigurationMasterStepType StepType
        {
            get => Model.StepType;
            set => SetProperty(() => StepType, () => Model.StepType, Model, value);
        }

        public bool Required
        {
            get => Model.Required;
            set => SetProperty(() => Required, () => Model.Required, Model, value);
        }

        public ItemSelectorViewModel ParentViewModel { get; set; }

        public string Question { get; set; }

        /// <summary>
        /// ParentViewModel is set before each value's Map and Initialize run, so a value can reach
        /// its step during setup. The final CheckValues(null) takes the unfiltered branch and sets
        /// FilteredValues to the new Values. Being async void, callers cannot await that check.
        /// </summary>
        public async void Map<T>(ConfigurationMasterStepModel model, IList<T> values) where T : IStepValue
        {
            Model = model;
            List<ItemStepValueViewModel<IStepValue>> viewModels = [];
            foreach (var value in values)
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemStepValueViewModel<IStepValue>>();
                viewModel.ParentViewModel = this;
                viewModel.Map(value);
                viewModel.Initialize();
                viewModels.Add(viewModel);
            }

            Values = new(viewModels);
            await CheckValues(null);
        }

        public void Map(ConfigurationMasterStepModel step, OMS.Models.Shared.Item.ItemVariationContract model)
        {
            // Variation steps get an ItemVariableStepViewModel; this step is built only through the generic Map overload.
            throw new NotSupportedException();
        }

        public async Task<bool> CheckValues(IList<IItemStepViewModelBase> prevSteps)
        {
            // No earlier steps, or a step bound to an enum dimension, means no filtering.
            if (prevSteps == null || !string.IsNullOrWhiteSpace(Model.Dimension?.EnumName))
            {
                FilteredValues = Values;
                return true;
            }

            // Only the first value's model decides whether this step is filtered at all; a step
            // whose values are not dimension values keeps the full list. An empty Values also
            // keeps the full list.
            if (Values.FirstOrDefault()?.Model is not DimensionValueModel)
            {
                FilteredValues = Values;
                return true;
            }

            // Only earlier steps that share this step's item set count as context.
            var prevValues = prevSteps.Where(x => x.SelectedItemSetId == SelectedItemSetId).SelectMany(x => x.Values).ToList();
            if (!prevValues.Any())
            {
                FilteredValues = Values;
                return true;
            }

            // May be empty when earlier steps have no selected dimension values; the service is
            // still called with the empty list.
            var prevDimensions = prevValues.Where(x => x.Model is DimensionValueModel && x.IsSelected).Select(x => x.Model as DimensionValueModel).ToList();
            var dimensionsSet = ParentViewModel.ValueSets.Where(x => x.ItemSetId == SelectedItemSetId).ToList();
            // Not empty here, since the first value was already checked to be a
            // DimensionValueModel.
            var actualDimensions = Values.Select(x => x.Model as DimensionValueModel).Where(x => x != null).ToList();

            IList<DimensionValueDto> availableValues = null;
            if (actualDimensions.Any())
            {
                // SelectedItemSetId must have a value at this point, or .Value throws.
                availableValues = await _measurementService.CheckAvailableMeasurements(SelectedItemSetId.Value, prevDimensions, actualDimensions, true);
            }

            // Keeps the order of Values and drops each value whose Id is missing from the service
            // result; if no availability list was fetched, the result is empty.
            var checkedValues = new ObservableCollection<ItemStepValueViewModel<IStepValue>>();
            foreach (var item in Values)
            {
                var dimValue = item.Model;
                DimensionValueModel dimensionModel = dimValue as DimensionValueModel;
                if (dimensionModel != null && availableValues != null && availableValues.Any(x => x.Id == dimensionModel.Id))
                {
                    checkedValues.Add(item);
                }
            }
            
            FilteredValues = checkedValues;
            return true;
        }

        /// <summary>
        /// The parent's Unselect is awaited first, so the refreshed names and HasSelectedItems on
        /// all steps reflect whatever it changed.
        /// </summary>
        public async void SelectionChanged()
        {
            await ParentViewModel.Unselect(this, HasSelectedItems);
            ParentViewModel.RaiseCanExecuteChanged();
            // Refreshes the summary text on every step, not only this one, because it reads across
            // steps.
            ParentViewModel.Steps.ForEach(c => c.RaisePropertyChanged(() => SelectedValueNames, false, true));
            ParentViewModel.Steps.ForEach(c => c.RaisePropertyChanged(() => HasSelectedItems));

            // Exactly one selected value advances the wizard automatically; zero or several leave
            // the user on this step.
            if (Values.Count(c => c.IsSelected) == 1)
            {
                ParentViewModel.NextCommand.Execute();
            }

            RaisePropertyChanged(nameof(HasSelectedItems));
        }

        public void SelectRight()
        {
            // Throws InvalidOperationException if no value is selected; the selected value's Id
            // becomes the item set id that later steps filter by.
            SelectedItemSetId = Values.First(c => c.IsSelected).Id;
        }

        public void UnselectAll()
        {
            Values.ForEach(c => c.Unselect());
        }

        public void RaisePropertyChanged()
        {
            // A null property name tells WPF bindings that every property may have changed.
            base.RaisePropertyChanged((string)null);
        }

        protected override Task<bool> InitializeInternal()
        {
            // The weak event manager keeps the collection from holding this view model alive;
            // DestroyInternal removes the same handler.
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
            // Skips the loop when nothing is selected, so no IsSelected setters run needlessly.
            if (!HasSelectedItems)
            {
                return;
            }

            foreach (var value in Values) 
            {
                value.IsSelected = false;
            }
        }

        /// <summary>
        /// Lets callers that hold steps only as IItemStepViewModelBase, such as the refresh over
        /// ParentViewModel.Steps, raise this step's change notifications.
        /// </summary>
        void IItemStepViewModelBase.RaisePropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property, bool skipCanExecuteRaise, bool forceImmediateExecute)
        {
            RaisePropertyChanged(property, skipCanExecuteRaise, forceImmediateExecute);
        }
    }
}
