using MireDex.Client.ViewModels;
using OMS.CashRegister.Models;
using OMS.Domain.Base.Interfaces;
using OMS.Managers.Serialization;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Company;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.ECommerce;
using OMS.Models.Shared.Financial.AccountRegister;
using OMS.Models.Shared.Financial.Account;
using OMS.Models.Shared.Financial.AccountRequest;
using OMS.Models.Shared.Financial.Charts;
using OMS.Models.Shared.Financial.FixedAssets;
using OMS.Models.Shared.Financial.RequestStatus;
using OMS.Models.Shared.Hr.Department;
using OMS.Models.Shared.Item.AlternativeItem;
using OMS.Models.Shared.Item.AlternativeVendor;
using OMS.Models.Shared.Item.AssembledItem;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.PriceList;
using OMS.Models.Shared.Item.PurchasePrice;
using OMS.Models.Shared.Item.RecommendItem;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Item.SellingItemPrice;
using OMS.Models.Shared.Item.ServiceItem;
using OMS.Models.Shared.Item.ServiceItemPrice;
using OMS.Models.Shared.Item.TaxCategory;
using OMS.Models.Shared.Item.TaxCategoryItem;
using OMS.Models.Shared.Item.VendorInstruction;
using OMS.Models.Shared.Misc;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Trader;
using OMS.Models.Shared.Trader.Vendor.VendorKit;
using OMS.Models.Shared.UnitOfMeasure;
using OMS.Models.Shared.WareHouse;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.WareHouse;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Modules;
using OMS.ViewModels.Core.Dialog;
using OMS.ViewModels.Core.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item.Accounts;
using OMS.ViewModels.Item.Barcode;
using OMS.ViewModels.Item.CartonCBMRules;
using OMS.ViewModels.Item.Dimensions;
using OMS.ViewModels.Item.FixedAssets;
using OMS.ViewModels.Item.FixedAssets.Adjust;
using OMS.ViewModels.Item.FixedAssets.Disposal;
using OMS.ViewModels.Item.ImagesTabItemItemTab;
using OMS.ViewModels.Item.Info.Atp;
using OMS.ViewModels.Item.ItemPrice;
using OMS.ViewModels.Item.ItemPriceList;
using OMS.ViewModels.Item.PurchasePrice;
using OMS.ViewModels.Item.PurchasePriceList;
using OMS.ViewModels.Item.RecommendItem;
using OMS.ViewModels.Item.Services;
using OMS.ViewModels.Item.Tabs.AlternativeItemsTab;
using OMS.ViewModels.Item.Tabs.AlternativeVendorItems;
using OMS.ViewModels.Item.Tabs.AssembledItemsTab;
using OMS.ViewModels.Item.Tabs.BackorderedInfosTab;
using OMS.ViewModels.Item.Tabs.BarcodeTab;
using OMS.ViewModels.Item.Tabs.BinningTab;
using OMS.ViewModels.Item.Tabs.ExpensesTemplatesTab;
using OMS.ViewModels.Item.Tabs.ImagesTab;
using OMS.ViewModels.Item.Tabs.JobSuppliesTab;
using OMS.ViewModels.Item.Tabs.JurisdictionTax;
using OMS.ViewModels.Item.Tabs.KitsTab;
using OMS.ViewModels.Item.Tabs.LocationTab;
using OMS.ViewModels.Item.Tabs.PricesTab;
using OMS.ViewModels.Item.Tabs.StateTaxTab;
using OMS.ViewModels.Item.Tabs.TaxesExemptionTab;
using OMS.ViewModels.Item.Tabs.VendorInstructionTab;
using OMS.ViewModels.Item.VendorInstruction;
using OMS.ViewModels.Payroll.Settings.PayType;
using OMS.ViewModels.Resources.Strings;
using OMS.ViewModels.Taxes.Add;
using ItemDto = OMS.Models.Shared.Item.Item.ItemDto;
using OMS.Models.Shared.Item.AssembledItem.InventoryBuildKit;
using OMS.Models.Shared.Item.AssembledItem.MarkerDimension;
using OMS.Models.Shared.Measurements;
using OMS.Models.Shared.Measurements.CustomMeasurement;
using OMS.Models.Shared.Settings.TaxCode;
using OMS.Models.Shared.Warehouse.Bin;
using OMS.Models.Shared.Warehouse.Zone;
using OMS.NX.WebApi.App.Dialogs;
using OMS.NX.WebApi.App.Dialogs.AddRecommendedItem;
using OMS.NX.WebApi.App.Messages;
using OMS.Remote.Services.Bin;
using OMS.Shared.Common.Extensions.Item;
using OMS.Shared.Common.Extensions.WareHouse;
using OMS.Shared.Common.Help;
using OMS.ViewModels.Item.Images;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.Item.Messages;
using OMS.ViewModels.Items.Columns;
using OMS.ViewModels.Measurements;
using OMS.ViewModels.Resources.Prompts;
using OMS.ViewModels.Taxes.Log.Add;
using OMS.ViewModels.Trader.Messenger;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.WareHouse.LocationLift;
using OMS.Shared.Common;
using System.Windows.Controls;
using System;
using OMS.Shared.Common.Enums.Measurements;
using OMS.ECommerce.Models.Channel;
using OMS.ECommerce.Models.Item;
using OMS.ViewModels.ECommerce;
using OMS.ViewModels.Item.ECommerce;

namespace OMS.ViewModels.Item
{
    /// <summary>
    /// ItemEditViewModel class.
    /// </summary>
    public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner, ISyncEntityViewModel, IIdModel
    {
        /// <summary>
        /// Runs as async void, so callers cannot await it and any exception here goes unobserved by
        /// the caller; the property flags below are set only after the module load awaits.
        /// </summary>
        private async void SelectedItemTypeAsync(bool loadSettings = false)
        {
            // Core modules are loaded only once (while EnabledModules is still null) and only for
            // Adjustable items, because CanUseMarkerDimension below reads EnabledModules for the
            // Printing module.
            if (ModulesViewModel.EnabledModules == null && Model.Type == ItemType.Adjustable)
                await ModulesViewModel.InitCoreModules();

            IsInventory = SelectedItemType == ItemType.Inventory;
            IsService = SelectedItemType == ItemType.Service;
            IsNonInventory = SelectedItemType == ItemType.NonInventory;

            CanShowReplenishmentQty = SelectedItemType.IsInventoryOrAssembly();

            NotNeedIncomeAccount = SelectedItemType.NotNeedIncomeAccount();
            NotNeedSoldAccount = SelectedItemType.NotNeedSoldAccount();
            NotNeedAssetAccount = SelectedItemType.NotNeedAssetAccount();

            // These types carry no accounts, so the account fields are hidden for them.
            HideAccounts = SelectedItemType is ItemType.GLAccount or ItemType.SubAccount or ItemType.Folder
                or ItemType.Discount;

            // Cost can be changed only on an item not yet saved (Id still default) and never on an
            // Assembly.
            CanChangeCost = SelectedItemType != ItemType.Assembly && Model.Id == default;

            // Only Inventory items can be hidden from the app, so the flag is reset for every
            // other type.
            if (SelectedItemType != ItemType.Inventory)
                DoNotShowOnApp = false;

            // Only Service items can be freight items.
            if (SelectedItemType != ItemType.Service)
                IsFreightItem = false;

            // The default replacement item applies only to Inventory items, only when a default id
            // is configured, and only when no replacement with an id is already chosen, so a
            // user's pick is never overwritten.
            if (_settings.DefaultReplaceOnSyncItemId != default && (SelectedReplaceOnSyncItem is not { Id: { } }) &&
                SelectedItemType == ItemType.Inventory)
            {
                // This awaits a remote load; if the type changes while it runs, the result is
                // still assigned, and the next call clears it for a non-Inventory type.
                SelectedReplaceOnSyncItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel()
                {
                    Ids = new List<long>() { _settings.DefaultReplaceOnSyncItemId.Value }
                });
            }

            // A non-Inventory item keeps no replacement item, so a value picked for an earlier
            // Inventory type is dropped when the type changes.
            if (SelectedReplaceOnSyncItem is { Id: { } } && SelectedItemType != ItemType.Inventory)
            {
                SelectedReplaceOnSyncItem = null;
            }

            // A first group item is created only when none exists, so repeated type changes do not
            // add duplicate groups.
            if (CanShowSettings && GroupItems.Count == 0)
            {
                // Only a new item, one whose assembly is not in use, or a copy gets a fresh group;
                // an existing assembly that is in use keeps its groups as loaded.
                if (Model.IsAssemblyIsUse is false || IsCopyItem)
                {
                    CreateNewGroupItem();
                    // Marker dimensions need both the Adjustable type and the Printing module; a
                    // null module list counts as not enabled.
                    CanUseMarkerDimension = Model.Type == ItemType.Adjustable
                                            && ModulesViewModel.EnabledModules?.Contains(ModuleType.Printing) == true;
                }
            }

            // ShowColor and ShowSize are raised one by one here in addition to the general refresh
            // below.
            ShowColor = SelectedItemType is ItemType.Inventory or ItemType.NonInventory or ItemType.Adjustable or ItemType.Assembly or ItemType.Service;
            RaisePropertyChanged(() => ShowColor);
            ShowSize = SelectedItemType.IsInventoryOrAssembly();
            RaisePropertyChanged(() => ShowSize);

            if (loadSettings)
                LoadSettings();

            // Raised after every flag is set so the view refreshes once with a consistent state.
            RaisePropertiesChanged();

            // The tax code is validated again because the rules for it may depend on the new type.
            Validate(() => SelectedTaxCode);
            // The parent's expense template visibility depends on this item's type, so it is told
            // to refresh.
            ParentViewModel.RaisePropertyChanged(() => ParentViewModel.CanShowExpenseTemplates);
        }
    }
}
