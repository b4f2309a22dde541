/*
 * Backs one editable row of the markered request panel: an item, its quantity, a chosen marker and
 * a work order template, with validation that ties the quantity to whole markers. Choosing a
 * marker sets MarkerCount and then recalculates MinOrderQty for every sibling row in the panel's
 * GroupedItems that shares the dimension, the marker and the remaining dimension values. Those
 * rows then order the same number of markers. Validate first requires every mandatory custom field
 * copied from the panel in SetItem to have a value. Paged searches fill the marker and template
 * lists, and dialogs are handed to the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Markers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.ItemSetItem;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Dictionaries.CustomDictionary;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel
{
    public class CreateProductionMarkeredRequestViewModel : CreateProductionMarkeredRequestViewModelBase, IBaseListGroupItemModel, Helpers.IAssignMarkerGroupingItem
    {
        private readonly MarkerService _markerService;
        private readonly WorkOrderService _workOrderService;
        private ObservableRangeCollection<MarkerShortDto> _markers;
        private string _selectedMarkerName;
        private decimal? _markerCount;
        private ObservableRangeCollection<NameDto> _workOrderTemplates;
        private IList<CustomDictionaryOrderValueModel> _customDictionaryModels;

        public CreateProductionMarkeredRequestViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ItemService itemService,
            MarkerService markerService,
            WorkOrderService workOrderService)
            : base(validationManager,viewParams, navigationManager, messenger, itemService)
        {
            _markerService = markerService;
            _workOrderService = workOrderService;
            // Each instance gets a fresh Guid, separate from the Id that IIdModel exposes.
            Identifier = Guid.NewGuid();
        }

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchMarkersCommand =>
            GetAsyncCommand(() => SearchMarkersCommand, SearchMarkers);

        public AsyncDelegateCommand<SearchFilterModel> SearchWorkOrderTemplatesCommand =>
            GetAsyncCommand(() => SearchWorkOrderTemplatesCommand, SearchWorkOrderTemplates);

        public DelegateCommand ShowAddStoreDialogCommand =>
            GetCommand(() => ShowAddStoreDialogCommand, ShowAddStoreDialog);

        public DelegateCommand ShowSplitPhasesCommand =>
            GetCommand(() => ShowSplitPhasesCommand, ShowSplitPhasesDialog);

        #endregion

        public Guid Identifier { get; }

        /// <summary>
        /// An empty row skips the required rules on the marker and its name.
        /// </summary>
        public bool SkipValidation => IsEmptyItem;

        /// <summary>
        /// Shown when ValidateQty fails; a null MinOrderQty is rounded as 0.
        /// </summary>
        public string QtyErrorMessage => $@"Qty should be multiply to the {RoundHelper.RoundQty(MinOrderQty ?? 0)}.";

        /// <summary>
        /// Unless the row is empty, Qty must be present and at least 0.001. The action rule then
        /// requires it to match MinOrderQty once a marker is chosen.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(IsEmptyItem))]
        [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.",
            IsDisableValidationProperty = nameof(IsEmptyItem))]
        [ActionRule(Action = nameof(ValidateQty), ErrorMessageProperty = nameof(QtyErrorMessage))]
        public override decimal? Qty { get => Model.Qty; set => SetProperty(() => Qty, () => Model.Qty, Model, value); }

        [RequiredRule(IsDisableValidationProperty = nameof(SkipValidation))]
        public MarkerShortDto SelectedMarker
        {
            get => Model.SelectedMarker;
            set
            {
                // A new marker changes how many markers the quantity needs; its name is what the row's rule requires.
                _selectedMarkerName = value?.Name;
                // MarkerCount and the sibling minimums are recomputed only when SetProperty
                // reports a change.
                if (SetProperty(() => SelectedMarker, () => Model.SelectedMarker, Model, value))
                    CalculateMarkerCount();
            }
        }

        [RequiredRule(IsDisableValidationProperty = nameof(SkipValidation))]
        public string SelectedMarkerName => _selectedMarkerName;

        public ObservableRangeCollection<MarkerShortDto> Markers { get => _markers; set => SetProperty(() => Markers, ref _markers, value); }

        public decimal? MinOrderQty { get => Model.MinOrderQty; set => SetProperty(() => MinOrderQty, () => Model.MinOrderQty, Model, value); }

        public NameDto WorkOrderTemplate => Model.WorkOrderTemplate;

        public ObservableRangeCollection<NameDto> WorkOrderTemplates { get => _workOrderTemplates; set => SetProperty(() => WorkOrderTemplates, ref _workOrderTemplates, value); }

        /// <summary>
        /// Nullable equality: true when both are null, false when only one is.
        /// </summary>
        public bool IsCorrectQty => MinOrderQty == Qty;

        public bool FirstItemInGroup { get; set; }

        public bool FirstItemInItemSet { get; set; }
        /// <summary>
        /// Null when no item is selected; AssignMarkerGroupingHelper orders rows by this value.
        /// </summary>
        public long? ItemSetId => SelectedItem?.ParentId;

        public string ItemSetName { get; set; }

        public long? DimensionId { get; set; }

        public long? DimensionValueId { get; set; }

        public string DimensionValueName { get; set; }

        public decimal? DimensionValueQty { get; set; }

        public bool LastItemInGroup { get; set; }

        public IList<CreateProductionMarkeredRequestQtyViewModel> MarkerRelations { get; set; }

        public decimal? MarkerCount => _markerCount;

        public override async Task SetItem(ItemSetItemDto value, bool setDefaultValue, bool isDisabled)
        {
            await base.SetItem(value, setDefaultValue, isDisabled);
            // A row that takes an item takes the panel's custom fields, each with no value yet.
            InitCustomDictionaries();
        }

        /// <summary>
        /// Returns the live list, not a copy; null until SetItem runs, or when the panel has no
        /// custom dictionaries.
        /// </summary>
        public IList<CustomDictionaryOrderValueModel> GetCustomDictionaries()
        {
            return _customDictionaryModels;
        }
        
        public void UpdateCustomDictionary(CustomDictionaryOrderValueModel dictionary)
        {
            // Matches by dictionary Id. A match is removed and the new entry appended, so an
            // updated field moves to the end of the list. The list must be non-null here.
            var oldDictionary =
                _customDictionaryModels.FirstOrDefault(x => x.Dictionary.Id == dictionary.Dictionary.Id);
            if (oldDictionary == null)
            {
                _customDictionaryModels.Add(dictionary);
                return;
            }
    
            _customDictionaryModels.Remove(oldDictionary);
            _customDictionaryModels.Add(dictionary);
        }

        public override ValidationResult Validate()
        {
            if (_customDictionaryModels != null)
            {
                // A mandatory field with a null Value fails the row before any attribute rule is
                // checked.
                var hasEmptyRequiredCustomDictionary = 
                    _customDictionaryModels.Any(x => x.Dictionary.IsRequired && x.Value == null);
                if (hasEmptyRequiredCustomDictionary)
                {
                    return ValidationResult.Fail;
                }
            }
            
            return base.Validate();
        }

        private void CalculateMarkerCount()
        {
            // Rounds up to whole markers: Qty 250 with a marker of 100 gives 2.5, so MarkerCount
            // is 3. The count is null if either input is missing.
            _markerCount = Qty == null || SelectedMarker == null ? (decimal?)null : Math.Ceiling(Qty.Value / SelectedMarker.Qty .Value);
            RaisePropertyChanged(() => MarkerCount);
            // Runs after MarkerCount is stored, since the sibling calculation reads this row's
            // count too.
            CalculateExpectedQty();
        }

        private async Task<bool> SearchMarkers(SearchFilterModel filter)
        {
            // Searches only markers of the selected item, so SelectedItem must be set.
            var result = await _markerService.SearchForItemSetItem(new MarkerFilter
            {
                ItemSetItemId = SelectedItem.Id,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
            });

            // The first page (Skip 0) replaces the list; later pages append to it.
            if (filter.Skip == 0)
            {
                Markers = new ObservableRangeCollection<MarkerShortDto>(result);
            }
            else
            {
                Markers.AddRange(result);
            }

            // True when this page returned rows.
            return result.Any();
        }

        private void CalculateExpectedQty()
        {
            var parentViewModel = GetParentViewModel();
            // Without the panel or its grouped rows there are no siblings to align.
            if (parentViewModel?.GroupedItems == null)
            { 
                return;
            }

            // Siblings share this row's DimensionId and marker, where two null markers count as a
            // match. Their item dimension ids, minus each row's own DimensionValueId and sorted,
            // must also equal this row's. This row matches itself, so the list is never empty.
            var products = parentViewModel.GroupedItems
                .Where(x =>
                    x.DimensionId == DimensionId
                    && x.SelectedMarker?.Id == SelectedMarker?.Id 
                    && x.SelectedItem.Dimensions.Where(c => c.Id != x.DimensionValueId).OrderBy(c => c.Id).Select(c => c.Id.Value).ToList()
                    .SequenceEqual(SelectedItem.Dimensions.Where(z => z.Id != DimensionValueId).OrderBy(c => c.Id).Select(c => c.Id.Value).ToList()))
                .ToList();

            // Max skips null counts. For example, counts 3 and 2 give 3, so markers of 100 and 80
            // set MinOrderQty to 300 and 240.
            var markerCount = products.Max(x => x.MarkerCount);
            // Rows without a marker keep their MinOrderQty.
            foreach (var product in products.Where(x => x.SelectedMarker != null))
            {
                product.MinOrderQty =
                    markerCount * product.SelectedMarker.Qty;

                // Each changed row refreshes its bindings; then the panel refreshes and
                // availability is reloaded without awaiting it.
                product.RaisePropertiesChanged();
            }

            parentViewModel.RaisePropertiesChanged();
            parentViewModel.UpdateInventoryAvailability().Forget();
        }

        private bool ValidateQty()
        {
            // With no marker there is no total to match, so any quantity passes this rule.
            if (SelectedMarker == null)
            {
                return true;
            }

            // Qty must equal the computed marker total exactly.
            return Qty == MinOrderQty;
        }

        private async Task<bool> SearchWorkOrderTemplates(SearchFilterModel filter)
        {
            // Same paging as SearchMarkers: Skip 0 replaces the template list and later pages
            // append.
            var result = await _workOrderService.SearchShortTemplates(filter);

            if (filter.Skip == 0)
            {
                WorkOrderTemplates = new ObservableRangeCollection<NameDto>(result);
            }
            else
            {
                WorkOrderTemplates.AddRange(result);
            }

            return result.Any();
        }

        private void ShowAddStoreDialog()
        {
            // The panel owns the dialog and receives this row; nothing happens if the parent is
            // not the panel.
            var parentViewModel = GetParentViewModel();
            parentViewModel?.ShowAddStoreDialog(this);
        }

        private void ShowSplitPhasesDialog()
        {
            var parentViewModel = GetParentViewModel();
            parentViewModel?.ShowSplitPhasesDialog(this);
        }

        private CreateProductionMarkeredRequestPanelViewModel GetParentViewModel()
        {
            // Null when ParentViewModel is missing or of another type.
            return ParentViewModel as CreateProductionMarkeredRequestPanelViewModel;
        }

        private void InitCustomDictionaries()
        {
            // Wraps each panel dictionary in a new model with no Value, replacing earlier entries;
            // the result is null when the panel has none.
            _customDictionaryModels = GetParentViewModel().CustomDictionaries?.Select(x => new CustomDictionaryOrderValueModel
            {
                Dictionary = x
            }).ToList();
        }

        /// <summary>
        /// Explicit IIdModel.Id forwards to the base Id.
        /// </summary>
        long? IIdModel.Id
        {
            get => base.Id;
            set => base.Id = value;
        }
    }
}
