/*
 * Handles the item list's commands, reading the selection from SelectedItems, SelectedModel,
 * SelectAll and the rows' Selected flag. Most handlers write parameters into the shared ViewParams
 * dictionary under string keys and then call a navigation explorer, so the values are in place
 * before the target opens. Others open a detailed panel with the chosen rows, or call _itemService
 * to export, import or sync, then refresh the list. Many handlers keep only sellable rows: active
 * rows, plus parent rows only when SellItemParent is set.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Dictionaries.ImportMessage;
using OMS.Core.Base;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Filters;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.SuggestStock;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.Models;
using OMS.ViewModels.SuggestPurchaseOrder.Models;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Quoting.Navigation;
using System.Windows;
using OMS.Quoting.Models.Enums;
using OMS.Navigation;
using OMS.Server.ApiResponse.Shared.Models;

namespace OMS.ViewModels.Item.List
{
    public partial class ItemListViewModel : ListViewModel<ItemListModel, ItemFilter, ItemListModel>, IContainsMarkerDetailedPanel, IInvoiceDetailedPanelParent
    {
        private async void InventoryAdjustment()
        {
            // Keeps active rows, and drops parents unless SellItemParent is set; the ids stay
            // nullable longs.
            ViewParams["Ids"] = SelectedItems.Where(c => (SellItemParent || !c.IsParent) && !c.IsInactive).Select(c => c.Id).ToList();
            _navigationExplorer.ShowInventoryAdjustment();
        }

        private async void UploadQbFile()
        {
            // The importer is built with ImportQbItemsAsync as its callback, so the server calls
            // and the error reporting run inside UploadFile.
            var importer = QbItemSimpleImporter();
            await importer.UploadFile(true);
            // The message and refresh happen only on success; a failed upload leaves the list as
            // it was.
            if (importer.ExecutionResult.IsSucceed)
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_itemsUploaded, OMS.Shared.Common.Enums.MessageType.Info);
                base.RefreshData();
            }
        }
        private async void UploadFile()
        {
            // Same flow as the QuickBooks upload, but with the plain item importer and
            // ImportItemsAsync as its callback.
            var importer = ItemSimpleImporter();
            await importer.UploadFile(true);
            if (importer.ExecutionResult.IsSucceed)
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_itemsUploaded, OMS.Shared.Common.Enums.MessageType.Info);
                base.RefreshData();
            }
        }

        /// <summary>
        /// Maps the type filter to its counter, with Unknown meaning "all types". For example,
        /// SelectedType = Service returns ListCounters.ServiceCount. A null filter, Consignment, or
        /// any value not listed returns 0.
        /// </summary>
        private long SelectedTypeCount()
        {
            if (SelectedType.HasValue)
            {
                switch (SelectedType)
                {
                    case ItemType.Unknown:
                        return ListCounters.AllCount;
                    case ItemType.NonInventoryItem:
                        return ListCounters.NonInventoryCount;
                    case ItemType.InventoryItem:
                        return ListCounters.InventoryCount;
                    case ItemType.Consignment:
                        break;
                    case ItemType.Service:
                        return ListCounters.ServiceCount;
                    case ItemType.Group:
                        return ListCounters.GroupCount;
                    case ItemType.AssemblyItem:
                        return ListCounters.AssemblyCount;
                    case ItemType.OtherChargeItem:
                        return ListCounters.OtherChargeCount;
                    case ItemType.PaymentItem:
                        return ListCounters.PaymentCount;
                    case ItemType.DiscountItem:
                        return ListCounters.DiscountCount;
                    case ItemType.SalesTaxItem:
                        return ListCounters.SalesTaxCount;
                }
            }
            return 0;
        }
        
        /// <summary>
        /// Guard for ShowChannelInfo, which reads SelectedModel directly.
        /// </summary>
        private bool CanShowChannelInfo()
        {
            return SelectedModel != null;
        }

        private void ShowChannelInfo()
        {
            // Uses the focused row; OpenChannelInfo below does the same for a row passed in by the
            // caller.
            ItemChannelInfoDetailedPanel.Show(new ItemChannelInfoDetailedPanelModel
            {
                Id = SelectedModel.Id, 
                Description = SelectedModel.Description
            });
        }
        
        private void OpenChannelInfo(ItemListModel model)
        {
            ItemChannelInfoDetailedPanel.Show(new ItemChannelInfoDetailedPanelModel
            {
                Id = model.Id, 
                Description = model.Description
            });
        }

        private void ShowItemOverView()
        {
            if (SelectedModel == null)
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_itemMustBeSelected);
                return;
            }
            // The overview receives only the id; without a focused row the user is told to select
            // one.
            ViewParams["Id"] = SelectedModel.Id;
            _navigationExplorer.ShowItemOverView();
        }

        protected override void ShowEditDialog()
        {
            if (SelectedModel == null)
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_itemMustBeSelected);
                return;
            }
            // Both keys carry the same id, so readers of either key find the item.
            ViewParams["Id"] = SelectedModel.Id;
            ViewParams["ItemId"] = SelectedModel.Id;
            _navigationExplorer.ShowItemEdit();
        }
        
        private bool CanCopyItem()
        {
            return SelectedModel != null;
        }

        private async void CopyItem()
        {
            if (SelectedModel == null)
            {
                return;
            }
            if (SelectedModel.Id.HasValue)
            {
                // The copy is fetched from the server first and handed over under CopiedItemModel.
                // A row without an Id skips this and opens the edit view without a copied model.
                var item = await _itemService.CopyItem(SelectedModel.Id.Value);
                
                ViewParams["CopiedItemModel"] = item;
            }
            _navigationExplorer.ShowItemEdit();
        }

        /// <summary>
        /// Export with images; the variant below passes false so images are left out.
        /// </summary>
        private void SaveExportReport(ReportExportType reportType)
        {
            SaveExportReportInternal(reportType);
        }

        private void SaveExportReportWithoutImages(ReportExportType reportType)
        {
            SaveExportReportInternal(reportType, false);
        }

        /// <summary>
        /// Ticked rows (or select-all) choose the Detailed report format, where ids narrow the export
        /// to the rows. When select-all is on, that is every loaded row, otherwise only the selected
        /// ones, and rows without an Id are dropped. In any other format, ids stays empty and
        /// detailedReport stays false, so only the filter and the sorting decide the content.
        /// </summary>
        private async void SaveExportReportInternal(ReportExportType reportType, bool showImages = true)
        {
            // The current grid sort travels with the export so the file keeps the list's order.
            var sortingParameters = GetSortingParams();

            // Any tick or select-all forces Detailed. Only with nothing chosen does the service's
            // current format apply.
            var reportFormat = SelectAll || SelectedItems.Any() ? ReportFormat.Detailed : _itemService.GetCurrentReportFormat();
            var detailedReport = false;

            List<long?> ids = new List<long?>();
            if (reportFormat == ReportFormat.Detailed)
            {
                if (SelectAll)
                {
                    // Example: select-all over three loaded rows, one of them without an Id, gives
                    // two ids. Only loaded rows count, not every row the filter could match.
                    ids = Items.Select(x => x.Id).Where(x => x != null).ToList();
                }
                else
                {
                    ids = SelectedItems.Select(x => x.Id).Where(x => x != null).ToList();
                }
                
                detailedReport = true;
            }

            var filter = Filter;
            switch (reportType)
            {
                case ReportExportType.Csv:
                    await _itemService.SaveExportCsvFile(sortingParameters, filter, ids, detailedReport, showImages);

                    break;
                case ReportExportType.Excel:
                    await _itemService.SaveExportExcelFile(sortingParameters, filter, ids, detailedReport, showImages);
                    break;
                default:
                    // Only Csv and Excel are handled; any other export type throws.
                    throw new ArgumentOutOfRangeException(nameof(reportType), reportType, null);
            }
        }
        private async Task ExportItemBarcodes()
        {
            var sortingParameters = GetSortingParams();
            // Answering no cancels the export entirely; nothing is written.
            if(await _messageDialog.ShowYesNoQuestion(OMS.Resources.Dictionary.m_DoYouWantToIgnoreItemsWithoutBarcodeForBarcodeExport))
            {
                var filter = Filter;
                // The barcode export takes the sort, the filter, and a barcode provider read from
                // the application parameter store.
                await _itemService.SaveExportBarcodeFile(sortingParameters, filter, OMS.Utils.ApplicationParameterStore.LocationHandlingFeatureBarcodeProvider());
            }
        }

        private async void ExportExcelQtyByLocations()
        {
            var sortingParameters = GetSortingParams();
            var filter = Filter;
            
            // Exports quantities by location for the whole filtered list in the grid's order; the
            // selection plays no part.
            await _itemService.SaveExportExcelFileQtyByLocations(sortingParameters, filter);
        }

        private void CreateNewSo()
        {
            if (SelectedItems.Any())
            {
                // With no selection, the key is not written and the sale order opens without
                // preset items.
                ViewParams["Ids"] = SelectedItems.Where(c => (SellItemParent || !c.IsParent) && !c.IsInactive).Select(c => c.Id).ToArray();
            }
            _navigationExplorer.ShowSaleOrder();
        }

        private void CreateNewPos()
        {
            if (SelectedItems.Any())
            {
                // Same rule as the sale order, but it opens a new point of sale.
                ViewParams["Ids"] = SelectedItems.Where(c => (SellItemParent || !c.IsParent) && !c.IsInactive).Select(c => c.Id).ToArray();
            }
            _navigationExplorer.ShowNewPointOfSale();
        }

        private void CreateNewPo()
        {
            if (SelectedItems.Any())
            {
                // Reads Id.Value, so each kept row is expected to carry an Id; the ids go as a
                // List of long, not nullable.
                ViewParams["Ids"] = SelectedItems.Where(c => (SellItemParent || !c.IsParent) && !c.IsInactive).Select(c => c.Id.Value).ToList();
            }
            _navigationExplorer.ShowPurchaseOrder();
        }

        private void SuggestPo()
        {
            // With no selection the array is empty, yet the suggest-stock view still opens in
            // purchase order mode.
            var itemIds = SelectedItems.Where(c => (SellItemParent || !c.IsParent) && !c.IsInactive).Select(c => c.Id.Value).ToArray();
            ViewParams["InputParameter"] = new SuggestStockInputModel()
            {
                SuggestStockMode = SuggestStockMode.PurchaseOrder,
                ItemIds = itemIds
            };
            _navigationExplorer.ShowSuggestStock();
        }
        private async void CreatePoRequests()
        {
            if (SelectedItems.Any())
            {
                // Quoting data is fetched only when at least one sellable id remains. The request
                // window opens either way and is awaited.
                var itemIds = SelectedItems.Where(c => (SellItemParent || !c.IsParent) && !c.IsInactive).Select(c => c.Id.Value).ToArray();
                if (itemIds.Any())
                {
                    var items = await _itemService.GetQuotingItems(itemIds);
                    ViewParams["ItemsData"] = items;
                }
            }
            await _navigationExplorer.ShowCreatePurchaseOrderRequest();
        }

        /// <summary>
        /// The list's sort (the column and direction the grid is sorted by) for the exports.
        /// </summary>
        private OMS.Models.Shared.Filter.Reports.ReportSorting GetSortingParams()
        {
            // With no filter, FieldName is null and Direction takes its default value.
            return new OMS.Models.Shared.Filter.Reports.ReportSorting
            {
                FieldName = Filter?.OrderBy,
                Direction = Filter?.OrderDirection ?? default
            };
        }

        /// <summary>
        /// Exports the selected rows (those with an id) in the given form, with or without images.
        /// </summary>
        private async Task ExportSelectedAsync(bool showImages, ReportExportType reportType)
        {
            var sortingParameters = GetSortingParams();
            // Select-all is ignored here, unlike in SaveExportReportInternal, and the report is
            // always detailed.
            var ids = SelectedItems.Select(x => x.Id).Where(x => x != null).ToList();

            switch (reportType)
            {
                case ReportExportType.Csv:
                    await _itemService.SaveExportCsvFile(sortingParameters, Filter, ids, true, showImages);
                    break;
                case ReportExportType.Excel:
                    await _itemService.SaveExportExcelFile(sortingParameters, Filter, ids, true, showImages);
                    break;
                default:
                    // Any export type other than Csv or Excel throws, the same as in
                    // SaveExportReportInternal.
                    throw new ArgumentOutOfRangeException(nameof(reportType), reportType, null);
            }
        }

        /// <summary>
        /// The importer of the item upload: an item file, whose rows are created or linked to the
        /// existing items.
        /// </summary>
        private ItemFileImporter<ItemInfo> ItemSimpleImporter()
        {
            // The upload type Item and the callback ImportItemsAsync tie the parsed ItemInfo rows
            // to the item creation call.
            return new ItemFileImporter<ItemInfo>(_excelHelper, OMS.Shared.Common.Enums.ExcelUploadObjectType.Item, ImportItemsAsync);
        }

        /// <summary>
        /// The importer of the QuickBooks item upload: a QuickBooks item export, whose rows are
        /// created or linked to the existing items.
        /// </summary>
        private ItemFileImporter<ItemQbInfo> QbItemSimpleImporter()
        {
            // The ItemFromQb type parses QuickBooks rows into ItemQbInfo and hands them to
            // ImportQbItemsAsync.
            return new ItemFileImporter<ItemQbInfo>(_excelHelper, OMS.Shared.Common.Enums.ExcelUploadObjectType.ItemFromQb, ImportQbItemsAsync);
        }

        /// <summary>
        /// Creates the parsed items (or links them to existing ones); with showErrors set, the rows
        /// the server refused are listed in the import message dialog. True when none was refused.
        /// </summary>
        private async Task<bool> ImportItemsAsync(OMS.Shared.Common.Models.ExcelModels.ParseExcelResultModel<ItemInfo> parsed, bool showErrors)
        {
            // The required fields found by the parser are sent along with the rows.
            var createResult = await _itemService.CreateByInfo(parsed.Result, parsed.GetRequiredFields());
            // A null result, or null skipped inputs, counts as no refused rows, so the method
            // returns true.
            var refused = createResult?.SkippedInputs?.Where(x => x.Error).ToList() ?? new List<ItemInfo>();
            if (refused.Count == 0)
            {
                return true;
            }

            if (showErrors)
            {
                // Example: five rows with two refused opens the import message dialog listing
                // those two, and the method returns false.
                ViewParams["InputModel"] = new ImportMessageModel
                {
                    Type = OMS.Shared.Common.Enums.ExcelUploadObjectType.Item,
                    ErrorMessage = OMS.Resources.Dictionary.m_ImportItemsErrorMessage,
                    BaseErrorMessage = OMS.Resources.Dictionary.m_BaseImportItemsErrorMessage,
                    ImportResult = refused
                };
                _navigationExplorer.ShowImportMessageDialog();
            }

            return false;
        }

        /// <summary>
        /// Creates the parsed QuickBooks items (or links them to existing ones); with showErrors
        /// set, the refused rows are told to the user. True when none was refused.
        /// </summary>
        private async Task<bool> ImportQbItemsAsync(OMS.Shared.Common.Models.ExcelModels.ParseExcelResultModel<ItemQbInfo> parsed, bool showErrors)
        {
            // A null reply becomes an empty list, which counts as full success.
            var created = await _itemService.CreateByQbInfo(parsed.Result, parsed.GetRequiredFields()) ?? new List<ItemQbInfoModel>();
            var refused = created.Where(x => x.Error).ToList();
            if (refused.Count == 0)
            {
                return true;
            }

            if (showErrors)
            {
                // One line per refused row, in the form "name: reason", all shown together in a
                // single error message.
                _messageDialog.Show(string.Join(Environment.NewLine, refused.Select(x => $"{x.ItemName}: {x.ErrorReason}")),
                    OMS.Shared.Common.Enums.MessageType.Error);
            }

            return false;
        }

        private bool CanOrderItemsToStock()
        {
            // Enables the command when at least one sellable row is selected, using the
            // SellItemParent rule.
            return SelectedItems.Count(c => (SellItemParent || !c.IsParent) && !c.IsInactive) > 0;
        }

        private void OrderItemsToStock()
        {
            if (SelectedItems.Any())
            {
                // Sends the ids of active non-parent rows, whatever SellItemParent says.
                ViewParams["Ids"] = SelectedItems.Where(c => !c.IsParent && !c.IsInactive).Select(c => c.Id).ToArray();
            }
            _quotingNavigationExplorer.ShowRequestedItemsEditWindow();
        }
        protected override void ShowDetailedPanel(object param = null)
        {
            // Rows without an Id are left out before the dimensions editor opens.
            var itemIds = SelectedItems.Where(x => x.Id.HasValue).Select(c => c.Id).ToArray();

            DimensionsEditPanel.Show(itemIds);
        }
        
        protected override bool CanShowDetailedPanel(object arg)
        {
            // Reads the rows' Selected flag rather than SelectedItems. The result is true only
            // when at least one row is ticked and none of them is a dimension item.
            var arrItems = Items.Where(c => c.Selected).ToArray();
            if (arrItems.Any())
            {
                return arrItems.All(c => !c.IsDimensionItem);
            }

            return false;
        }
        
        private bool CanShowAdditionalItemsPanel()
        {
            // The additional-items panel uses the same rule as the dimensions panel.
            return CanShowDetailedPanel(null);
        }

        private void ShowBulkAssignBrandAndCategoriesDetailPanel()
        {
            // Raises a change notice for SelectedItems first, then passes the same collection to
            // the panel.
            RaisePropertyChanged(() => SelectedItems);
            BulkAssignBrandAndCategoriesPanel.Show(SelectedItems);
        }

        private void ShowCreateListingsByItemsDetailedPanel()
        {
            RaisePropertyChanged(() => SelectedItems);
            // Same notify-then-show order as the brand and category panel.
            CreateListingsByItemsDetailedViewModel.Show(SelectedItems);
        }

        private void ShowRelatedDetailPanel()
        {
            RaisePropertyChanged(() => SelectedItems);
            // Same notify-then-show order; the related-items panel gets the current selection.
            RelatedItemsPanel.Show(SelectedItems);
        }

        private void ShowSubstitutedDetailPanel()
        {
            RaisePropertyChanged(() => SelectedItems);
            // Same notify-then-show order; the substitutes panel gets the current selection.
            SubstitutedItemsPanel.Show(SelectedItems);
        }

        private void GoToWebPortal()
        {
            _webPortalNavigationHelper.NavigateToWebPortal();
        }

        /// <summary>
        /// Opens the production line schedule on the given tab, for the focused item and the chosen warehouse.
        /// </summary>
        private void ShowProductionList(OMS.Models.Schedule.Common.Enums.ProductionLineScheduleTabs tab)
        {
            // With no focused row or no chosen warehouse, the matching id is null.
            ViewParams["InputModel"] = new OMS.Models.Schedule.Common.Filters.ProductionLineScheduleFilter
            {
                Tab = tab,
                ItemId = SelectedModel?.Id,
                WarehouseId = SelectedWarehouse?.Id
            };
            _scheduleNavigationExplorer.ShowProductionLineSchedule();
        }

        private void CheckQuotePrices()
        {
            // Inactive and parent rows are always left out here. With none left, the method
            // returns without opening anything.
            List<long> ids = SelectedItems.Where(c => !c.IsParent && !c.IsInactive).Select(c => c.Id.Value).ToList();
            if (ids.Count == 0)
            {
                return;
            }
            ViewParams["Ids"] = ids;
            // The same window that OrderItemsToStock opens, here in request-quote mode.
            ViewParams["QuoteRequestType"] = TenderOrderType.RequestQuote;
            _quotingNavigationExplorer.ShowRequestedItemsEditWindow();
        }
        
        private void OnPanelClose(object sender, EventArgs e)
        {
            // Runs when a panel closes: reloads the list, then clears IsDataLoading through
            // DisableWindow(false).
            RefreshData();
            DisableWindow(false);
        }

        private bool CanAssignVendors()
        {
            // Checks the rows' Selected flag, as the label, delete and dimensions guards also do.
            return Items.Any(c => c.Selected);
        }
        
        private void AssignVendors()
        {
            // Group rows are excluded. The same ids are stored in SelectedModels and passed to the
            // panel.
            var ids = SelectedItems.Where(x => x.Type != ItemType.Group).Select(c => c.Id).ToArray();
            SelectedModels = ids;

            LinkedItemsVendorsPanel.Show(ids);
        }

        private void AssignCustomers()
        {
            // Opens the customers panel with no preset items.
            LinkedItemsCustomersPanel.Show(null);
        }

        private void DisableWindow(bool isDisable)
        {
            IsDataLoading = isDisable;
        }

        private void ShowItemCostHistory(ItemListModel model)
        {
            // A row without an Id is ignored.
            if (!model.Id.HasValue)
            {
                return;
            }
            var inputParams = new VendorPriceHistoryPanelInputParams()
            {
                ItemId = model.Id,
                UnitOfMeasureId = model.UnitOfMeasureId,
                IsCustomerFlow = true
            };
            // Opens the price history as a customer flow for the row's unit of measure. The quick
            // view and stock panels are then hidden so only one panel shows.
            PriceHistoryDetailedPanelViewModel.ShowTabMode(inputParams, false);
            ItemQuickViewDetailedPanel.IsVisiblePanel = false;
            ItemStockPackingPanelViewModel.IsVisiblePanel = false;
        }
        
        private void ShowReceivedTabDetailedPanel(ItemListModel model)
        {
            // Each of these wrappers fixes one overview tab and shares ShowPackingStockInfo.
            ShowPackingStockInfo(model, ItemOverviewTabMenu.Received);
        }
        
        private void ShowInStockTabDetailedPanel(ItemListModel model)
        {
            ShowPackingStockInfo(model, ItemOverviewTabMenu.InStock);
        }
        
        private void ShowSoldTabDetailedPanel(ItemListModel model)
        {
            ShowPackingStockInfo(model, ItemOverviewTabMenu.Sold);
        }
        
        private void ShowAvailableTabDetailedPanel(ItemListModel model)
        {
            ShowPackingStockInfo(model, ItemOverviewTabMenu.Available);
        }
        
        private void ShowNotReservedTabDetailedPanel(ItemListModel model)
        {
            ShowPackingStockInfo(model, ItemOverviewTabMenu.NotReserved);
        }
        
        private void ShowSoDraftTabDetailedPanel(ItemListModel model)
        {
            ShowPackingStockInfo(model, ItemOverviewTabMenu.SoDraftQty);
        }
        
        private void ShowAllocatedTabDetailedPanel(ItemListModel model)
        {
            ShowPackingStockInfo(model, ItemOverviewTabMenu.Allocated);
        }
        
        private void ShowIncomingPoTabDetailedPanel(ItemListModel model)
        {
            ShowPackingStockInfo(model, ItemOverviewTabMenu.IncomingPo);
        }
        
        private void ShowSltTabDetailedPanel(ItemListModel model)
        {
            ShowPackingStockInfo(model, ItemOverviewTabMenu.Slt);
        }
        
        private void ShowInTransitTabDetailedPanel(ItemListModel model)
        {
            ShowPackingStockInfo(model, ItemOverviewTabMenu.InTransit);
        }
        
        private void ShowCostTabDetailedPanel(ItemListModel model)
        {
            ShowPackingStockInfo(model, ItemOverviewTabMenu.Cost);
        }
       
        private void ShowPackingStockInfo(ItemListModel model, ItemOverviewTabMenu selectedTab)
        {
            // A null model falls back to the loaded row whose Id equals _selectedItemId. If no row
            // matches, Item is null.
            ItemStockPackingPanelViewModel.Show(new StockPanelInfoInputModel
            {
                Item = model ?? Items.FirstOrDefault(x => x.Id == _selectedItemId),
                SelectedTab = selectedTab,
                WarehouseId = SelectedWarehouse?.Id
            });
            // Hides the other two panels, as ShowItemCostHistory does in turn.
            PriceHistoryDetailedPanelViewModel.IsVisiblePanel = false;
            ItemQuickViewDetailedPanel.IsVisiblePanel = false;
        }
        private bool CanOpenItemOverview()
        {
            // The overview command's availability follows the
            // ShowItemOverviewAndInventoryAdjustmnet flag alone.
            return ShowItemOverviewAndInventoryAdjustmnet;
        }
        
        private bool CanShowConsignmentReport()
        {
            return SelectedModel != null;
        }

        private void ShowConsignmentReport()
        {
            // Passes the whole focused row, not just its id; the guard above ensures it is not
            // null.
            ViewParams["InputModel"] = SelectedModel;
            _navigationExplorer.ShowConsignmentReport();
        }

        private void CreateProductionRequest()
        {
            // Each selected row becomes an entry carrying only its Id, with parents and inactive
            // rows kept.
            var items = SelectedItems.Select(x => new NameQtyDescriptionDto {
                Id = x.Id
            }).ToList();
            var inputModel = new OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionRequestPanel.CreateProductionRequestInputModel
            {
                Items = items
            };
            CreateProductionRequestPanelViewModel.Show(inputModel);
        }
        private bool CanPrintItemLabels()
        {
            return Items.Any(c => c.Selected);
        }
        private void PrintItemLabels()
        {
            // Rows without an Id are dropped before the label dialog opens.
            List<long> ids = SelectedItems.Where(c => c.Id != null).Select(c => c.Id.Value).ToList();
            ViewParams["Ids"] = ids;
            _navigationExplorer.ShowPrintItemLabelsWithBarcodeSelectionDialog();
        }
        private bool CanShowBulkDeletePopup()
        {
            return Items.Any(c => c.Selected);
        }
        private void ShowBulkDeletePopup()
        {
            // The ids are handed over first. The selection is then cleared, the selected-items
            // panel hidden, and the list reloaded.
            List<long> ids = SelectedItems.Where(c => c.Id.HasValue).Select(c => c.Id.Value).ToList();
            ViewParams["Ids"] = ids;
            _navigationExplorer.ShowBulkDeleteItems();
            SelectedItems.Clear();
            CanShowSelectedItemsPanel = false;
            RefreshData();
        }

        private async void PushToRelatedSystemsAsync()
        {
            var selectedModels = Items.Where(c => c.Selected).ToList();

            // The determinant decides from the ticked rows whether a sync can go ahead, and
            // supplies the ids. An invalid set ends the method without calling the server.
            var collectionDeterminant = new ChannelSyncCollectionDeterminant(selectedModels);
            if (!collectionDeterminant.IsValid)
            {
                return;
            }

            // Pushes with the current filter, then reloads the list to show the result.
            await _itemService.PushToRelatedSystems(collectionDeterminant.Ids, Filter);
            base.RefreshData();
        }

        private async void SendStockToOtherSystems()
        {
            var selectedModels = Items.Where(c => c.Selected).ToList();

            // Same validity check as the push to related systems; an invalid selection sends
            // nothing.
            var collectionDeterminant = new ChannelSyncCollectionDeterminant(selectedModels);
            if (!collectionDeterminant.IsValid)
            {
                return;
            }

            var source = new System.Threading.CancellationTokenSource();
            var token = source.Token;
            // Sends stock for the determinant's ids with the current filter, then reloads the
            // list.
            await _itemService.SendStockToOtherSystems(collectionDeterminant.Ids, Filter);
            base.RefreshData();
        }
    }
}
