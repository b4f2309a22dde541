/*
 * Prepares inventory adjustment for chosen items and toggles channel and warehouse column
 * availability in the item list. The export path filters the selection, settles a cost basis from
 * company settings or a dialog, writes item ids, warehouse and cost basis into ViewParams, then
 * navigates. Both Set methods initialise core modules before reading enabled modules, refresh the
 * column selector afterwards and do nothing when ModulesViewModel is null.
 */
using OMS.Models.Shared.Item.Filters;
namespace OMS.ViewModels.Item.List
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using Domain.Enums;
    using Domain.Models.Item;
    using Domain.Models.Schedule.Common.Interfaces;
    using OMS.Models.Shared.Dictionaries.Brand;
    using OMS.View.Core;
    using OMS.View.Core.Models;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Base.Interfaces;
    using OMS.ViewModels.Core.ColumnPicker;
    using ItemType = Shared.Common.Enums.Item.ItemType;
    using OMS.ViewModels.Core.Modules;
    using Shared.Common.Constants;
    using Shared.Common.Enums.Invoice;
    using Shared.Common.Extensions;
    using Shared.Common.Modules;
    using OMS.Models.Shared;
    using OMS.Models.Shared.Base;
    using OMS.Models.Shared.Dictionaries.DynamicDictionary;
    using OMS.Models.Shared.Item.Filters;
    using OMS.Models.Shared.Settings;
    using OMS.Models.Shared.Settings.FormBuilder;
    using Microsoft.Win32;
    using Shared.Common.Enums;
    using Utils;
    using System.Windows.Controls;

    public partial class ItemListViewModel : ListViewModel<ItemListModel, ItemFilter, ItemListModel>,
        IContainsMarkerDetailedPanel,
        IInvoiceDetailedPanelParent
    {
        public async void ExportItemsNotificationsDialog()
        {
            // Only active inventory and assembly items from the multi-selection qualify; other
            // rows are dropped without notice.
            var items = SelectedItems.Where(x => !x.IsInactive && (x.Type == ItemType.InventoryItem || x.Type == ItemType.AssemblyItem)).ToList();

            // The focused row is used only when no selected row qualifies and it is itself active
            // inventory or assembly; otherwise the list stays empty and navigation still happens.
            if (!items.Any() && SelectedModel?.IsInactive == false && SelectedModel?.Type.IsInventoryOrAssembly() == true)
            {
                items.Add(SelectedModel);
            }

            var settings = await _companySettingsProvider.Get();

            var value = settings.InventoryAdjustmentBasedCostDefaultType;

            // When ViewParams already holds a long Id the prompt is skipped and the company
            // default is used unchanged.
            if (settings.ShowInventoryAdjustmentBasedCostDefaultTypeMessage && !ViewParams.HasValue<long>(nameof(ItemListModel.Id)))
            {
                var dialogResult = _navigationExplorer.ShowInventoryAdjustmentBasedCostDialog();

                // A dismissed dialog or one with no output ends the method before any ViewParams
                // are written.
                if (dialogResult.Result.HasValue && dialogResult.OutputResult != null)
                {
                    value = (InventoryAdjustmentBasedCostType)dialogResult.OutputResult;
                }
                else
                {
                    return;
                }
            }

            // These keys are written before the navigation call so they are already in place when
            // it runs.
            ViewParams["ItemIds"] = items.Select(x => x.Id).ToList();
            ViewParams["Warehouse"] = SelectedWarehouse;
            ViewParams["InventoryAdjustmentBasedCost"] = value;

            _navigationExplorer.ShowInventoryAdjustment();
        }

        #region Back Office Methods

        public async Task SetPriceChannels()
        {
            if (ModulesViewModel != null)
            {
                await ModulesViewModel.InitCoreModules();

                // Null EnabledModules makes the comparison false, so channels stay hidden.
                CanShowChannels = ModulesViewModel?.EnabledModules
                                     ?.Where(x => x == ModuleType.Channels)
                                     .Any() == true;

                ColumnSelector?.Refresh();
            }
        }

        public async Task SetWarehouses()
        {
            if (ModulesViewModel != null)
            {
                // For a type that is neither inventory, assembly nor All, warehouses are hidden
                // without initialising modules.
                if (!SelectedType.IsInventoryOrAssembly() && SelectedType != ItemType.All)
                {
                    CanShowWarehouses = false;
                }
                else
                {
                    await ModulesViewModel.InitCoreModules();

                    CanShowWarehouses = ModulesViewModel?.EnabledModules?.Where(x => x == ModuleType.Warehouse).Any() == true;
                }

                ColumnSelector?.Refresh();
            }
        }

        #endregion
    }
}
