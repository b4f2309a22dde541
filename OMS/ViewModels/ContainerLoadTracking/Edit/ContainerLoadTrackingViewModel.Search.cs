/*
 * Backs the container load tracking edit screen with several jobs. It filters the item grid by
 * search text. It reloads or builds the screen through the init manager, keeping the search text
 * when the stored order reloads. It bulk-fills CLT quantities and re-derives CBM for chosen rows
 * after reloading their item data. It runs paged lookups for vendors, warehouses, containers and
 * ports, where the first page replaces a list and later pages append to it. It saves or prints
 * reports only after CheckChangedAndQuickSave lets the action go ahead. Items, SelectedItem,
 * SearchQuery and the lookup collections are the state these methods share.
 */
using Microsoft.VisualStudio.Threading;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using OMS.Domain.Helpers;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Domain.Models.Filter;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Core.Settings;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.View.Core.UserControls.Base;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.Shipment;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Utils;
using OMS.Models.Shared.Base;
using OMS.Domain.Models.Vendor;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.ContainerLoadTracking.Edit
{
    public partial class ContainerLoadTrackingViewModel : EditWithCustomDataViewModel<ContainerLoadTrackingModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ContainerLoadTrackingModel>
    {
        #region Search
        /// <summary>
        /// Filter the items based on Search
        /// </summary>
        public bool FilterItems(object obj)
        {
            // A null or empty query keeps every row; otherwise matching is case-insensitive, with
            // both sides upper-cased in the invariant culture.
            if (string.IsNullOrEmpty(SearchQuery))
            {
                return true;
            }

            // Anything that is not an item view model falls through to false, so it is hidden
            // while a query is active.
            var item = obj as ContainerLoadTrackingItemViewModel;
            if (item != null)
            {
                // Empty rows and rows with no item picked stay visible whatever the query, since
                // there is nothing to match against.
                if (item.IsEmptyItem)
                {
                    return true;
                }

                //item code
                if (item.SelectedItem == null)
                {
                    return true;
                }

                // Matching is by substring, so the query "bolt" becomes "BOLT" and keeps a row
                // whose item is named "Steel Bolt 10mm".
                string itemName = item.SelectedItem.Name.ToUpperInvariant();
                if (itemName.Contains(SearchQuery.ToUpperInvariant()))
                {
                    return true;
                }

                // Descriptions are checked only when the name fails; entries with null or empty
                // text are skipped, and one matching description is enough to keep the row.
                if (item.Descriptions?.Count > 0)
                {
                    if (item.Descriptions.Any(x => !string.IsNullOrEmpty(x.Text) && x.Text.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion Search

        /// <summary>
        /// A caller that awaits this resumes only after both the delay and the refresh of ItemsView
        /// are done.
        /// </summary>
        public async Task RefreshView()
        {
            // Not sure why but its necessary to give the view a moment to load, so that the colors are correctly displayed when searching
            await Task.Delay(50);
            ItemsView.Refresh();
        }

        public void RefreshExpensesView()
        {
            ExpensesView.Refresh();
        }

        /// <summary>
        /// Null does nothing. Only selected, non-empty rows with no CLT Qty yet are filled, so
        /// existing quantities are kept: with selected rows holding null, 5 and null, a value of 12
        /// gives 12, 5 and 12. The total is recomputed only when at least one row changed.
        /// </summary>
        public void SetTotalUnitQtyBulk(decimal? value)
        {
            if (!value.HasValue)
            {
                return;
            }

            List<ContainerLoadTrackingItemViewModel> itemsToUpdate = Items.Where(x => x.Selected && !x.CltQty.HasValue && !x.IsEmptyItem).ToList();
            if (itemsToUpdate.Count > 0)
            {
                itemsToUpdate.ForEach(x => x.SetCltQty(value));
                UpdateTotal();
            }
        }

        /// <summary>
        /// Leaves the one-off mode first, then either clears an unsaved order or reloads a saved
        /// one by Id. Column visibility is refreshed in both cases, and the result is always true.
        /// </summary>
        private async Task<bool> RefreshInternal()
        {
            ResetMode();

            //nullify the selected item if we are quick refreshing
            //this prevents stale info being displayed, in case another item is selected
            if (false == Model.Id.HasValue)
            {
                SelectedItem = null;
                Items = new ObservableRangeCollection<ContainerLoadTrackingItemViewModel>();
            }
            else
            {
                //RESET SEARCH FILTER IN GRID IF WE MUST RELOAD MODEL
                var search = SearchQuery;

                // The init manager loads the stored order again and replaces the item and expense
                // view models with new ones built from it.
                _containerLoadTrackingInitManager.Initialize(this);
                // Called after Initialize, in the same order as in InitializeInternal; the null
                // input means the reload rests on the stored Id alone.
                await _containerLoadTrackingInitManager.InitSlt(Model.Id, null);
                SearchQuery = search;
            }

            // Column visibility is reapplied from the form builder settings after either branch.
            ColumnSelector.Refresh();

            return true;
        }

        /// <summary>
        /// Leaves the one-off mode a row edit may have left the screen in before it reloads: the
        /// guard that keeps a single row's CLT Qty from being copied to the selected rows.
        /// </summary>
        private void ResetMode()
        {
            PreventSetTotalUnitQtyBulk = false;
        }

        /// <summary>
        /// A data refresh from the base class goes through the same reset, reload and column
        /// refresh as RefreshInternal.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await RefreshInternal();
        }

        /// <summary>
        /// The init manager builds the screen: the stored order by Id, or a new one from the input.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            // The base initialization runs first, and its result is what this method returns,
            // whatever the init manager then does.
            var result = await base.InitializeInternal();
            _containerLoadTrackingInitManager.Initialize(this);
            await _containerLoadTrackingInitManager.InitSlt(Id, _inputParameter);
            // Task counts load in the background, as the invoice's do.
            UserTasks.LoadUserTaskCounts().Forget();
            // The column picker is set up once the order and its rows have been loaded.
            await InitColumnPicker();

            return result;
        }

        /// <summary>
        /// A column shows only when UseCartons is true and the form builder settings for that field
        /// list a System display option; a missing settings level at any point yields false. The
        /// non-short-circuit &amp; evaluates the settings side even when UseCartons is false.
        /// </summary>
        private bool ShowUnitPerCaseColumn()
        {
            return UseCartons & (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.System) ?? false);
        }

        /// <summary>
        /// Same rule as the unit-per-case column, read from the NumOfCases setting.
        /// </summary>
        private bool ShowNumOfCasesColumn()
        {
            return UseCartons & (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.System) ?? false);
        }

        /// <summary>
        /// Same rule, read from the CasePerPallet setting.
        /// </summary>
        private bool ShowCasePerPalletColumn()
        {
            return UseCartons & (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.System) ?? false);
        }

        /// <summary>
        /// Same rule, read from the NumOfPallets setting.
        /// </summary>
        private bool ShowNumOfPalletsColumn()
        {
            return UseCartons & (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfPallets?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.System) ?? false);
        }

        /// <summary>
        /// Returns the checked non-empty rows. When none are checked, it falls back to the focused
        /// SelectedItem if that is a real row: with no checkboxes set and row A focused, the result
        /// is [A]. A null Items gives an empty list.
        /// </summary>
        private List<ContainerLoadTrackingItemViewModel> GetSelectedItems()
        {
            if (Items == null)
            {
                return new List<ContainerLoadTrackingItemViewModel>();
            }

            var orderItems = Items.Where(x => !x.IsEmptyItem && x.Selected).ToList();
            if (!orderItems.Any() && !(SelectedItem?.IsEmptyItem ?? true))
            {
                orderItems.Add(SelectedItem);
            }

            return orderItems;
        }

        private async Task RecalculateCBM()
        {
            Wait(true);
            try
            {
            var orderItems = GetSelectedItems();

            // Rows whose model item has no Id are left out of the lookup, so they find no match
            // below.
            var itemIds = orderItems.Where(x => x.Model.Item.Id.HasValue).Select(x => x.Model.Item.Id.Value).ToList();
            // Fresh item data is loaded for the current warehouse and vendor, either of which may
            // be null.
            var itemInfos = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
            {
                Ids = itemIds,
                WarehouseId = Warehouse?.Id,
                VendorId = SelectedVendor?.Id
            });

            foreach (var orderItem in orderItems)
            {
                // Each row's SelectedItem is replaced by the freshly loaded copy; a row with no
                // match gets null and is skipped for recalculation.
                orderItem.SelectedItem = itemInfos.FirstOrDefault(x => x.Id == orderItem.SelectedItem.Id);

                if (orderItem.SelectedItem?.AdditionalInfo != null)
                {
                    // A rule chosen before is looked up again by Id in the fresh list; if it is
                    // gone, it becomes null and the automatic choice below applies.
                    if (orderItem.SelectedCartonCBMRule?.Id != null)
                    {
                        orderItem.SelectedCartonCBMRule = orderItem.SelectedItem.AdditionalInfo.PurchaseCartonCBMRules?.Where(x => x.Id == orderItem.SelectedCartonCBMRule?.Id).FirstOrDefault();
                    }

                    // The automatic choice uses the case pack when there is one, picking the rule
                    // whose UnitsPerCase equals it (QtyCasePack 24 takes the 24-per-case rule, or
                    // none). Without a case pack, it uses the default rule.
                    if (orderItem.SelectedCartonCBMRule == null && orderItem.SelectedItem.AdditionalInfo.HasPurchaseCartonCBMRules)
                    {
                        if (orderItem.SelectedItem.AdditionalInfo.PurchaseCartonCBMRules != null && orderItem.QtyCasePack.HasValue)
                        {
                            orderItem.SelectedCartonCBMRule = orderItem.SelectedItem.AdditionalInfo.PurchaseCartonCBMRules.FirstOrDefault(x => x.UnitsPerCase == orderItem.QtyCasePack);
                        }
                        else if (orderItem.SelectedItem.AdditionalInfo.DefaultPurchaseCartonCBMRule != null && !orderItem.QtyCasePack.HasValue)
                        {
                            orderItem.SelectedCartonCBMRule = orderItem.SelectedItem.AdditionalInfo.DefaultPurchaseCartonCBMRule;
                        }
                    }

                    // Recalculation happens only for rows whose fresh item carries AdditionalInfo.
                    orderItem.RecalculateCbm();
                }
            }

            }
            finally
            {
                // Wait(false) sits in a finally block, so the wait state is cleared even when
                // loading fails.
                Wait(false);
            }
        }

        /// <summary>
        /// Matches GetSelectedItems: enabled for a focused real row, or else for any checked
        /// non-empty row.
        /// </summary>
        private bool CanRecalculateCBM()
        {
            if (SelectedItem == null || SelectedItem.IsEmptyItem)
            {
                return Items?.Any(x => x.Selected && !x.IsEmptyItem) ?? false;
            }

            return true;
        }

        /// <summary>
        /// If the dialog returns no VendorModel, the result is false and Model is left unchanged.
        /// Otherwise the new vendor goes to the top of Vendors and becomes the order's vendor.
        /// </summary>
        private async Task<bool> AddNewVendor(string vendorName)
        {
            // The typed name reaches the new-vendor form through ViewParams under "AddNewSearch";
            // a null "Id" makes the form a new vendor rather than this load's own id.
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = vendorName;

            // Used as a Vendor lookup command, this refreshes bindings on the whole Model after
            // the assignment so the lookup shows the new entry.
            if (_navigationExplorer.ShowVendorEditDialog().GetOutputResult<VendorModel>() is not { } vendor)
            {
                return false;
            }

            Model.Vendor = InsertNewVendor(vendor);
            RaisePropertyChanged(() => Model);

            return await Task.FromResult(true);
        }

        /// <summary>
        /// Follows the same flow as AddNewVendor but sets Shipper. It shares the Vendors list, so
        /// the new shipper also appears there.
        /// </summary>
        private async Task<bool> AddNewShipper(string vendorName)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = vendorName;

            if (_navigationExplorer.ShowVendorEditDialog().GetOutputResult<VendorModel>() is not { } vendor)
            {
                return false;
            }

            Model.Shipper = InsertNewVendor(vendor);
            RaisePropertyChanged(() => Model);

            return await Task.FromResult(true);
        }

        /// <summary>
        /// Creates Vendors if it is null and inserts at index 0. The same instance is returned for
        /// assignment, so the selected value is the one in the list.
        /// </summary>
        private VendorListDto InsertNewVendor(VendorModel vendor)
        {
            var itemToAdd = new VendorListDto
            {
                Id = vendor.Id,
                Name = vendor.DisplayName
            };

            (Vendors ??= new ObservableRangeCollection<VendorListDto>()).Insert(0, itemToAdd);
            return itemToAdd;
        }

        private void OpenVendorEdit(VendorListDto vendor)
        {
            // A null vendor opens the vendor transaction with a null Id.
            _transactionNavigationHelper.OpenTransaction(Shared.Common.Enums.BusinessObjectType.Vendor, vendor?.Id);
        }

        private void OpenVendorList(VendorListDto vendor)
        {
            // The vendor's name is handed to the list screen through ViewParams before it opens; a
            // null vendor passes null.
            ViewParams["OpenVendorListName"] = vendor?.Name;
            _navigationExplorer.ShowVendorList();
        }

        /// <summary>
        /// Searches only vendors of ForwarderTypeId with the default active state. A Skip of 0
        /// replaces Vendors and later pages append; the result is false when a page comes back
        /// empty.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), default(Shared.Common.Enums.ActiveState), null, vendorTypeId: ForwarderTypeId));
            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }

            return vendors.Any();
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // Searches by name only, with the same replace-or-append paging and empty-page result.
            var warehouses = await _warehouseService.Search(filter.GetNameFilter());
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            }
            else
            {
                Warehouses.AddRange(warehouses);
            }

            return warehouses.Any();
        }

        private async Task<bool> SearchShipmentContainers(SearchFilterModel filter)
        {
            // The whole filter goes to the service; the paging rules match the other lookups.
            var items = await _shipmentContainerService.Search(filter);

            if (filter.Skip == 0)
            {
                ShipmentContainers = new ObservableRangeCollection<NameDescriptionDto>(items);
            }
            else
            {
                ShipmentContainers.AddRange(items);
            }

            return items.Any();
        }

        private async Task<bool> SearchShipmentExportPort(SearchFilterModel filter)
        {
            // The port filter copies text and paging from the lookup filter and asks for export
            // ports only, with no warehouse limit.
            ShipmentPortFilter portFilter = new()
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                Type = ShipmentPortType.ExportPort
            };

            var items = await _shipmentPortService.Search(portFilter);

            if (filter.Skip == 0)
            {
                ShipmentExportPorts = new ObservableRangeCollection<ShipmentPortDto>(items);
            }
            else
            {
                ShipmentExportPorts.AddRange(items);
            }

            return items.Any();
        }

        private async Task<bool> SearchShipmentImportPort(SearchFilterModel filter)
        {
            // Import ports are narrowed to the current warehouse when one is set, and are not
            // limited by warehouse when it is null.
            ShipmentPortFilter portFilter = new()
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                Type = ShipmentPortType.ImportPort,
                WarehouseId = Warehouse?.Id
            };

            var items = await _shipmentPortService.Search(portFilter);

            if (filter.Skip == 0)
            {
                ShipmentImportPorts = new ObservableRangeCollection<ShipmentPortDto>(items);
            }
            else
            {
                ShipmentImportPorts.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// If CheckChangedAndQuickSave returns false, the method returns true without building a
        /// report. Otherwise the result is true only when the print service returns a report.
        /// </summary>
        private async Task<bool> SaveReport(BaseChildControl window)
        {
            if (!(await CheckChangedAndQuickSave(isPrintingOrEmailing: true)))
            {
                return true;
            }

            var reportModel = GetReportParamModel(false, false);

            var reportResult = await _containerLoadTrackingPrintService.SaveReport(reportModel);
            return reportResult != null;
        }

        /// <summary>
        /// Differs from SaveReport only in passing quickSave as true in the report parameters.
        /// </summary>
        private async Task<bool> QuickSaveReport(BaseChildControl window)
        {
            if (!(await CheckChangedAndQuickSave(isPrintingOrEmailing: true)))
            {
                return true;
            }

            var reportModel = GetReportParamModel(false, true);

            var reportResult = await _containerLoadTrackingPrintService.SaveReport(reportModel);
            return reportResult != null;
        }

        /// <summary>
        /// Opens a preview and returns true once the call completes.
        /// </summary>
        private async Task<bool> PrintReport(BaseChildControl window)
        {
            if (!(await CheckChangedAndQuickSave(isPrintingOrEmailing: true)))
            {
                return true;
            }

            var reportModel = GetReportParamModel(false, false);

            await _containerLoadTrackingPrintService.Print(reportModel, false, PrintAction.Preview);

            return true;
        }

        /// <summary>
        /// Sends the report to a printer through PrintWithPrinter instead of a preview; quickSave
        /// stays false.
        /// </summary>
        private async Task<bool> QuickPrintReport(BaseChildControl window)
        {
            if (!(await CheckChangedAndQuickSave(isPrintingOrEmailing: true)))
            {
                return true;
            }

            var reportModel = GetReportParamModel(false, false);

            await _containerLoadTrackingPrintService.PrintWithPrinter(reportModel);

            return true;
        }

        /// <summary>
        /// Empty rows are dropped and only each row's underlying model is passed; every caller here
        /// passes false for printCurrency.
        /// </summary>
        private BaseOrderReportParam<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel> GetReportParamModel(bool printCurrency, bool quickSave)
        {
            var model = new BaseOrderReportParam<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel>()
            {
                Model = this.Model,
                Items = Items.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList(),
                PrintCurrency = printCurrency,
                QuickSave = quickSave
            };

            return model;
        }
    }
}
