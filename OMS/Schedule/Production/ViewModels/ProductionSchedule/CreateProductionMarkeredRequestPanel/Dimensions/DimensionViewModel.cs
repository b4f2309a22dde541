/*
 * Manages one dimension's values, the subset currently shown, and an all-selected flag, and relays
 * selection changes to the panel view model. Model and ParentViewModel must be set and Initialize
 * called before selection or filtering, since those paths dereference Parameters, the filtered
 * list and the parent with null-forgiving operators. FilterParametersAsync narrows the shown
 * values by asking the measurement service which ones remain available, given the values selected
 * in dimensions of lower Order. Bulk unchecking touches only the shown values and reports one
 * dimension-level change to the panel instead of one per value.
 */
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Measurements.Services;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Shared.Common;
using OMS.ViewModels.Schedule.Production.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dimensions
{
    public class DimensionViewModel<TParent, TItem> : NotificationObject<DimensionDto>
        where TParent : CreateProductionMarkeredRequestPanelViewModelBase<TItem>
        where TItem : CreateProductionMarkeredRequestViewModelBase
    {
        private readonly MeasurementService? _measurementService;
        /// <summary>
        /// Weak reference to the panel; the ParentViewModel getter returns its Target with a
        /// null-forgiving operator.
        /// </summary>
        private WeakReferenceEx<TParent>? _parentViewModel;

        private List<DimensionParameterViewModel<TParent, TItem>>? _parameters;
        /// <summary>
        /// Subset actually shown; SelectedAll and SetSelectAll work on this list, not on
        /// Parameters.
        /// </summary>
        private List<DimensionParameterViewModel<TParent, TItem>>? _filteredParameters;
        private bool _selectedAll;
        
        public DimensionViewModel(MeasurementService measurementService)
        {
            _measurementService = measurementService;
        }

        public DelegateCommand UncheckAllDimensionValuesCommand =>
            GetCommand(() => UncheckAllDimensionValuesCommand, UncheckAllDimensionValues);

        public TParent ParentViewModel
        {
            get => _parentViewModel?.Target!;
            set => _parentViewModel = new WeakReferenceEx<TParent>(value);
        }

        public bool SelectedAll => _selectedAll;

        public string DimensionName
        {
            get => Model.Name;
            set => SetProperty(() => DimensionName, () => Model.Name, Model, value);
        }

        public List<DimensionParameterViewModel<TParent, TItem>>? Parameters
        {
            get => _parameters;
            set
            {
                _parameters = value;
                RaisePropertyChanged(() => Parameters, false, true);
            }
        }

        public List<DimensionParameterViewModel<TParent, TItem>>? FilteredParameters
        {
            get => _filteredParameters;
            set
            {
                _filteredParameters = value;
                RaisePropertyChanged(() => FilteredParameters, false, true);
            }
        }

        public void OnDimensionSelectionChanged(DimensionParameterViewModel<TParent, TItem> parameter)
        {
            // Only the shown values count. With three shown and all selected, SelectedAll is true
            // even if a hidden value is unchecked, and an empty shown list also gives true because
            // All holds on no elements.
            _selectedAll = _filteredParameters!.All(x => x.Selected);
            RaisePropertyChanged(() => SelectedAll, false, true);
            
            ParentViewModel!.OnDimensionSelectionChanged(parameter.Model, parameter.Selected);
        }

        public void Initialize(DimensionGroupModel? dimensionGroup)
        {
            // Rebuilds every value view model, so earlier selections are dropped, and the shown
            // list is reset to all values.
            Parameters = Model.Values
                .Select(x => new DimensionParameterViewModel<TParent, TItem>(x, this))
                .ToList();
            // A separate copy, so later filtering never alters Parameters.
            FilteredParameters = Parameters.ToList();

            // Restores selections from the saved group by Id. Each one goes through the Selected
            // setter, so the panel is notified once per restored value. Every value is assumed to
            // have an Id.
            if (dimensionGroup?.DimensionValueIds?.Length > 0)
            {
                foreach (var dimensionParameterViewModel in Parameters)
                {
                    if (dimensionGroup.DimensionValueIds.Contains(dimensionParameterViewModel.Model.Id!.Value))
                    {
                        dimensionParameterViewModel.Selected = true;
                    }
                }
            }
        }

        public async Task FilterParametersAsync()
        {            
            IList<DimensionValueDto>? availableDimensions = null;
            // Selected values of every dimension ordered before this one, taken from their full
            // Parameters lists, act as the constraints for this dimension.
            var parentAllSelectedDimensions = ParentViewModel!.Dimensions!
                .Where(x => x.Model.Order < Model.Order)
                .SelectMany(x => x.Parameters!.Where(c => c.Selected)).Select(x => x.Model).ToList();
            // Holds every value of this dimension, whether selected or not.
            var allSelectedDimensions = Parameters!.Select(x => x.Model).ToList();

            // With nothing selected in earlier dimensions no request is made, availableDimensions
            // stays null, and every value is shown.
            if (parentAllSelectedDimensions.Any())
            {
                availableDimensions = await _measurementService!.CheckAvailableMeasurements(
                    _parentViewModel!.Target.SelectedItemSet!.Id!.Value,
                    parentAllSelectedDimensions,
                    allSelectedDimensions, false);
            }

            var stackWithAvailableDimensions = new List<DimensionParameterViewModel<TParent, TItem>>();
            foreach (var valueViewModel in Parameters!)
            {
                // Matches by Id and keeps the order of Parameters. With Parameters S, M, L and a
                // result of L, S, the shown list becomes S, L.
                if (availableDimensions == null ||
                    availableDimensions.Any(x => x.Id == valueViewModel.Model.Id))
                {
                    stackWithAvailableDimensions.Add(valueViewModel);
                }
            }

            FilteredParameters = stackWithAvailableDimensions;
        }
        
        private void SetSelectAll(bool value)
        {
            foreach (var item in _filteredParameters!)
            {
                // notifyParent is false, so values do not report one by one; the single
                // dimension-level call below replaces those reports.
                item.ChangeSelected(value, false);
            }
            
            ParentViewModel!.OnDimensionTypeSelectionChanged(Model, value);
        }

        private void UncheckAllDimensionValues()
        {
            SetSelectAll(false);
            // Set directly rather than recomputed, after the shown values have been unchecked.
            _selectedAll = false;
            RaisePropertyChanged(() => SelectedAll, false, true);
        }
    }
}
