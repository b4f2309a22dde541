/*
 * Converts an edited item's prices, costs and stock quantities between units of measure, and
 * manages the item's unit set, preselected sets, interval and custom settings, and per-warehouse
 * rows. Choosing a unit set through SetUomSet picks the default sales unit for prices and the
 * default unit as the base inventory unit. Inventory figures are kept twice: the _base fields hold
 * them in the base unit, and Model holds them in the selected inventory unit. ConvertInventory
 * rebuilds the shown values from the base fields, and ConvertInventoryToBase writes one edited
 * field back to them. Prices are converted either through _itemService from the previous unit or,
 * with no previous unit, by multiplying by the selected unit's coefficient.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.ViewModels.Item.CartonCBMRules;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Core.Managers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.TransferOrder.Contracts;
using OMS.Navigation;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Uom;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.Item.UomSelector;
using OMS.ViewModels.Item.Warehouses;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.ViewModels.Item
{
    public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner, ISyncEntityViewModel, IIdModel
    {
        #region Properties

        /// <summary>
        /// The command parameter is a warehouse row, and the command is enabled only for rows that
        /// have stock available to transfer.
        /// </summary>
        public DelegateCommand CreateTransferRequestCommand => GetCommand<DelegateCommand, ItemWarehouseSettingViewModel>(() => CreateTransferRequestCommand, CreateTransferRequest, CanCreateTransferRequest);

        public bool CanShowWarehouses
        {
            get => _canShowWarehouses;
            set => SetProperty(() => CanShowWarehouses, ref _canShowWarehouses, value);
        }

        public bool HideNotificationSetting { get; set; }

        /// <summary>
        /// Assigning the same instance does nothing, so no change notification is raised;
        /// InitWarehouses always assigns a new collection, which always notifies.
        /// </summary>
        public IList<ItemWarehouseSettingViewModel> Warehouses
        {
            get => _warehouses;
            set
            {
                if (_warehouses == value)
                {
                    return;
                }

                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        #endregion

        #region Commands

        #region Private

        /// <summary>
        /// A set that is in use is refused with a warning, and the user must confirm before
        /// anything is removed. The set is then taken out of every preselected item's available
        /// sets, and cleared wherever it was selected, before its own row is removed.
        /// </summary>
        private void RemovePreselectedItem(PreselectedValueItemViewModel preselectedValueItemViewModel)
        {
            if (preselectedValueItemViewModel.IsUsed)
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_DeleteSetInUse, MessageType.Warning);
                return;
            }

            // The dialog offers only Yes and No, so any answer other than No goes ahead with the
            // delete.
            if (_messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            foreach (var predefinedItem in PreselectedItems)
            {
                // The null check means a selected set without an Id is never matched, even when
                // the removed set's Id is also null.
                if (predefinedItem.SelectedSet?.Id != null && predefinedItem.SelectedSet.Id == preselectedValueItemViewModel.Model.Id)
                {
                    predefinedItem.SelectedSet = null;
                }

                var itemToDel = predefinedItem.UnitOfMeasureSets.FirstOrDefault(x => x.Id == preselectedValueItemViewModel.Model.Id);
                if (itemToDel != null)
                {
                    predefinedItem.UnitOfMeasureSets.Remove(itemToDel);
                }
            }

            PreselectedItems.Remove(preselectedValueItemViewModel);
            // Both this view model and its parent re-evaluate their commands, because the parent's
            // command state depends on this list.
            RaiseCanExecuteChanged();
            RaisePropertyChanged(() => PreselectedItems);
            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// ParentViewModel is assigned before Initialize runs, so the new row already has its
        /// parent when it initializes; keep that order.
        /// </summary>
        private void AddIntervalSettingItem()
        {
            var intervalSettingItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<IntervalSettingItemViewModel>();
            intervalSettingItemViewModel.ParentViewModel = this;
            intervalSettingItemViewModel.Initialize();
            IntervalSettings.Add(intervalSettingItemViewModel);
            RaiseCanExecuteChanged();
            RaisePropertyChanged(() => IntervalSettings);
            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// This overload acts on interval settings and, unlike the preselected-set overload,
        /// removes the row with no in-use check and no confirmation.
        /// </summary>
        private void RemovePreselectedItem(IntervalSettingItemViewModel intervalSettingItemViewModel)
        {
            IntervalSettings.Remove(intervalSettingItemViewModel);
            RaiseCanExecuteChanged();
            RaisePropertyChanged(() => IntervalSettings);
            ParentViewModel.RaiseCanExecuteChanged();
        }

        private void RemoveCustomSetting(CustomSettingItemViewModel settingItemViewModel)
        {
            SettingItems.Remove(settingItemViewModel);
            RaisePropertyChanged(() => SettingItems);
            RaiseCanExecuteChanged();
            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// SelectedUnitOfMeasureSet must be non-null, since its Id is read directly. Take is
        /// int.MaxValue so the whole set loads in one call, and WithDisabled includes disabled
        /// units. Map gets a null model and the list of units the new row may choose from.
        /// </summary>
        private async void AddNewCustomSetting()
        {
            var filter = new UnitOfMeasureFilter
            {
                UnitOfMeasureSetId = SelectedUnitOfMeasureSet.Id,
                WithDisabled = true,
                Take = int.MaxValue
            };

            var uoms = await _unitOfMeasureManager.SearchBySetId(filter);

            // Only measures in a set and without an item are available 
            uoms = uoms.Where(c => c.ItemId == null).ToArray();

            var settingItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<CustomSettingItemViewModel>();
            settingItemViewModel.ParentViewModel = this;
            settingItemViewModel.Map(null, uoms);

            settingItemViewModel.Initialize();

            SettingItems.Add(settingItemViewModel);
            RaisePropertyChanged(() => SettingItems);
            RaiseCanExecuteChanged();
            ParentViewModel.RaiseCanExecuteChanged();
        }

        #endregion

        #region Converters

        /// <summary>
        /// Three cases. With no price unit, costs are cleared and each level is recalculated from
        /// its price base. With a previous unit in _lastUom, the service converts from that unit.
        /// Otherwise each value is multiplied by the new unit's coefficient.
        /// </summary>
        private async void ConvertPrices()
        {
            if (SelectedPriceUom == null)
            {
                ItemCostInUom = null;
                AvgCostInUom = null;
                _lastUom = null;
                foreach (var itemPriceLevel in ItemPriceLevels)
                {
                    itemPriceLevel.RecalculateByPriceBase();
                }

                return;
            }

            if (_lastUom != null)
            {
                var list = new List<UomSalePricesItem>();
                // Non-empty levels are grouped by warehouse, and the first three in each group
                // become prices A, B and C; any fourth or later level in a warehouse is not sent.
                foreach (var itemPriceLevels in ItemPriceLevels.Where(x => !x.IsEmptyItem).GroupBy(x => x.WarehouseId).ToList())
                {
                    var priceLevels = itemPriceLevels.ToList();
                    var item = new UomSalePricesItem
                    {
                        WarehouseId = itemPriceLevels.Key,
                        UnitOfMeasureId = _lastUom.Id,
                        ItemCost = ItemCostInUom,
                        AvgCost = AvgCostInUom,
                        SalesPriceA = priceLevels[0].SellingPrice
                    };
                    if (priceLevels.Count > 1)
                    {
                        item.SalesPriceB = priceLevels[1].SellingPrice;
                    }

                    if (priceLevels.Count > 2)
                    {
                        item.SalesPriceC = priceLevels[2].SellingPrice;
                    }

                    list.Add(item);
                }

                // SelectedPriceUom must have an Id, since Value is read without a check.
                var items = await _itemService.ConvertPriceLevels(list, SelectedPriceUom.Id.Value);
                // Item cost and average cost are the same in every request item, so they are taken
                // from the first result only; an empty result sets both to null.
                var forCost = items.FirstOrDefault();
                ItemCostInUom = forCost?.ItemCost;
                AvgCostInUom = forCost?.AvgCost;

                foreach (var item in items)
                {
                    // Results are written back by position, so the warehouse's non-empty levels
                    // are taken in the order used when they were sent.
                    var warehouseItemPriceLevels = ItemPriceLevels.Where(x => x.WarehouseId == item.WarehouseId && !x.IsEmptyItem).ToList();
                    // A null price in the result leaves that level's current selling price
                    // unchanged.
                    if (item.SalesPriceA != null)
                    {
                        warehouseItemPriceLevels[0].SetSellingPrice(item.SalesPriceA.Value);
                    }

                    if (item.SalesPriceB != null)
                    {
                        warehouseItemPriceLevels[1].SetSellingPrice(item.SalesPriceB.Value);
                    }

                    if (item.SalesPriceC != null)
                    {
                        warehouseItemPriceLevels[2].SetSellingPrice(item.SalesPriceC.Value);
                    }
                }
            }
            else
            {
                // No previous unit means the values are still per base unit. For example, an
                // ItemCost of 2.5 with a Coef of 12 gives 30, and a null ItemCost stays null.
                ItemCostInUom = ItemCost * SelectedPriceUom.Coef;
                AvgCostInUom = AvgCost * SelectedPriceUom.Coef;

                foreach (var itemPriceLevel in ItemPriceLevels.Where(x => !x.IsEmptyItem))
                {
                    // Every non-empty level must have a SellingPrice, and the unit must have a
                    // Coef, because both are read with Value.
                    itemPriceLevel.SetSellingPrice(itemPriceLevel.SellingPrice.Value * SelectedPriceUom.Coef.Value);
                }
            }
        }

        /// <summary>
        /// The request always starts from the stored base quantities, not the values on screen, so
        /// switching units back and forth does not compound conversions.
        /// </summary>
        private async void ConvertInventory()
        {
            RaisePropertyChanged(() => UnitOfMeasureInventoryAbbreviation);

            var list = new List<UomStockInventoryItem>
            {
                new UomStockInventoryItem
                {
                    OnHand = _baseOnHand,
                    ReFillStockQty = _baseReFillStockQty,
                    SafetyStock = _baseSafetyStock,
                    ReplenishmentQty = _baseReplenishmentQty,
                    UnitOfMeasureId = _baseInventoryUomId
                }
            };

            if (SelectedInventoryUom != null)
            {
                // With an inventory unit selected, the base quantities are converted into it. The
                // first result is used without a null check, so the service must return at least
                // one item.
                var items = await _itemService.ConvertInventory(list, SelectedInventoryUom.Id.Value);
                var forCost = items.FirstOrDefault();
                Model.OnHand = forCost.OnHand;
                Model.ReFillStockQty = forCost.ReFillStockQty;
                Model.SafetyStock = forCost.SafetyStock;
                Model.ReplenishmentQty = forCost.ReplenishmentQty;
            }
            else
            {
                // With no inventory unit selected, the base quantities are shown as they are.
                Model.OnHand = _baseOnHand;
                Model.ReFillStockQty = _baseReFillStockQty;
                Model.SafetyStock = _baseSafetyStock;
                Model.ReplenishmentQty = _baseReplenishmentQty;
            }

            RaisePropertyChanged(() => OnHand);
            RaisePropertyChanged(() => ReFillStockQty);
            RaisePropertyChanged(() => SafetyStock);
        }

        /// <summary>
        /// Runs after the user edits one quantity in the selected inventory unit. All four current
        /// values are sent, but only the field named by the argument is copied into its base field.
        /// </summary>
        private async void ConvertInventoryToBase(ItemEditInventoryUomFieldEnum field)
        {
            if (_baseInventoryUomId != null)
            {
                var list = new List<UomStockInventoryItem>
                {
                    new UomStockInventoryItem
                    {
                        OnHand = OnHand,
                        ReFillStockQty = ReFillStockQty,
                        SafetyStock = SafetyStock,
                        ReplenishmentQty = ReplenishmentQty,
                        UnitOfMeasureId = SelectedInventoryUom.Id
                    }
                };

                // Converts from the selected unit back to the base unit; the first result must
                // exist, because it is used without a null check.
                var items = await _itemService.ConvertInventory(list, _baseInventoryUomId.Value);
                var forCost = items.FirstOrDefault();

                switch (field)
                {
                    case ItemEditInventoryUomFieldEnum.OnHand:
                        _baseOnHand = forCost.OnHand;
                        break;
                    case ItemEditInventoryUomFieldEnum.ReFillStockQty:
                        _baseReFillStockQty = forCost.ReFillStockQty;
                        break;
                    case ItemEditInventoryUomFieldEnum.SafetyStock:
                        _baseSafetyStock = forCost.SafetyStock;
                        break;
                    case ItemEditInventoryUomFieldEnum.ReplenishmentQty:
                        _baseReplenishmentQty = forCost.ReplenishmentQty;
                        break;
                }
            }
            else
            {
                // With no base unit, the shown value already counts as the base value and is
                // stored as it is.
                switch (field)
                {
                    case ItemEditInventoryUomFieldEnum.OnHand:
                        _baseOnHand = OnHand;
                        break;
                    case ItemEditInventoryUomFieldEnum.ReFillStockQty:
                        _baseReFillStockQty = ReFillStockQty;
                        break;
                    case ItemEditInventoryUomFieldEnum.SafetyStock:
                        _baseSafetyStock = SafetyStock;
                        break;
                    case ItemEditInventoryUomFieldEnum.ReplenishmentQty:
                        _baseReplenishmentQty = ReplenishmentQty;
                        break;
                }
            }
        }

        #endregion

        #endregion

        #region Functions

        /// <summary>
        /// A new set clears the display rate set and the preselected items, reloads the display
        /// sets, and hides the unit selector when the set is null. Model.UnitOfMeasureSetId is read
        /// from SelectedUnitOfMeasureSet rather than from the argument.
        /// </summary>
        private async void SetUomSet(UnitOfMeasureSetShortDto value)
        {
            Model.UnitOfMeasureSetId = SelectedUnitOfMeasureSet?.Id;
            RaisePropertyChanged(() => UnitOfMeasureAbbreviation);

            CanShowUomSelector = value != null;
            UnitOfMeasureDisplayRateSet = null;
            PreselectedItems?.Clear();

            LoadDisplaySets();

            if (value != null)
            {
                // Both default unit ids must have values for a non-null set, since Value is read
                // without a check.
                SelectedPriceUom = await _unitOfMeasureManager.LoadById(value.DefaultSalesUnitOfMeasureId.Value);
                var unitOfMeasure = await _unitOfMeasureManager.LoadById(value.DefaultUnitOfMeasureId.Value);
                BaseUnitOfMeasure = unitOfMeasure;
                // The default unit becomes both the base inventory unit and the selected one, so
                // base and shown quantities start out in the same unit.
                _baseInventoryUomId = unitOfMeasure.Id;
                SelectedInventoryUom = unitOfMeasure;
                RaisePropertyChanged(() => UnitOfMeasureInventoryAbbreviation);
            }
            else
            {
                // Clearing the set also clears both unit selections, the converted costs and the
                // base unit.
                SelectedPriceUom = null;
                ItemCostInUom = null;
                AvgCostInUom = null;
                SelectedInventoryUom = null;
                BaseUnitOfMeasure = null;
            }
        }

        /// <summary>
        /// Loads one page of the current set's units, leaving out custom units. The result becomes
        /// false once a page comes back empty.
        /// </summary>
        private async Task<bool> SearchUnitOfMeasures(SearchFilterModel filter)
        {
            var items = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter
            {
                UnitOfMeasureSetId = SelectedUnitOfMeasureSet?.Id,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });
            // A Skip of 0 starts a new search and replaces the collection; later pages are
            // appended to it.
            if (filter.Skip == 0)
            {
                UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(items);
            }
            else
            {
                UnitOfMeasures.AddRange(items);
            }

            return items.Any();
        }

        private async Task InitWarehouses()
        {
            // A copied item shows the warehouse data of the item it was copied from. With no id,
            // the method returns and Warehouses stays unchanged.
            var itemId = IsCopyItem ? OriginalId : Id;

            if (!itemId.HasValue)
            {
                return;
            }

            var items = await _itemService.LoadItemWarehousesInfo(itemId.Value);

            var warehousesVm = new List<ItemWarehouseSettingViewModel>();
            foreach (var item in items)
            {
                // Each row gets its model and parent before its Initialize is awaited. Rows are
                // built one after another, in the order the service returns them.
                var vm = DependencyLocatorBase.Initialize<ItemWarehouseSettingViewModel>();
                vm.Model = item;
                vm.ParentViewModel = this;
                await vm.Initialize();
                warehousesVm.Add(vm);
            }

            this.Warehouses = new ObservableCollection<ItemWarehouseSettingViewModel>(warehousesVm);
        }

        private async void CreateTransferRequest(ItemWarehouseSettingViewModel model)
        {
            // A null Id together with InputParameter opens the transfer order editor for a new
            // order, prefilled with this item and the chosen warehouse as source. Model.Id must
            // have a value.
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = new InitNewTransferOrderModel
            {
                ItemId = Model.Id.Value,
                WarehouseFromId = model.Model.Id
            };
            _navigationExplorer.ShowTransferOrderEdit();
            // After navigating, warehouse rows are reloaded so that the available quantities are
            // refreshed.
            await InitWarehouses();
        }

        private bool CanCreateTransferRequest(ItemWarehouseSettingViewModel model)
        {
            // A null row gives a null comparison, which counts as false, so the command is
            // disabled.
            return model?.AvailableQty > 0;
        }

        private void SetCategorySelection(ItemGroupCategoryViewModel category)
        {
            // Applies the current select-all state to the given category.
            category.SetSelection(SelectedAllCategories);
        }
        #endregion

        #region Interface Implamentation

        /// <summary>
        /// Both explicit implementations route the interface's Id to this view model's own Id
        /// property.
        /// </summary>
        long? IBarcodesOwner.Id { get => Id; set => Id = value; }

        long? IIdModel.Id { get => Id; set => Id = value; }
        #endregion
    }
}
