/*
 * Backs one bill-of-material line in the work order editor by exposing a
 * WorkOrderBillOfMaterialModel to the view. Most properties read and write the model through
 * SetProperty. Choosing an item can load the item's extra info, decides whether units of measure
 * apply, tells the parent editor, may open the unit selector and sets a per-unit rate. Changing
 * the unit goes through SetUnitOfMeasure and UpdateByUnitOfMeasure, which ask WorkOrderService to
 * convert the line's quantities from the old unit to the new one. The search commands page items
 * and units into collections, and item search needs ParentViewModel to be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Managers;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.WorkOrder.ProductionLine;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UnitOfMeasure.Models.WorkOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.WorkOrder.ProductionLine.Enums;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.WorkOrder.ProductionLine
{
    public partial class WorkOrderBillOfMaterialViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService,
        UnitOfMeasureManager unitOfMeasureManager,
        NavigationExplorer navigationExplorer,
        WorkOrderService workOrderService)
        : EditViewModel<WorkOrderBillOfMaterialModel>(validationManager, viewParams, navigationManager,
            messenger), ISelectableItemViewModel
    {
        #region ISelectableItemViewModel

        /// <summary>
        /// Each command comes from the base class's GetAsyncCommand or GetCommand. The search
        /// handlers receive a SearchFilterModel that carries the search text and the Skip and Take
        /// paging values.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByNameAsync);
        public AsyncDelegateCommand<SearchFilterModel> SearchUnitOfMeasuresCommand => GetAsyncCommand(() => SearchUnitOfMeasuresCommand, SearchUnitOfMeasures);
        public DelegateCommand EditSettingsCommand => GetCommand(() => EditSettingsCommand, EditSettings);

        public SimpleAsyncDelegateCommand ShowUomSelectorEditDialogCommand => GetAsyncCommand(() => ShowUomSelectorEditDialogCommand, ShowUomSelectorEditDialog);

        private readonly ItemService _itemService = itemService;
        private readonly UnitOfMeasureManager _unitOfMeasureManager = unitOfMeasureManager;
        private readonly NavigationExplorer _navigationExplorer = navigationExplorer;
        private readonly WorkOrderService _workOrderService = workOrderService;
        
        /// <summary>
        /// The parent editor is held through WeakReferenceEx. The getter returns null until the
        /// setter has run, which is why most calls below use ?. on it.
        /// </summary>
        private WeakReferenceEx<WorkOrderEditViewModel> _parentViewModel;
        /// <summary>
        /// Only a search with Skip 0 creates this collection. A later page calls AddRange on it, so
        /// that page assumes a first-page search has already run.
        /// </summary>
        private ObservableRangeCollection<SellingItemModel> _items = null!;
        private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures = null!;
        private bool _selected;
        private bool _canUseUnitsOfMeasure;
        /// <summary>
        /// This value lives on the view model, not the model. SetItem fills it from the item's
        /// InStock, and a unit change rescales it.
        /// </summary>
        private decimal _realAvailableQty;
        private bool _allQtyIsAvailable;
        /// <summary>
        /// Holds the last non-null unit, so a change from no unit back to a unit still converts
        /// from the unit used before.
        /// </summary>
        private UnitOfMeasureDto? _lastSelectedUnitOfMeasure;
        private bool _hasUomExtendedSettings;
        
        /// <summary>
        /// Starts true and is recomputed in SetItem. InitializeInternal derives a rate only for
        /// lines where this is false.
        /// </summary>
        private bool _isEmptyItem = true;
        /// <summary>
        /// Cost per unit of the line. On initialization it is TotalCost / Qty, so TotalCost 50 and
        /// Qty 4 give 12.5. On item selection it is taken from the item's cost.
        /// </summary>
        private decimal? _internalRate;

        public WorkOrderEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new(value);
        }
        
        public bool Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); } }
        /// <summary>
        /// The explicit interface member shares _selected and raises the same notification, so both
        /// ways of setting it stay in step.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); } }
        
        public bool IsEmptyItem
        {
            get => _isEmptyItem;
            set
            {
                _isEmptyItem = value;
                RaisePropertyChanged(() => IsEmptyItem);
            }
        }
        
        [RequiredRule]
        public SellingItemModel SelectedItem
        {
            get => Model.Item;
            // SetItem runs without being awaited. Its SetProperty call comes before any await, so
            // the model holds the new item at once, while the extra info load and the dialog
            // finish later.
            set => SetItem(value).Forget();
        }

        [RequiredRule]
        public decimal? Qty
        {
            get => Model.Qty;
            set => SetProperty(() => Qty, () => Model.Qty, Model, value);
        }

        public decimal? UnitsPerQty { get => Model.UnitsPerQty; set => SetProperty(() => UnitsPerQty, () => Model.UnitsPerQty, Model, value); }

        public decimal? OriginalQty
        {
            get => Model.OriginalQty;
            set => SetProperty(() => OriginalQty, () => Model.OriginalQty, Model, value);
        }

        public decimal AllocatedQty
        {
            get => Model.AllocatedQty;
            set => SetProperty(() => AllocatedQty, () => Model.AllocatedQty, Model, value);
        }

        public decimal ScannedQty => Model.ScannedQty;
        
        public bool CanUseUnitsOfMeasure
        {
            get => _canUseUnitsOfMeasure;
            set
            {
                _canUseUnitsOfMeasure = value;
                RaisePropertyChanged(() => CanUseUnitsOfMeasure);
            }
        }

        /// <summary>
        /// Validation of this field applies only while CanUseUnitsOfMeasure is true, so lines whose
        /// item has no unit pass without one.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(CanUseUnitsOfMeasure))]
        public UnitOfMeasureDto? UnitOfMeasure
        {
            get => Model.UnitOfMeasure;
            // Runs without being awaited and with doNotUpdateQty false, so a change made through
            // the view also converts Qty once the service call returns.
            set => SetUnitOfMeasure(value, false).Forget();
        }

        public ObservableRangeCollection<SellingItemModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }
        
        public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures
        {
            get => _unitOfMeasures;
            set
            {
                _unitOfMeasures = value;
                RaisePropertyChanged(() => UnitOfMeasures);
            }
        }

        public WorkOrderProductionFlowModel? ProductionFlow => Model.ProductionFlow;
        
        public AllocationType AllocationType
        {
            get => Model.AllocationType;
            set => SetProperty(() => AllocationType, () => Model.AllocationType, Model, value);
        }
        public WorkOrderBillOfMaterialStatus Status => Model.Status;
        
        public bool ShowOnPickOrder => Model.ShowOnPickOrder;

        public decimal RealAvailableQty
        {
            get => _realAvailableQty;
            set
            {
                _realAvailableQty = value;
                RaisePropertyChanged(() => RealAvailableQty);
            }
        }

        public bool AllQtyIsAvailable => _allQtyIsAvailable;
        
        public decimal? AvailableQty => Model.AvailableQty;
        
        public decimal? NotAvailableQty => Model.NotAvailableQty;
        public decimal? TotalCost => Model.TotalCost;

        public bool HasUomExtendedSettings
        {
            get => _hasUomExtendedSettings;
            set
            {
                _hasUomExtendedSettings = value;
                RaisePropertyChanged(() => HasUomExtendedSettings);
            }
        }
        #endregion

        /// <summary>
        /// The finally block raises all property notifications and calls OnInitialized even when
        /// InitializeInternal throws. The exception still propagates to the caller.
        /// </summary>
        public override async Task Initialize()
        {
            try
            {
                await InitializeInternal();
            }
            finally
            {
                RaisePropertiesChanged();
                OnInitialized();
            }
        }

        /// <summary>
        /// Looks only at the unit in the item's extra info. The item's own UnitOfMeasure is not
        /// checked here, unlike in SetItem.
        /// </summary>
        public void UpdateCanUseUnitOfMeasure() => CanUseUnitsOfMeasure = SelectedItem?.AdditionalInfo?.UnitOfMeasure != null;
        
        protected override Task<bool> InitializeInternal()
        {
            // The base task is started first and returned at the end. The flags and the rate below
            // are computed synchronously while it runs, not after it finishes.
            var baseTask = base.InitializeInternal();
            UpdateCanUseUnitOfMeasure();
            
            HasUomExtendedSettings = SelectedItem?.AdditionalInfo?.HasUomExtendedSettings is true;
            
            if (!IsEmptyItem)
            {
                // A null Qty compares as false, so the rate is left unset for null or zero
                // quantities, and the division by zero is never reached.
                if (Qty > 0)
                {
                    if (TotalCost.HasValue)
                    {
                        _internalRate = TotalCost / Qty;
                    }
                    
                }
                
            }
            return baseTask;
        }

        private async Task SetItem(SellingItemModel? value)
        {
            // SetProperty returns false when the value is unchanged. Picking the same item again
            // therefore does nothing.
            if (SetProperty(() => SelectedItem, () => Model.Item, Model, value))
            {
                // Extra info is fetched only for an item that has an Id but no info yet, using the
                // parent's warehouse. Items that already carry it skip the service call.
                if (SelectedItem is {Id: not null, AdditionalInfo: null})
                {
                    SelectedItem.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel()
                    {
                        Ids = [SelectedItem.Id ?? 0],
                        UomType = UnitOfMeasureBusinessObjectType.Item,
                        WarehouseId = ParentViewModel?.Warehouse?.Id,
                    });
                }
                
                IsEmptyItem = value is null;
                ParentViewModel?.CheckAddBillOfMaterial();
                // Units apply if either the item itself or its extra info names a unit. A null
                // item gives false.
                CanUseUnitsOfMeasure = value?.UnitOfMeasure is not null || value?.AdditionalInfo?.UnitOfMeasure is not null;
                // This goes through the UnitOfMeasure setter, so the new item's unit triggers
                // quantity conversion from the previous unit.
                UnitOfMeasure = value?.UnitOfMeasure;
                // Clearing the item resets the available quantity to 0.
                RealAvailableQty = value?.InStock ?? 0m;

                ParentViewModel?.RaiseCanExecuteChanged();

                HasUomExtendedSettings = SelectedItem?.AdditionalInfo?.HasUomExtendedSettings is true;
                
                // The selector opens by itself only when both the extended unit settings flag and
                // the always-show flag are true.
                if (SelectedItem?.AdditionalInfo is {HasUomExtendedSettings: true, AlwaysShowUnitOfMeasurePopupOnPo: true})
                {
                    await ShowUomSelectorEditDialog();
                }

                if (SelectedItem is not null)
                {
                    // AvgCost is used only when it is above 0. A null or zero AvgCost falls back
                    // to ItemCost, so AvgCost 0 and ItemCost 8 give a rate of 8.
                    _internalRate = SelectedItem.AdditionalInfo?.AvgCost > 0 ? SelectedItem.AdditionalInfo.AvgCost : SelectedItem.ItemCost;
                }
            }
        }

        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            var categories = new List<long>();
            // When items must be linked to a category, the filter first uses the categories of
            // parent lines whose production flow has the same name, compared ordinally. If none
            // match, it falls back to every non-empty category line. Otherwise the list stays
            // empty.
            if (!ParentViewModel.AddItemsNotLinkedToCategory)
            {
                if (ProductionFlow is not null)
                {
                    categories = ParentViewModel.Categories.Where(x => !x.IsEmptyItem && x.SelectedCategory is not null && x.ProductionFlow.Name.Equals(ProductionFlow.Name, StringComparison.Ordinal))
                        .Select(x => x.SelectedCategory!.Id!.Value).ToList();
                }

                if (categories.Count == 0)
                {
                    categories = ParentViewModel.Categories.Where(x => !x.IsEmptyItem && x.Model.Category.Id.HasValue)
                        .Select(x => x.Model.Category.Id!.Value).ToList();
                }
            }
                    
            var itemFilter = new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                UomType = UnitOfMeasureBusinessObjectType.Item,
                IncludeGroups = true,
                IncludeAssemblyItems = true,
                LoadAdditionalInfo = true,
                CategoryIds = categories,
                ForceLoadRawMaterials = true,
                WarehouseId = ParentViewModel.Warehouse?.Id,
            };
            
            // Each BOM tab limits the search to one item type. Any other tab leaves Types unset.
            if (ParentViewModel.SelectedBomTab == WorkOrderBillOfMaterialsTabs.InventoryItems)
            {
                itemFilter.Types =
                [
                    ItemType.InventoryItem
                ];
            }
            
            if (ParentViewModel.SelectedBomTab == WorkOrderBillOfMaterialsTabs.NonInventoryItems)
            {
                itemFilter.Types =
                [
                    ItemType.NonInventoryItem
                ];
            }
            
            if (ParentViewModel.SelectedBomTab == WorkOrderBillOfMaterialsTabs.ServiceItems)
            {
                itemFilter.Types =
                [
                    ItemType.Service
                ];
            }

            if (ParentViewModel.SelectedBomTab == WorkOrderBillOfMaterialsTabs.AssemblyItems)
            {
                itemFilter.Types =
                [
                    ItemType.AssemblyItem
                ];
            }

            var result = await _itemService.Search(itemFilter);

            // A first page (Skip 0) replaces the list and later pages append to it. The return
            // value reports whether this page had any results.
            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(result);
            }
            else
            {
                Items.AddRange(result);
            }

            return result.Any();
        }

        private async Task<bool> SearchUnitOfMeasures(SearchFilterModel filter)
        {
            // Units are limited to the selected item's unit set and exclude disabled ones. With no
            // set id, the filter is sent with a null set.
            var result = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter()
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                UnitOfMeasureSetId = SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId,
                WithDisabled = false,
            });
            if (filter.Skip == 0)
            {
                UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(result);
            }
            else
            {
                UnitOfMeasures.AddRange(result);
            }

            return result.Any();
        }

        private void EditSettings()
        {
            // Hands this line to the parent's allocation check, with false as the flag.
            ParentViewModel.CheckAllocationInfo(this, false);
        }
        
        /// <summary>
        /// Stores the unit on the model and, when it really changed, converts the line's
        /// quantities from the old unit; doNotUpdateQty keeps Qty as entered.
        /// </summary>
        private async Task SetUnitOfMeasure(UnitOfMeasureDto? value, bool doNotUpdateQty)
        {
            // The old unit is read before SetProperty overwrites it, because the conversion needs
            // both units.
            var oldValue = Model.UnitOfMeasure;
            if (!SetProperty(() => UnitOfMeasure, () => Model.UnitOfMeasure, Model, value))
            {
                return;
            }

            await UpdateByUnitOfMeasure(oldValue, value, doNotUpdateQty);
        }

        /// <summary>
        /// Opens the unit-of-measure selector for the selected item and applies the chosen unit;
        /// the quantity is converted only when the user asked for it, then rounded up on request.
        /// </summary>
        private async Task ShowUomSelectorEditDialog()
        {
            // The selector needs both the item id and its unit set id. Without either, nothing
            // opens.
            if (SelectedItem?.Id == null || SelectedItem.AdditionalInfo?.UnitOfMeasureSetId == null)
            {
                return;
            }

            // The input travels through ViewParams under the key InputParameter. The current unit
            // is preselected, or the item's default unit when the line has none.
            ViewParams["InputParameter"] = new OMS.Domain.Models.UnitOfMeasure.UnitOfMeasureSelectorNavigationModel
            {
                ItemId = SelectedItem.Id.Value,
                UnitOfMeasureSetId = SelectedItem.AdditionalInfo.UnitOfMeasureSetId.Value,
                BusinessObjectType = BusinessObjectType.WorkOrder,
                SelectedUnitOfMeasure = UnitOfMeasure ?? SelectedItem.AdditionalInfo.UnitOfMeasure
            };

            // The dialog call returns synchronously. Only Result == true, meaning confirmed,
            // applies a unit.
            var response = _navigationExplorer.ShowUnitOfMeasureSelectorEditDialog();
            if (response.Result == true)
            {
                var result = response.GetOutputResult<UnitOfMeasureSelectorResult>();
                if (result.UnitOfMeasure != null)
                {
                    // ConvertQty false maps to doNotUpdateQty true, so Qty keeps its entered value
                    // while the other quantities are still converted.
                    await SetUnitOfMeasure(result.UnitOfMeasure, !result.ConvertQty);

                    // Rounding happens after conversion, so a converted 2.4 becomes 3. It is
                    // skipped when conversion was not requested.
                    if (result.ConvertQty && result.RoundUpQty && Qty.HasValue)
                    {
                        Qty = Math.Ceiling(Qty.Value);
                    }
                }
            }
        }

        private async Task UpdateByUnitOfMeasure(UnitOfMeasureDto? oldMeasure, UnitOfMeasureDto? newMeasure, bool doNotUpdateQty = false)
        {
            // A null new unit leaves every quantity as it is. Only a non-null old unit is
            // remembered.
            if (oldMeasure != null)
            {
                _lastSelectedUnitOfMeasure = oldMeasure;
            }
            
            if (newMeasure != null)
            {
                // Falls back to the remembered unit. If both are null, the conversion is sent with
                // a null source unit id.
                oldMeasure ??= _lastSelectedUnitOfMeasure;

                var result = await _workOrderService.ConvertBillOfMaterial(new ConvertUomParameter<UomWorkOrderBillOfMaterial>()
                {
                    FromMeasure = new UomObject()
                    {
                        UnitOfMeasureId = oldMeasure?.Id,
                    },
                    Object = new UomWorkOrderBillOfMaterial()
                    {
                        UnitOfMeasureId = newMeasure.Id,
                        Qty = Qty,
                        AllocatedQty = AllocatedQty,
                        RealAvailableQty = RealAvailableQty,
                        ScannedQty = Model.ScannedQty,
                        OriginalQty = OriginalQty,
                    },
                });

                // Each quantity is replaced only while it is positive, so zero or null values stay
                // as they are. A null result sets non-nullable quantities to 0.
                if (Qty > 0 && !doNotUpdateQty)
                {
                    Qty = result.Qty;
                }

                if (AllocatedQty > 0)
                {
                    AllocatedQty = result.AllocatedQty ?? 0;
                }

                if (RealAvailableQty > 0)
                {
                    RealAvailableQty = result.RealAvailableQty ?? 0;
                }

                if (Model.ScannedQty > 0)
                {
                    // ScannedQty has no setter, so the model is written directly and the
                    // notification is raised by hand.
                    Model.ScannedQty = result.ScannedQty ?? 0;
                    RaisePropertyChanged(() => ScannedQty);
                }

                if (OriginalQty > 0)
                {
                    OriginalQty = result.OriginalQty;
                }
            }
        }
    }
}
