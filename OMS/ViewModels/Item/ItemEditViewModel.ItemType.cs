/*
 * Recomputes the editor's type-dependent state whenever the selected item type changes. It derives
 * visibility and permission flags from SelectedItemType, resets flags that only apply to one type,
 * and loads or clears the replace-on-sync item from settings. It seeds the first group item and
 * category when none exist. It then raises change notifications and revalidates the tax code.
 */
using MireDex.Client.ViewModels;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Modules;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item.CartonCBMRules;
using OMS.ViewModels.Item.Dimensions;
using ItemDto = OMS.Models.Shared.Item.Item.ItemDto;
using OMS.ViewModels.Item.Interfaces;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common;
using System.Windows.Controls;
using System;
using OMS.Shared.Common.Enums.Measurements;
using OMS.ECommerce.Models.Channel;

namespace OMS.ViewModels.Item
{
    /// <summary>
    /// ItemEditViewModel class.
    /// </summary>
    public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner, ISyncEntityViewModel, IIdModel
    {
        /// <summary>
        /// Because this is async void, the caller resumes at the first await and cannot observe
        /// exceptions. When an await runs, every flag below is set only after the caller has moved
        /// on.
        /// </summary>
        private async void SelectedItemTypeAsync(bool loadSettings = false)
        {
            // The core modules are initialised only when they are not loaded yet and the model's
            // stored type is Adjustable.
            if (ModulesViewModel.EnabledModules == null && Model.Type == ItemType.Adjustable)
                await ModulesViewModel.InitCoreModules();

            IsInventory = SelectedItemType == ItemType.InventoryItem;
            IsService = SelectedItemType == ItemType.Service;
            IsNonInventory = SelectedItemType == ItemType.NonInventoryItem;

            CanShowReplenishmentQty = SelectedItemType.IsInventoryOrAssembly();

            NotNeedIncomeAccount = SelectedItemType.NotNeedIncomeAccount();
            NotNeedSoldAccount = SelectedItemType.NotNeedSoldAccount();
            NotNeedAssetAccount = SelectedItemType.NotNeedAssetAccount();

            HideAccounts = SelectedItemType is ItemType.GLAccount or ItemType.SubAccount or ItemType.Folder
                or ItemType.DiscountItem;

            // Cost is editable only for unsaved items that are not assemblies. For example, a new
            // Service item with Id 0 gives true, and a saved one gives false.
            CanChangeCost = SelectedItemType != ItemType.AssemblyItem && Model.Id == default;

            // These two resets clear flags left over from a previous type: DoNotShowOnApp stays
            // only for inventory items, and IsFreightItem only for services.
            if (SelectedItemType != ItemType.InventoryItem)
                DoNotShowOnApp = false;

            if (SelectedItemType != ItemType.Service)
                IsFreightItem = false;

            // The pattern matches when no item is selected or the selected item has a null Id, so
            // an existing choice is never overwritten.
            if (_settings.DefaultReplaceOnSyncItemId != default && (SelectedReplaceOnSyncItem is not { Id: { } }) &&
                SelectedItemType == ItemType.InventoryItem)
            {
                SelectedReplaceOnSyncItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel()
                {
                    Ids = new List<long>() { _settings.DefaultReplaceOnSyncItemId.Value }
                });
            }

            // This is the inverse of the load above. Any selected replacement is dropped once the
            // type leaves InventoryItem.
            if (SelectedReplaceOnSyncItem is { Id: { } } && SelectedItemType != ItemType.InventoryItem)
            {
                SelectedReplaceOnSyncItem = null;
            }

            if (CanShowSettings && GroupItems.Count == 0)
            {
                // Seeding runs when the assembly is not in use, or when copying, and only while
                // GroupItems is still empty.
                if (Model.IsAssemblyIsUse is false || IsCopyItem)
                {
                    CreateNewGroupItem();
                    CreateNewGroupCategory();
                    // This check uses the model's stored type, not SelectedItemType, together with
                    // the Printing module.
                    CanUseMarkerDimension = Model.Type == ItemType.Adjustable
                                            && ModulesViewModel.EnabledModules?.Contains(ModuleType.Printing) == true;
                }
            }

            ShowColor = SelectedItemType is ItemType.InventoryItem or ItemType.NonInventoryItem or ItemType.Adjustable or ItemType.AssemblyItem or ItemType.Service;
            RaisePropertyChanged(() => ShowColor);
            ShowSize = SelectedItemType.IsInventoryOrAssembly();
            RaisePropertyChanged(() => ShowSize);

            // Settings load only when the caller passes true, which happens after all type flags
            // are set.
            if (loadSettings)
                LoadSettings();

            RaisePropertiesChanged();

            Validate(() => SelectedTaxCode);
            ParentViewModel?.RaisePropertyChanged(() => ParentViewModel.CanShowExpenseTemplates);
        }
    }
}
