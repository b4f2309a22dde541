/*
 * Handles zone lookup and creation, item search, transfer-request lookups, line status and index
 * upkeep, file attachments, and report print, email and save commands for the transfer order
 * editor. Commands are obtained through GetCommand or GetAsyncCommand, keyed by their own property
 * expression. The request-related commands are enabled only once both warehouses are set. Request
 * ids already linked to order lines are collected before each request search or panel so those
 * requests are excluded. The report handlers build a report service or callbacks and hand them to
 * shared print, email and save helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Events;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Transfer;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.TransferOrder.List;
using OMS.Core;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Utils;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.TransferOrder.Edit.DetailedPanels;
using OMS.ViewModels.TransferOrder.Edit.DetailedPanels.Model;
using OMS.Reports;
using MoreLinq;
using OrderType = OMS.Shared.Common.Enums.BusinessObjectType;

namespace OMS.ViewModels.TransferOrder.Edit
{
    public partial class TransferOrderEditViewModel : BaseOrderViewModel<TransferOrderModel, TransferOrderItemModel, TransferOrderItemViewModel>, IContainsMarkerDetailedPanel, IHandleEscOrder, IAskAndQuickSaveViewModel<TransferOrderModel>, IQuickSaveOrderViewModel
    {
        /// <summary>
        /// Pages zone results by the filter's Skip: a first page replaces Zones and later pages
        /// append to it. Returns true when this page produced any zones.
        /// </summary>
        private async Task<bool> SearchZones(SearchFilterModel filter)
        {
            var data = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter()));

            // Reuses the result if it is already an array, so the sequence is enumerated only once
            // for both the collection and the Any check.
            var zones = data as NameDto[] ?? data.ToArray();

            // With Skip 0, Zones becomes a new collection holding only these rows; with Skip 20,
            // the rows are appended to what earlier pages loaded.
            if (filter.Skip == 0)
            {
                Zones = new ObservableRangeCollection<NameDto>(zones);
            }
            else
            {
                Zones.AddRange(zones);
            }

            return zones.Any();
        }

        /// <summary>
        /// Clears Id and stores the typed name under AddNewSearch in ViewParams before the zone
        /// edit dialog opens.
        /// </summary>
        private void AddZone(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            var dialogResult = _navigationExplorer.ShowZoneEditDialog();
            // A cancelled dialog leaves ShippingZone unchanged.
            if (dialogResult.Result is true)
            {
                var result = dialogResult.GetOutputResult<ZoneDto>();

                // A zone saved as inactive is not assigned as the shipping zone.
                if (result.Inactive)
                {
                    return;
                }

                ShippingZone = new NameDto
                {
                    Id = result.Id,
                    Name = result.Name,
                };
            }
        }

        /// <summary>
        /// Combines search terms with And, logs any exception, refreshes the scan id, and returns
        /// the result of HandleSearchResponse.
        /// </summary>
        private async Task<bool> SearchItems(string searchQuery)
        {
            var response = await SearchPoolService.Search(searchQuery, SearchMergeType.And).OnException(ModuleLogger.Error);
            UpdateScanId();
            return await HandleSearchResponse(response);
        }

        /// <summary>
        /// Uses DoSearch with And-merged terms, refreshes the scan id, then passes the pool to
        /// HandleSearchPool without returning a result.
        /// </summary>
        private async Task SearchItemsAsync(string searchQuery)
        {
            var searchPool = await SearchPoolService.DoSearch(searchQuery, SearchMergeType.And);
            UpdateScanId();
            HandleSearchPool(searchPool);
        }

        /// <summary>
        /// Event handler that starts the report task without awaiting it; Forget keeps the
        /// unobserved task from being left unhandled.
        /// </summary>
        private void PrintAllocationInfo(object sender, GenericEventArgs<IList<OrderAllocationInfoGroupDto>> groups)
        {
            PrintAllocationInfoInternal(groups.EventData).Forget();
        }

        private async Task PrintAllocationInfoInternal(IList<OrderAllocationInfoGroupDto> groups)
        {
            const int orderId = 0;

            await ViewExcelTask(Menus.OrderAllocationInfoChild, () => new TransferOrderAllocationInfoReportService(_navigationExplorer, new Order(orderId, OrderType.TransferOrder), nameof(OrderAllocationInformationEditChildView), false, 0, groups).ShowInDocumentViewerAsync());
        }

        public DelegateCommand AttachFilesCommand
        {
            get { return GetCommand(() => AttachFilesCommand, AttachFiles); }
        }

        public DelegateCommand OpenTransferRequestsCommand
        {
            // Shares CanOpenTransferRequests with the item list and suggest-transfer commands, so
            // all three stay disabled until both warehouses are chosen.
            get { return GetCommand(() => OpenTransferRequestsCommand, OpenTransferRequests, CanOpenTransferRequests); }
        }

        public DelegateCommand OpenItemListCommand
        {
            get
            {
                // The item list panel is limited to selling and non-inventory items and receives
                // both warehouses of the order.
                return GetCommand(() => OpenItemListCommand, () => ItemListDetailedPanelViewModel.Show(new TransferBulkItemListDetailedPanelModel()
                {
                    ItemTypes = new List<ItemType>()
                    {
                        ItemType.SellingItem,
                        ItemType.NonInventoryItem
                    },
                    WarehouseFrom = WarehouseFrom,
                    WarehouseTo = WarehouseTo
                }), CanOpenTransferRequests);
            }
        }

        public DelegateCommand SuggestTransferCommand
        {
            get { return GetCommand(() => SuggestTransferCommand, SuggestStock, CanOpenTransferRequests); }
        }

        public AttachFilesListViewModel AttachFilesList { get; set; }

        private void AttachFiles()
        {
            AttachFilesList.Show();
        }

        /// <summary>
        /// A null id does nothing; otherwise the queued attachments are uploaded against the given
        /// order id.
        /// </summary>
        public async Task UploadAttachedQueue(long? id)
        {
            if (id == null)
            {
                return;
            }

            await AttachFilesList.UploadAttachedQueue(id.Value);
        }

        /// <summary>
        /// Leaves ItemStatuses untouched when there are no lines. Example: lines
        /// PartiallyAllocated, PartiallyAllocated, None and one empty row give a collection with a
        /// single PartiallyAllocated.
        /// </summary>
        public void UpdateOrderItemStatuses()
        {
            if (OrderItems == null || OrderItems.Count == 0)
            {
                return;
            }

            var availableItemStatuses = OrderItems.Where(x => !x.IsEmptyItem && x.Status != TransferOrderItemStatus.None).Select(x => x.Status).ToList();

            ItemStatuses = new ObservableRangeCollection<TransferOrderItemStatus>(availableItemStatuses.Distinct());
        }

        /// <summary>
        /// Renumbers non-empty lines from zero as short values, then refreshes row numbers.
        /// Example: rows A, empty, B get indexes 0 and 1 for A and B.
        /// </summary>
        public void UpdateItemIndexes()
        {
            var index = (short)0;
            OrderItems.Where(x => !x.IsEmptyItem).ForEach(item => item.Model.Index = index++);
            UpdateRowNumbers();
        }

        /// <summary>
        /// Returns false for a null or empty id list, or when either warehouse is unset. Otherwise
        /// it checks whether any released transfer request exists between the two warehouses for
        /// these items.
        /// </summary>
        public async Task<bool> HasOpenRequests(IList<long> itemIds)
        {
            if (itemIds == null || itemIds.Count == 0)
            {
                return false;
            }

            if (!CanOpenTransferRequests())
            {
                return false;
            }

            // Request ids already linked to order lines are excluded, so only requests not yet
            // pulled into this order count.
            var existRequestIds = OrderItems.Where(x => x.Model.RequestIds != null).SelectMany(x => x.Model.RequestIds).Distinct().ToList();
            var filter = new TransferFilter()
            {
                ItemIds = itemIds,
                ExcludeIds = existRequestIds,
                WarehouseFromId = WarehouseFrom?.Id,
                WarehouseToId = WarehouseTo?.Id,
                Status = TransferOrderStatus.Released,
                Skip = 0,
                Take = 1
            };

            var response = await _transferOrderService.Search(filter);

            return response.Any();
        }

        /// <summary>
        /// A null item id yields false; otherwise the single id is checked through the list
        /// overload.
        /// </summary>
        public async Task<bool> HasOpenRequests(long? itemId)
        {
            if (itemId is null)
            {
                return false;
            }

            return await HasOpenRequests(new List<long> { itemId.Value });
        }

        /// <summary>
        /// Opens the request panel for several items and passes nextAction through to the panel
        /// model, excluding requests already on the order.
        /// </summary>
        public void OpenTransferRequests(IList<long> itemIds, ActionsManagerNextAction nextAction)
        {
            var existRequestIds = OrderItems.Where(x => x.Model.RequestIds != null).SelectMany(x => x.Model.RequestIds).Distinct().ToList();

            TransferRequestsListDetailedPanelViewModel.Show(new TransferRequestsListDetailedPanelModel()
            {
                ActionsManagerNextAction = nextAction,
                ItemIds = itemIds,
                ExcludeRequestIds = existRequestIds,
                WarehouseFromId = WarehouseFrom?.Id,
                WarehouseToId = WarehouseTo?.Id
            });
        }

        /// <summary>
        /// A null selling item leaves ItemId null, so the panel is not narrowed to one item.
        /// </summary>
        public void OpenTransferRequests(SellingItemModel sellingItemModel)
        {
            var existRequestIds = OrderItems.Where(x => x.Model.RequestIds != null).SelectMany(x => x.Model.RequestIds).Distinct().ToList();

            TransferRequestsListDetailedPanelViewModel.Show(new TransferRequestsListDetailedPanelModel()
            {
                ItemId = sellingItemModel?.Id,
                ExcludeRequestIds = existRequestIds,
                WarehouseFromId = WarehouseFrom?.Id,
                WarehouseToId = WarehouseTo?.Id
            });
        }

        /// <summary>
        /// Filters by item only when exactly one distinct item is selected. Example: two rows with
        /// the same item collapse to one and filter by it; none or several distinct items open the
        /// panel without an item filter.
        /// </summary>
        public void OpenTransferRequests()
        {
            var selectedItems = GetSelectedItems()
                .Where(x => x.SelectedItem != null)
                .Select(x => x.SelectedItem)
                .DistinctBy(x => x?.Id)
                .ToList();

            if (selectedItems.Count == 1)
            {
                OpenTransferRequests(selectedItems.First());
                return;
            }

            OpenTransferRequests((SellingItemModel)null);
        }

        /// <summary>
        /// A null line collection leaves SubStatus unchanged. Otherwise one partially allocated
        /// line is enough to mark the whole order partially allocated, and no such line sets None.
        /// </summary>
        public void UpdateSubStatus()
        {
            if (OrderItems == null)
            {
                return;
            }

            if (OrderItems.Count(x => x.Status == TransferOrderItemStatus.PartiallyAllocated) > 0)
            {
                SubStatus = TransferOrderSubStatus.PartiallyAllocated;
            }
            else
            {
                SubStatus = TransferOrderSubStatus.None;
            }
        }

        private bool CanOpenTransferRequests()
        {
            return WarehouseTo != null && WarehouseFrom != null;
        }

        //PRINT, EMAIL (BASIC)
        public AsyncDelegateCommand<BaseChildControl> PrintReportCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => PrintReportCommand, PrintReportAsync); }
        }
        public AsyncDelegateCommand<BaseChildControl> QuickPrintReportCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => QuickPrintReportCommand, QuickPrintReportAsync); }
        }
        public AsyncDelegateCommand<BaseChildControl> EmailReportCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => EmailReportCommand, EmailReport); }
        }

        //PRINT, EMAIL (3PL)
        public DelegateCommand EmailTo3PlCommand
        {
            // The 3PL commands are plain DelegateCommands bound to async void handlers, so the
            // command does not await them.
            get { return GetCommand<DelegateCommand, BaseChildControl>(() => EmailTo3PlCommand, EmailTo3Pl); }
        }

        //SAVE REPORT (BASIC)
        public AsyncDelegateCommand<BaseChildControl> SaveReportCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => SaveReportCommand, SaveReportAsync); }
        }
        public AsyncDelegateCommand<BaseChildControl> QuickSaveReportCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => QuickSaveReportCommand, QuickSaveReportAsync); }
        }

        //SAVE REPORT (3PL)
        public DelegateCommand Save3PlExcelReportCommand
        {
            get { return GetCommand<DelegateCommand, BaseChildControl>(() => Save3PlExcelReportCommand, Save3PlExcelReport); }
        }

        /// <summary>
        /// Stops unless the 3PL fields are filled. On success the window is marked done and the
        /// exported document is downloaded.
        /// </summary>
        private async void Save3PlExcelReport(BaseChildControl window)
        {
            if (!Is3PlFieldFilled())
            {
                return;
            }

            await SaveReportInternal(window, false, [], SaveDocExport(), async documentExport =>
            {
                SaveReportSuccess(window);
                DownloadReport(documentExport);
                return true;
            }, true);
        }

        /// <summary>
        /// When the user picks recipients, the order's email addresses are updated and the order is
        /// saved; the callback returns the save result. A null recipient list returns false. The
        /// method itself returns true once the email flow has finished.
        /// </summary>
        private async Task<bool> EmailReport(BaseChildControl window)
        {
            await EmailReportInternal(window, false, SaveDocExport(), _ => EmailReportInternal(window, false), async emailTo =>
            {
                if (emailTo != null)
                {
                    UpdateEmailAddresses(emailTo);

                    return await SaveOrder();
                }

                return false;
            });

            return true;
        }

        /// <summary>
        /// Same flow as EmailReport, but the report is sent to the WMS through
        /// EmailTo3PlReportToWms, and the method stops unless the 3PL fields are filled.
        /// </summary>
        private async void EmailTo3Pl(BaseChildControl window)
        {
            if (!Is3PlFieldFilled())
            {
                return;
            }

            await EmailReportInternal(window, false, SaveDocExport(), _ => EmailTo3PlReportToWms(window, false), async emailTo =>
            {
                if (emailTo != null)
                {
                    UpdateEmailAddresses(emailTo);

                    return await SaveOrder();
                }

                return false;
            }, true);
        }

        /// <summary>
        /// Both print commands share PrintReportInternalAsync; only the quickPrint flag differs,
        /// and each always reports true once printing has finished.
        /// </summary>
        private async Task<bool> PrintReportAsync(BaseChildControl window)
        {
            await PrintReportInternalAsync(window, false);

            return true;
        }

        private async Task<bool> QuickPrintReportAsync(BaseChildControl window)
        {
            await PrintReportInternalAsync(window, true);

            return true;
        }

        /// <summary>
        /// Stops when ValidateReportParams fails, before any report service is created.
        /// </summary>
        private async Task PrintReportInternalAsync(BaseChildControl window, bool quickPrint)
        {
            if (ValidateReportParams() == false)
            {
                return;
            }

            // Uses a PrintDate from ViewParams when one is present, cast to DateTime; otherwise
            // the current time.
            var printDate = ViewParams.ContainsKey("PrintDate") ? (DateTime)ViewParams["PrintDate"] : DateTime.Now;

            var order = new Order(OrderId, OrderType.TransferOrder);

            var reportService = new TransferOrderReportService(_navigationExplorer, order, nameof(TransferOrderEditChildView), quickPrint, printDate);

            await PrintReportTask(window, quickPrint, reportService);
        }

        /// <summary>
        /// Both save commands share QuickSaveReportInternalAsync; SaveReportAsync passes quickPrint
        /// as false and the quick command passes true.
        /// </summary>
        private async Task<bool> SaveReportAsync(BaseChildControl window)
        {
            await QuickSaveReportInternalAsync(window, false);

            return true;
        }

        private async Task<bool> QuickSaveReportAsync(BaseChildControl window)
        {
            await QuickSaveReportInternalAsync(window, true);

            return true;
        }

        private async Task QuickSaveReportInternalAsync(BaseChildControl window, bool quickPrint)
        {
            // The success callback runs synchronously, so its true result is wrapped with
            // Task.FromResult to fit the asynchronous callback signature.
            await SaveReportInternal(window, quickPrint, [], SaveDocExport(), documentExport =>
            {
                SaveReportSuccess(window);
                DownloadReport(documentExport);
                return Task.FromResult(true);
            });
        }
    }
}
