/*
 * Prepares the item editor for display by loading company settings and then using them to shape
 * every later step. It initializes the four detail panels, fills the brand, category and item
 * class lists, and builds the choice of item types. It then applies one of two branches: defaults
 * for a new item, or module and warehouse state for an existing inventory or assembly item.
 * `_settings` must be loaded before anything else, because the rest of the method reads it. The
 * method ends by validating, raising property changes, loading sync status and subscribing to work
 * order messages.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.WorkOrder;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Modules;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Item.CartonCBMRules;
using OMS.ViewModels.Item.Interfaces;
using WorkOrderModel = OMS.Domain.Models.WorkOrder.ProductionLine.WorkOrderModel;

namespace OMS.ViewModels.Item {
    public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner, ISyncEntityViewModel, IIdModel {
        #region Init

        public async Task InitializeAsync() {
            // Every later step reads `_settings`, so this load has to finish first.
            _settings = await _companySettingsProvider.Get();

            RaisePropertyChanged(() => ShowMsrp);
            RaisePropertyChanged(() => ShowMsrpSection);

            // The panels are assigned to their public properties only after all four `Initialize`
            // calls and `InitializeInternal` have completed.
            await _linkedItemsVendorsPanel.Initialize();
            await _itemListCostHistoryPanel.Initialize();
            await _assignPriceDetailedPanel.Initialize();
            await _itemQuickViewDetailedPanel.Initialize();
            await InitializeInternal();

            ItemQuickViewDetailedPanel = _itemQuickViewDetailedPanel;
            LinkedItemsVendorsPanel = _linkedItemsVendorsPanel;
            ItemListCostHistoryPanel = _itemListCostHistoryPanel;
            AssignPriceDetailedPanel = _assignPriceDetailedPanel;

            // The list starts with four types, adds `AssemblyItem` when `DisplayAssemblyItemTab`
            // is set, and adds four extended types when `DisplayExtendedItemsTabsList` is set.
            // With both settings on, it holds nine entries. New items and copies replace this list
            // further down, and those replacements never include the extended types.
            ItemTypes = new List<ItemType> { ItemType.Item, ItemType.InventoryItem, ItemType.Service, ItemType.NonInventoryItem };
            if (_settings.DisplayAssemblyItemTab) {
                ItemTypes.Add(ItemType.AssemblyItem);
            }

            if (_settings.DisplayExtendedItemsTabsList) {
                ItemTypes.AddRange(new List<ItemType> { ItemType.CrMemoItem, ItemType.InstallationItem, ItemType.Component, ItemType.Label });
            }

            SupportTax = _settings.SupportTax;

            RaisePropertyChanged(nameof(SupportTax));

            RaisePropertyChanged(nameof(CanUseTax));

            var brands = await _brandService.GetAll();
            Brands = new ObservableCollection<BrandDto>(brands);

            var categories = await _categoryService.GetAll(false, false);
            Categories = new ObservableCollection<OMS.Models.Shared.Base.NameDescriptionDto>(categories);

            var itemClasses = await _itemClassService.GetAll();
            ItemClasses = new ObservableCollection<OMS.Models.Shared.Base.NameDescriptionDto>(itemClasses);

            // store setting value before popup loading
            CompanySyncAssemblyAsNonInventory = _settings.SyncAssemblyAsNonInventory;
            CompanySyncInventoryAsNonInventory = _settings.SyncInventoryAsNonInventory;
            CompanyAutoUpdateSellingPriceIfItemPriceIsBasedOnListCost = _settings.AutoUpdateSellingPriceIfItemPriceIsBasedOnListCost;

            InitValidationManager();

            ValidationManager.Enabled = DefaultValidationMode;
            // A copy uses `OriginalId`, so it takes the existing-item path below. Otherwise
            // `Model.Id` is used, which is null for a new item.
            var itemId = IsCopyItem ? OriginalId : Model.Id;

            // The order is FOS and Childrens first, then BackOrder only when sale orders support
            // back orders, and None last. That gives four entries with back orders enabled and
            // three without.
            _defaultNotReserveTypes = new List<NotReserveAllocationSubType> {
                NotReserveAllocationSubType.FOS,
                NotReserveAllocationSubType.Childrens,
            };
            if (_settings.SaleOrderSupportBackOrder) {
                _defaultNotReserveTypes.Add(NotReserveAllocationSubType.BackOrder);
            }
            _defaultNotReserveTypes.Add(NotReserveAllocationSubType.None);

            if (ParentViewModel != null) {
                // `IsView` is true exactly when `Id` has no value. The tab comes from the
                // `TabIndex` view parameter when present, otherwise it falls back to General.
                ParentViewModel.IsView = !Id.HasValue;

                if (ViewParams.HasValue<ItemTab>("TabIndex")) {
                    var tab = ViewParams.Get<ItemTab>("TabIndex");
                    ParentViewModel.SelectedTabIndex = tab;
                }
                else {
                    ParentViewModel.SelectedTabIndex = ItemTab.General;
                }

                await LoadSettingsAsync();

                // Zeroing safety stock and cost and calling `CheckItemType(true)` happens only for
                // a new item that has a parent view model.
                if (!itemId.HasValue) {
                    SafetyStock = 0;
                    ItemCost = 0;
                    CheckItemType(true);
                }

                ParentViewModel.ChangeTitle(Name);
                ParentViewModel.CheckValidationStatus();
            }

            // New item defaults: the restocking fee is on only if the company default says so, and
            // then it uses `Percent`.
            if (!itemId.HasValue) {
                EnableRestockingFee = _settings.DefaultRestockingFeeOnItem;

                if (_settings.DefaultRestockingFeeOnItem) {
                    RestockingFeeType = RestockingFeeType.Percent;
                }

                if (SupportTax) {
                    var taxCodes = await _taxCodeService.Search(new SearchFilterModel(), true);
                    // This picks the first tax code of type `XTax`, or null if the search returns
                    // none.
                    SelectedTaxCode = taxCodes.FirstOrDefault(c => c.Type == TaxCodeType.XTax);
                }

                if (SelectedItemType == ItemType.AssemblyItem && CompanySyncAssemblyAsNonInventory) {
                    // If `SyncRules` lacks `NonInventoryItem`, `FirstOrDefault` yields the enum's
                    // default value.
                    SyncAs = SyncRules.FirstOrDefault(x => x == ItemSyncRuleType.NonInventoryItem);
                }

                ItemTypes = new List<ItemType> { ItemType.Item, ItemType.InventoryItem, ItemType.Service, ItemType.NonInventoryItem };
                if (_settings.DisplayAssemblyItemTab) {
                    ItemTypes.Add(ItemType.AssemblyItem);
                }

                // A default replace-on-sync item is loaded only for inventory items, and only when
                // the company has a default id configured.
                if (Model.Type == ItemType.InventoryItem && _settings.DefaultReplaceOnSyncItemId != null) {
                    SelectedReplaceOnSyncItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel { Ids = new List<long> { _settings.DefaultReplaceOnSyncItemId.Value } });
                }
            }
            else if (Model.Type.IsInventoryOrAssembly()) {
                await ModulesViewModel.InitCoreModules();
                var canShowWarehouses =
                    ModulesViewModel?.EnabledModules?.Where(x => x == ModuleType.MultiLocation)?.Any();

                CanShowWarehouses = canShowWarehouses.GetValueOrDefault(false);
                HideNotificationSetting = false;
                RaisePropertyChanged(() => HideNotificationSetting);
                await InitWarehouses();
                // Marker dimensions apply only to assembly items with the `Markers` module
                // enabled.
                CanUseMarkerDimension = Model.Type == ItemType.AssemblyItem && ModulesViewModel.EnabledModules.Contains(ModuleType.Markers);
            }

            if (Model.SyncAs != null) {
                // This writes the backing field and raises the change itself, so none of the
                // `SyncAs` setter's logic runs for the stored value.
                _syncAs = Model.SyncAs.Value;
                RaisePropertyChanged(() => SyncAs);
            }

            if (IsCopyItem) {
                // A copy is offered only `Item`, `InventoryItem` and `Service`, plus
                // `AssemblyItem` when that tab is enabled. This overrides both earlier lists, so
                // `NonInventoryItem` is dropped.
                ItemTypes = new List<ItemType> { ItemType.Item, ItemType.InventoryItem, ItemType.Service };
                if (_settings.DisplayAssemblyItemTab) {
                    ItemTypes.Add(ItemType.AssemblyItem);
                }
            }

            // Validation and the bulk property notification run after all state above is set, so
            // the view sees the final values.
            CheckPercentHeader(_settings);
            ValidationManager.Validate(this, false);
            RaisePropertiesChanged();

            // Vendor pricing follows the `OverrideByVendorMarkup` setting. A new item (`Model.Id`
            // null) also opens the item type drop-down.
            IsVendorPricingEnabled = _settings.OverrideByVendorMarkup;
            RaisePropertyChanged(() => IsVendorPricingEnabled);
            if (Model.Id == null) {
                IsItemTypeDropDownOpen = true;
            }

            // Loads the sync status for this instance once its model state is complete.
            await _syncEntityManager.LoadStatus(this);

            // The registration is tied to this instance so the messenger can match it to this view
            // model. A work order saved in its editor reloads the related work orders.
            Messenger.Register<WorkOrderModel>(EventMessageTypes.AddedWorkOrder, UpdateRelatedWorkOrders, this);

            // Sync rules are refreshed, then the selected item type is handled, as the last steps
            // after the messenger subscription.
            UpdateSyncRules();
            SelectedItemTypeAsync();
        }

        #endregion
    }
}
