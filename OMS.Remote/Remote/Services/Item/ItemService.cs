/*
 * Client-side item API. Nearly every public method packs its arguments into a contract, filter or
 * anonymous object and sends one GET or POST through the shared HttpApiClient, whose "item" root
 * segment the constructor sets. It returns the reply, taking .List from list replies and sometimes
 * passing rows through the injected mappers. The many Search overloads serve the ISearchService
 * implementations, each chosen by its filter type. Selling item reads check IOfflineManager on
 * every call; offline they read local repositories and apply the customer's preferred price level
 * and discount through UpdateSellingItemsAdditionalInfoOffline and UpdateRateOffline. The list
 * exports write the chosen sort into the caller's filter, download the report stream, copy it to a
 * time-stamped file in the temporary folder and open that file.
 */
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Domain.Models.ActionLog;
using OMS.Domain.Models.Dimension;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.RelatedItem;
using OMS.Domain.Models.SubstitutedItem;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared;
using OMS.Models.Shared.AdditionalCharge;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.ExcelModels.Requirements;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Filter.Reports;
using OMS.Domain.Models.Customer.AssignPrice;
using OMS.Models.Shared.Filter.Reports.SaleOrder;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.Dimensions;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.GlobalItem;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.ItemLocationSearch;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.Item.RelatedItem;
using OMS.Models.Shared.Item.Item.SaleOrder;
using OMS.Models.Shared.Item.Item.SubstitutedItem;
using OMS.Models.Shared.Item.ItemGroup;
using OMS.Models.Shared.Item.ItemSetItem;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Item.TransactionHistory;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.Vendor;
using OMS.Remote.Services.Interfaces;
using OMS.Server.Core.DataContracts;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UnitOfMeasure.Models.Item;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Item
{
    /// <summary>
    /// Each ISearchService implementation is a Search overload picked by the filter type. C# cannot
    /// overload by return type alone, and ItemsLocationsListDto shares ItemFilter with
    /// ItemListModel, so that one is implemented explicitly further down and is only reachable
    /// through the interface. Most other public members send a single request and hand back the
    /// reply. They add at most a copy into a new List, a mapper pass, or a first-or-null pick.
    /// </summary>
    public class ItemService : ISearchService<ItemListModel, ItemFilter>
        , ISearchService<ItemsLocationsListDto, ItemFilter>
        , ISearchService<InventoryTransactionHistoryItemDto, InventoryHistoryFilter>
        , ISearchService<ItemLinkedCustomerDto, ItemLinkedCustomersFilter>
        , ISearchService<ItemInvoiceDto, ItemInvoiceFilterModel>
        , ISearchService<ItemPriceHistoryListItemModel, ItemPriceHistoryFilterModel>
        , ISearchService<ItemWarehouseOutboundInfoDto, ItemWarehouseStockInfoFilterModel>
        , ISearchService<GlobalItemDto, GlobalItemFilter>
        , ISearchService<ItemLocationSearchDto, ItemLocationSearchFilter>
        , ISearchService<ItemSellingPriceHistoryListItemDto, ItemSellingPriceHistoryFilter>
        , ISearchService<ItemSoldQtyDto, ItemSoldQtyFilter>
        , ISearchService<SellingItemModel, SellingItemFilter>
        , ISearchService<BulkPriceUpdateItemDto, BulkPriceUpdateFilter>
        , ISearchService<ItemTransactionCostHistoryListItemDto, ItemTransactionCostHistoryFilter>
    {
        /// <summary>
        /// Shared HTTP client for every call in this class. The constructor sets its root segment,
        /// and the methods below pass only short action names such as "Search", "Save" or a nameof
        /// of the method.
        /// </summary>
        private readonly HttpApiClient _httpClient;
        /// <summary>
        /// Used in both directions. Search(ItemFilter) maps ItemListDto rows to ItemListModel. Save
        /// and SaveShort map the ItemDto, and Save also maps the dimension model, into contract
        /// parts. CreateByQbInfo maps each returned ItemQbInfo into an ItemQbInfoModel.
        /// </summary>
        private readonly ItemMapper _itemMapper;
        /// <summary>
        /// Only Save uses this mapper, to turn the form's RelatedItemModel into the contract's
        /// RelatedItems.
        /// </summary>
        private readonly ItemRelatedItemMapper _itemRelatedItemMapper;
        /// <summary>
        /// Only Save uses this mapper, to turn the form's SubstitutedItemModel into the contract's
        /// SubstitutedItems.
        /// </summary>
        private readonly ItemSubstitutedItemMapper _itemSubstitutedItemMapper;
        /// <summary>
        /// Save maps every linked vendor through it (null vendor list stays null). SaveShort maps
        /// only the one assigned vendor, and only when one is given.
        /// </summary>
        private readonly VendorItemsMapper _vendorItemsMapper;
        /// <summary>
        /// Only LoadItemLogs uses it, through MapLog, to turn each ActionLogDto from the server
        /// into an ActionLogModel.
        /// </summary>
        private readonly RecentTransactionMapper _recentTransactionMapper;
        /// <summary>
        /// IsOffline is read on every call by GetMiscSellingItem, Search(SellingItemFilter),
        /// LoadSellingItemsByIds and LoadSellingItemsAdditionalInfo. The same instance can
        /// therefore read the server on one call and the local database on the next.
        /// </summary>
        private readonly IOfflineManager _offlineManager;
        /// <summary>
        /// Creates the three local repositories the offline branches need in one disposable result.
        /// Each branch disposes it with using var at the end of its scope, after the last await on
        /// those repositories.
        /// </summary>
        private readonly IRepositoryFactory _repositoryFactory;

        /// <summary>
        /// Stores the injected dependencies. The only work done here is the root segment call,
        /// which has to happen before any method sends a request.
        /// </summary>
        public ItemService(HttpApiClient httpClient,
            ItemMapper itemMapper,
            ItemRelatedItemMapper itemRelatedItemMapper,
            ItemSubstitutedItemMapper itemSubstitutedItemMapper,
            VendorItemsMapper vendorItemsMapper,
            RecentTransactionMapper recentTransactionMapper,
            IOfflineManager offlineManager,
            IRepositoryFactory repositoryFactory)
        {
            _httpClient = httpClient;
            // Must come before any request: every method passes only the action name and relies on
            // this root. The call changes the HttpApiClient instance that was passed in, not a
            // copy made here.
            _httpClient.SetRootSegments("item");
            _itemMapper = itemMapper;
            _itemRelatedItemMapper = itemRelatedItemMapper;
            _itemSubstitutedItemMapper = itemSubstitutedItemMapper;
            _vendorItemsMapper = vendorItemsMapper;
            _recentTransactionMapper = recentTransactionMapper;
            _offlineManager = offlineManager;
            _repositoryFactory = repositoryFactory;
        }

        /// <summary>
        /// Sends the item id, the dimension rows, the generated child dimension rows and the
        /// description flag in one contract. The server's bool reply comes back unchanged; the
        /// local named list holds that bool.
        /// </summary>
        public async Task<bool> GenerateChildItemDimensions(
            long itemId,
            IList<SaveDimensionDto> dimensions,
            IList<SaveChildItemDimensionDto> childItemDimensions,
            bool updateItemDescription)
        {
            var list = await _httpClient.Post<GenerateChildItemDimensionsContract, bool>(
                "GenerateChildItemDimensions",
                new GenerateChildItemDimensionsContract
                {
                    ItemId = itemId,
                    ChildDimensions = childItemDimensions,
                    Dimensions = dimensions,
                    UpdateItemDescription = updateItemDescription,
                }).ConfigureAwait(false);

            return list;
        }

        /// <summary>
        /// Posts the rows read from a price update workbook, unchanged, and returns the server's
        /// result model for them. This is the step before the rows are shown or saved in the bulk
        /// price update.
        /// </summary>
        public async Task<GetBulkUpdatePriceItemsFromExcelResultModel> GetBulkUpdatePriceItemsFromExcel(IList<BulkUpdateItemPriceExcelInfo> models)
        {
            var result = await _httpClient.Post<IList<BulkUpdateItemPriceExcelInfo>, GetBulkUpdatePriceItemsFromExcelResultModel>(
                    "GetBulkUpdatePriceItemsFromExcel",
                    models)
                .ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Unlike most list calls here, the reply is read with ?., so a null reply gives a null
        /// list rather than an empty one. Callers of this overload must allow for null.
        /// </summary>
        public async Task<IList<BulkPriceUpdateItemDto>> Search(BulkPriceUpdateFilter filter)
        {
            var list = await _httpClient.PostList<BulkPriceUpdateFilter, BulkPriceUpdateItemDto>(
                "SearchBulkPriceUpdateItems",
                filter).ConfigureAwait(false);

            return list?.List;
        }

        /// <summary>
        /// Takes the same ItemFilter type as Search(ItemFilter) and LoadCounters, so the totals can
        /// be asked for with the filter of the list being shown.
        /// </summary>
        public async Task<ItemListTotalDto> LoadListTotals(ItemFilter filter)
        {
            var result = await _httpClient.Post<ItemFilter, ItemListTotalDto>("LoadListTotals", filter).ConfigureAwait(false);
            return result;
        }

        #region ISearchService<ItemListModel, ItemFilter> members

        /// <summary>
        /// The server returns ItemListDto rows. Each goes through _itemMapper.Map in the reply's
        /// order, and the result is a new List of ItemListModel. The filter is sent as the caller
        /// built it.
        /// </summary>
        public async Task<IList<ItemListModel>> Search(ItemFilter filterModel)
        {
            var filter = filterModel;
            var list = (await _httpClient.PostList<ItemFilter, ItemListDto>("Search", filter).ConfigureAwait(false)).List.Select(_itemMapper.Map).ToList();
            return list;
        }

        #endregion ISearchService<ItemListModel, ItemFilter> members

        #region ISearchService<GlobalItemDto, GlobalItemFilter> members

        /// <summary>
        /// Posts to the same "GlobalItemsSearch" action as GlobalItemsSearch further down. This one
        /// returns the reply's list object itself; the other copies it into a new List.
        /// </summary>
        public async Task<IList<GlobalItemDto>> Search(GlobalItemFilter filterModel)
        {
            var filter = filterModel;
            var list = await _httpClient.PostList<GlobalItemFilter, GlobalItemDto>("GlobalItemsSearch", filter)
                .ConfigureAwait(false);

            return list.List;
        }

        #endregion ISearchService<GlobalItemDto, GlobalItemFilter> members

        #region ISearchService<ItemLocationSearchDto, ItemLocationSearchFilter> members

        /// <summary>
        /// Location search for items; the reply's list is returned as received, without copying or
        /// mapping.
        /// </summary>
        public async Task<IList<ItemLocationSearchDto>> Search(ItemLocationSearchFilter filterModel)
        {
            var filter = filterModel;
            var list = await _httpClient.PostList<ItemLocationSearchFilter, ItemLocationSearchDto>("ItemLocationSearch", filter)
                .ConfigureAwait(false);

            return list.List;
        }

        #endregion ISearchService<ItemLocationSearchDto, ItemLocationSearchFilter> members

        /// <summary>
        /// Returns the CSV stream from the server unread. The caller reads and disposes it, since
        /// nothing here wraps it in a using.
        /// </summary>
        public async Task<Stream> GetCsvTransactionHistory(FileModelInfo model)
        {
            return await _httpClient.PostStream<FileModelInfo>("GetCsvTransactionHistory", model);
        }

        /// <summary>
        /// Returns the item sold list workbook stream unread; disposing it is left to the caller.
        /// </summary>
        public async Task<Stream> GetItemSoldListExcelReport(ItemSoldListViewByOrderLineRequestModel model)
        {
            return await _httpClient.PostStream<ItemSoldListViewByOrderLineRequestModel>("GetItemSoldListExcelReport", model);
        }

        /// <summary>
        /// ExportExcel builds the dto for this call. The stream goes back to the caller, who reads
        /// and disposes it.
        /// </summary>
        public async Task<Stream> CreateItemLocationSearchListExcelReport(ItemLocationSearchListExcelReportDto dto)
        {
            var result = await _httpClient.PostStream<ItemLocationSearchListExcelReportDto>(
                    "CreateItemLocationSearchListExcelReport",
                    dto);

            return result;
        }

        /// <summary>
        /// Excel export of the location search list: the filter and the keys of the visible
        /// columns go out as the list's Excel report request.
        /// </summary>
        public Task<Stream> ExportExcel(ItemLocationSearchFilter filter, IEnumerable<string> visibleColumns)
        {
            // visibleColumns is copied with ToList here, so a lazily built sequence runs once,
            // before the request. A null sequence leaves VisibleColumns null in the request.
            return CreateItemLocationSearchListExcelReport(new ItemLocationSearchListExcelReportDto
            {
                Filter = new ReportFilter<ItemLocationSearchFilter>
                {
                    ObjectFilter = filter,
                    ReportType = ReportExportType.Excel,
                    VisibleColumns = visibleColumns?.ToList()
                }
            });
        }

        /// <summary>
        /// The report form the list exports in (simple unless a caller sets a detailed one).
        /// </summary>
        public ReportFormat CurrentReportFormat { get; set; } = ReportFormat.Simple;

        /// <summary>
        /// Returns the property as it stands. Nothing in this class assigns it, so it stays Simple
        /// until a caller sets it.
        /// </summary>
        public ReportFormat GetCurrentReportFormat() => CurrentReportFormat;

        /// <summary>
        /// The item list as a CSV file: the list filter in the list's order, narrowed to the given
        /// rows for a detailed report, with or without item images; saved and opened.
        /// </summary>
        public Task SaveExportCsvFile(ReportSorting sorting, ItemFilter filter, IList<long?> ids, bool detailedReport, bool showImages)
            => SaveItemListReport(nameof(SaveExportCsvFile), ReportExportType.Csv, sorting, filter, ids, detailedReport, showImages, "Items.csv");

        /// <summary>
        /// The item list as an Excel workbook, built as SaveExportCsvFile builds the CSV file.
        /// </summary>
        public Task SaveExportExcelFile(ReportSorting sorting, ItemFilter filter, IList<long?> ids, bool detailedReport, bool showImages)
            => SaveItemListReport(nameof(SaveExportExcelFile), ReportExportType.Excel, sorting, filter, ids, detailedReport, showImages, "Items.xlsx");

        /// <summary>
        /// The barcodes of the items the filter finds (items without a barcode left out), in the
        /// list's order, read through the given barcode provider; saved and opened.
        /// </summary>
        public async Task SaveExportBarcodeFile(ReportSorting sorting, ItemFilter filter, string barcodeProvider)
        {
            // The sort is written into the caller's own filter object before the request, so that
            // object keeps the new OrderBy and OrderDirection after the export.
            ApplySorting(filter, sorting);
            // nameof makes the action "SaveExportBarcodeFile", so renaming the method renames the
            // request. The anonymous body's property names Filter and BarcodeProvider are sent as
            // written.
            await using var stream = await _httpClient.PostStream(nameof(SaveExportBarcodeFile), new
            {
                Filter = filter,
                BarcodeProvider = barcodeProvider
            });
            // The response stream stays open until SaveAndOpen has copied it; await using disposes
            // it when this method ends.
            await SaveAndOpen(stream, "Item Barcodes.csv");
        }

        /// <summary>
        /// The quantities of the items the filter finds, by location, as an Excel workbook in the
        /// list's order; saved and opened.
        /// </summary>
        public async Task SaveExportExcelFileQtyByLocations(ReportSorting sorting, ItemFilter filter)
        {
            // Same in-place sort as the other exports: a sorting without a field name leaves the
            // filter's existing order.
            ApplySorting(filter, sorting);
            // The action name comes from nameof, and the filter itself is the whole body here,
            // with no wrapper object.
            await using var stream = await _httpClient.PostStream(nameof(SaveExportExcelFileQtyByLocations), filter);
            // The fixed name "Items Qty By Locations.xlsx" gets the time stamp inserted before its
            // extension by SaveAndOpen.
            await SaveAndOpen(stream, "Items Qty By Locations.xlsx");
        }

        /// <summary>
        /// The given items as the quoting screens read them (selling item data).
        /// </summary>
        public async Task<IList<SellingItemModel>> GetQuotingItems(IList<long> ids)
            => (await _httpClient.PostList<IdsModel, SellingItemModel>(nameof(GetQuotingItems), new IdsModel { Ids = ids })).List;

        /// <summary>
        /// Shared body of SaveExportCsvFile and SaveExportExcelFile. action is the caller's nameof,
        /// so each export reaches its own server action with the same ReportFilter shape. Only
        /// reportType and fileName differ.
        /// </summary>
        private async Task SaveItemListReport(string action, ReportExportType reportType, ReportSorting sorting, ItemFilter filter,
            IList<long?> ids, bool detailedReport, bool showImages, string fileName)
        {
            // Sorting goes into the caller's filter before the body is built, so ObjectFilter
            // already carries it.
            ApplySorting(filter, sorting);
            // SelectedIds is filled only for a detailed report, with null ids dropped: [5, null,
            // 9] becomes [5, 9]. A simple report, or a null ids list, sends null. ShowItemImage
            // passes showImages through for either kind.
            await using var stream = await _httpClient.PostStream(action, new ReportFilter<ItemFilter>
            {
                ObjectFilter = filter,
                ReportType = reportType,
                SelectedIds = detailedReport ? ids?.Where(x => x.HasValue).Select(x => x.Value).ToList() : null,
                ShowItemImage = showImages
            });
            // The stream is copied to disk before await using disposes it at the end of the
            // method.
            await SaveAndOpen(stream, fileName);
        }

        /// <summary>
        /// Static helper that copies the chosen sort column and direction into the filter. It
        /// returns without change when the filter or sorting is null, or the field name is null or
        /// empty. So a list with no chosen sort column exports in whatever order the filter already
        /// holds.
        /// </summary>
        private static void ApplySorting(ItemFilter filter, ReportSorting sorting)
        {
            // All three checks guard the assignments below. A null filter would throw on
            // assignment, and an empty field name would blank out an existing OrderBy.
            if (filter == null || sorting == null || string.IsNullOrEmpty(sorting.FieldName))
            {
                return;
            }

            // With FieldName "Name", OrderBy becomes "Name" and OrderDirection takes
            // sorting.Direction. Both are set together, so the direction always goes with the
            // field it was chosen for.
            filter.OrderBy = sorting.FieldName;
            filter.OrderDirection = sorting.Direction;
        }

        /// <summary>
        /// Writes the report to a file of that name in the temporary folder and opens it with its
        /// program.
        /// </summary>
        private static async Task SaveAndOpen(Stream stream, string fileName)
        {
            // Inserts the local time before the extension: "Items.csv" becomes "Items yyyy-MM-dd
            // HH-mm-ss.csv" with the current values. Hyphens keep colons out of the file name. Two
            // exports of one name in the same second get the same path.
            var path = Path.Combine(Path.GetTempPath(), $"{Path.GetFileNameWithoutExtension(fileName)} {DateTime.Now:yyyy-MM-dd HH-mm-ss}{Path.GetExtension(fileName)}");
            // FileMode.Create creates the file, or truncates one already at that path, so a
            // same-second export replaces the earlier file.
            await using (var fileStream = new FileStream(path, FileMode.Create))
            {
                // The inner using block closes the file before the process starts. That way the
                // whole report is flushed and the file is not held open while its program reads
                // it.
                await stream.CopyToAsync(fileStream);
            }

            // UseShellExecute true opens the path with the program the operating system associates
            // with its extension. The method does not wait for that program, and returns once it
            // has been started.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(path) { UseShellExecute = true });
        }

        /// <summary>
        /// Creates the serial numbers of the scanned rows (or assigns the existing ones) and returns
        /// their ids in the rows' order.
        /// </summary>
        public async Task<IList<long>> CreateOrAssignSerialNumbers(IList<ScanItemModel> models)
            => (await _httpClient.PostList<IList<ScanItemModel>, long>(nameof(CreateOrAssignSerialNumbers), models)).List;

        /// <summary>
        /// Counters for the item list, read with the same ItemFilter type as the list search and
        /// LoadListTotals.
        /// </summary>
        public async Task<ItemCounters> LoadCounters(ItemFilter filterModel)
        {
            var filter = filterModel;
            var itemCounters = await _httpClient.Post<ItemFilter, ItemCounters>("LoadCounters", filter).ConfigureAwait(false);
            return itemCounters;
        }

        #region Mutations

        /// <summary>
        /// Saves only the basic item fields and returns the id the server reports for the saved
        /// item.
        /// </summary>
        public async Task<long> SaveBasic(SaveItemBasicDto dto)
        {
            return await _httpClient.Post<SaveItemBasicDto, long>("SaveBasic", dto);
        }

        /// <summary>
        /// The item's default lot, which the server creates and stores when the item has none yet.
        /// </summary>
        public async Task<IdModel> GetIdAndPersistDefaultItemLot(long? itemId)
        {
            // The id goes in an IdModel even when null, and the reply is read as another IdModel.
            return await _httpClient.Post<IdModel, IdModel>("GetIdAndPersistDefaultItemLot", new IdModel { Id = itemId });
        }

        /// <summary>
        /// Builds one SaveItemContract from every part of the item form and posts it to "Save",
        /// returning the server's validation result unchanged. itemPriceLevels is enumerated
        /// directly and must not be null; vendorModels may be null, which leaves LinkedVendors
        /// null. Package items, carton rules, dynamic dictionary items, custom dictionaries and
        /// custom fields come from the item model, not from separate parameters.
        /// </summary>
        public async Task<ValidateItemBeforeSaveResult> Save(ItemDto model,
            IList<ItemPriceLevelDto> itemPriceLevels,
            ItemVariationContract itemVariations,
            ItemDimensionModel itemDimensions,
            IList<UnitOfMeasureSetMeasureDto> setMeasureModels,
            IList<LinkedItemVendorModel> vendorModels,
            IList<UnitOfMeasureSetMeasureItemCustomSettingDto> customSettingModels,
            RelatedItemModel relatedItemsModel,
            SubstitutedItemModel itemSubstitutedItemsModel,
            ItemSettingsDto settingsModel,
            IList<long> unassginedCustomers,
            IList<ItemLinkedCustomerDto> assignedCustomers,
            IList<WarehouseItemDto> warehouses,
            IList<ItemGroupItemDto> groupItems,
            IList<ItemGroupCategoryDto> groupCategories,
            bool needToConvertUom,
            IList<long> barcodesForRemove,
            IList<ItemBarcodeDto> barcodesForSave,
            Guid? archiveItemId,
            ECommerceSafetyStockChildrenAction eCommerceSafetyStockChildrenAction)
        {
            // Nullable amounts in each price level become 0 through GetValueOrDefault: a level
            // with Percent null and SellingPrice 12.5 is sent as Percent 0, SellingPrice 12.5.
            // Discount and its price range stay nullable as given. ToArray fixes the rows before
            // the request.
            var d = new SaveItemContract
            {
                Item = _itemMapper.Map(model),
                ItemPriceLevels = itemPriceLevels
                    .Select(contract => new ItemPriceLevelContract
                    {
                        Id = contract.Id,
                        ItemId = contract.ItemId,
                        PriceLevelId = contract.PriceLevelId,
                        PriceLevelType = contract.PriceLevelType,
                        Percent = contract.Percent.GetValueOrDefault(),
                        SellingPrice = contract.SellingPrice.GetValueOrDefault(),
                        NetLastCost = contract.NetLastCost.GetValueOrDefault(),
                        NetAvgCost = contract.NetAvgCost.GetValueOrDefault(),
                        PriceBase = contract.PriceBase,
                        Discount = contract.Discount,
                        DiscountPriceFrom = contract.DiscountPriceFrom,
                        DiscountPriceTo = contract.DiscountPriceTo,
                        WarehouseId = contract.WarehouseId
                    })
                    .ToArray(),
                ItemVariations = itemVariations,
                ItemDimension = _itemMapper.Map(itemDimensions),
                SetMeasures = setMeasureModels,
                LinkedVendors = vendorModels?.Select(_vendorItemsMapper.Map).ToList(),
                CustomSettings = customSettingModels,
                RelatedItems = _itemRelatedItemMapper.Map(relatedItemsModel),
                SubstitutedItems = _itemSubstitutedItemMapper.Map(itemSubstitutedItemsModel),
                Settings = settingsModel,
                UnassignedCustomers = unassginedCustomers,
                LinkedCustomers = assignedCustomers,
                WarehouseSettings = warehouses,
                PackageItems = model.PackageItems,
                CartonCBMRules = model.CartonCBMRules,
                GroupItems = groupItems,
                GroupCategories = groupCategories,
                NeedToConvertUom = needToConvertUom,
                RemoveBarcodeIds = barcodesForRemove,
                Barcodes = barcodesForSave,
                ArchiveItemId = archiveItemId,
                DynamicDictionaryItems = model.DynamicDictionaryItems,
                CustomDictionaries = model.CustomDictionaries,
                CustomFields = model.CustomFields,
                ECommerceSafetyStockChildrenAction = eCommerceSafetyStockChildrenAction
            };
            // One request carries both barcode removals (RemoveBarcodeIds) and barcode saves
            // (Barcodes), plus the archive id. It is sent without a cancellation token argument,
            // unlike SaveShort.
            return await _httpClient.Post<SaveItemContract, ValidateItemBeforeSaveResult>("Save", d).ConfigureAwait(false);
        }

        /// <summary>
        /// The chosen ids and the list filter travel together in one ReportFilter. The client's
        /// task is returned directly, without an async wrapper, so any exception surfaces when the
        /// caller awaits it.
        /// </summary>
        public Task<bool> PushToRelatedSystems(IList<long> ids, ItemFilter filter)
        {
            // SelectedIds is the caller's list as given; unlike SaveItemListReport, no null
            // filtering or conversion happens here.
            return _httpClient.Post<ReportFilter<ItemFilter>, bool>("PushToRelatedSystems", new ReportFilter<ItemFilter>
            {
                SelectedIds = ids,
                ObjectFilter = filter,
            });
        }

        /// <summary>
        /// Same ReportFilter body as PushToRelatedSystems, sent to the "SendStockToOtherSystems"
        /// action instead.
        /// </summary>
        public Task<bool> SendStockToOtherSystems(IList<long> ids, ItemFilter filter)
        {
            return _httpClient.Post<ReportFilter<ItemFilter>, bool>(
                "SendStockToOtherSystems",
                new ReportFilter<ItemFilter>
                {
                    SelectedIds = ids,
                    ObjectFilter = filter,
                });
        }

        /// <summary>
        /// Posts to the same "Save" action as Save, but with SaveShort = true and only the item,
        /// price levels, barcodes, carton rules and custom data filled in. The other contract parts
        /// stay at their defaults. itemPriceLevels must not be null here either.
        /// </summary>
        public async Task<ValidateItemBeforeSaveResult> SaveShort(
            ItemDto model,
            IList<ItemPriceLevelDto> itemPriceLevels,
            LinkedItemVendorModel assignedVendor,
            IList<long> barcodesForRemove,
            IList<ItemBarcodeDto> barcodesForSave,
            Guid? archiveItemId = null,
            ItemSettingsDto itemSettingsDto = null,
            bool needToSaveCartonCBMRules = false)
        {
            // Price level rows are converted exactly as in Save: nullable percent, price and cost
            // values become 0, and the discount fields pass through as given.
            var contract = new SaveItemContract
            {
                Item = _itemMapper.Map(model),
                ItemPriceLevels = itemPriceLevels
                    .Select(contract => new ItemPriceLevelContract
                    {
                        Id = contract.Id,
                        ItemId = contract.ItemId,
                        PriceLevelId = contract.PriceLevelId,
                        PriceLevelType = contract.PriceLevelType,
                        Percent = contract.Percent.GetValueOrDefault(),
                        SellingPrice = contract.SellingPrice.GetValueOrDefault(),
                        NetLastCost = contract.NetLastCost.GetValueOrDefault(),
                        NetAvgCost = contract.NetAvgCost.GetValueOrDefault(),
                        PriceBase = contract.PriceBase,
                        Discount = contract.Discount,
                        DiscountPriceFrom = contract.DiscountPriceFrom,
                        DiscountPriceTo = contract.DiscountPriceTo,
                        WarehouseId = contract.WarehouseId
                    }).ToArray(),
                SaveShort = true,
                NeedToSaveCartonCBMRules = needToSaveCartonCBMRules,
                RemoveBarcodeIds = barcodesForRemove,
                Barcodes = barcodesForSave,
                ArchiveItemId = archiveItemId,
                CartonCBMRules = model.CartonCBMRules,
                DynamicDictionaryItems = model.DynamicDictionaryItems,
                CustomFields = model.CustomFields,
                CustomDictionaries = model.CustomDictionaries
            };
            // The assigned vendor is mapped only when one is given; without it, AssignedVendor
            // stays unset in the contract.
            if (assignedVendor != null)
            {
                contract.AssignedVendor = _vendorItemsMapper.Map(assignedVendor);
            }

            // A new item (no Id yet) first gets settings with CreateInOtherSystems = true. This
            // runs before the itemSettingsDto check, so explicit settings replace the defaults
            // wholesale rather than merging with them.
            if (!model.Id.HasValue)
            {
                contract.Settings = new ItemSettingsDto
                {
                    CreateInOtherSystems = true
                };
            }

            // Explicit settings win for both new and existing items. For an existing item with no
            // settings given, Settings stays unset.
            if (itemSettingsDto != null)
            {
                contract.Settings = itemSettingsDto;
            }

            // CancellationToken.None is passed explicitly, so no cancellation token reaches this
            // save.
            return await _httpClient.Post<SaveItemContract, ValidateItemBeforeSaveResult>("Save", contract, cancellationToken: CancellationToken.None);
        }

        /// <summary>
        /// Asks the server for a new, unsaved ItemDto set up from the given InitNewItemModel.
        /// </summary>
        public async Task<ItemDto> GetNewEmpty(InitNewItemModel model)
        {
            return await _httpClient.Post<InitNewItemModel, ItemDto>("GetNewEmpty", model);
        }

        /// <summary>
        /// Every bulk create path goes through here: the single-model overload and
        /// CreateHeaderItemAsync. The new ids come back copied into a List.
        /// </summary>
        public async Task<IList<long>> BulkCreate(IList<BulkCreateItemsModel> model)
        {
            var result = await _httpClient.PostList<IList<BulkCreateItemsModel>, long>("BulkCreate", model);
            return result.List.ToList();
        }

        /// <summary>
        /// Wraps the one model in a list and returns the id list from the list overload, which
        /// normally has one entry.
        /// </summary>
        public async Task<IList<long>> BulkCreate(BulkCreateItemsModel model)
        {
            return await BulkCreate(new List<BulkCreateItemsModel> { model })
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Creates one item named "Header" with IsHeaderItem set. FirstOrDefault gives 0, the
        /// default long, when the server returns no id.
        /// </summary>
        public async Task<long> CreateHeaderItemAsync()
        {
            var model = new BulkCreateItemsModel
            {
                ItemName = "Header",
                IsHeaderItem = true
            };

            var ids = await BulkCreate(new List<BulkCreateItemsModel> { model }).ConfigureAwait(false);
            return ids.FirstOrDefault();
        }

        /// <summary>
        /// Posts the whole progress model as one body and copies the returned ids into a List.
        /// </summary>
        public async Task<IList<long>> BulkCreateByQb(BulkCreateItemsProgressBarModel models)
        {
            var result = await _httpClient.PostList<BulkCreateItemsProgressBarModel, long>("BulkCreateByQb", models);
            return result.List.ToList();
        }

        /// <summary>
        /// Creates the items and returns one progress entry per item, with the id it was created
        /// under (ModelId).
        /// </summary>
        public async Task<IList<BulkActionProgressModel>> BulkCreateItems(IList<BulkCreateItemsModel> models)
        {
            // The reply's entries are copied into a new List, so the caller can change it without
            // touching the reply object.
            var result = await _httpClient.PostList<IList<BulkCreateItemsModel>, BulkActionProgressModel>("BulkCreateItems", models);
            return result.List.ToList();
        }

        /// <summary>
        /// Updates the linked items from the imported rows and returns one progress entry per
        /// item (ModelId is the item's id).
        /// </summary>
        public async Task<IList<BulkActionProgressModel>> UpdateItemsInfo(IList<ItemQbInfoModel> models)
        {
            // Takes the models that CreateByQbInfo returns after mapping, and posts them as the
            // body.
            var result = await _httpClient.PostList<IList<ItemQbInfoModel>, BulkActionProgressModel>("UpdateItemsInfo", models);
            return result.List.ToList();
        }

        /// <summary>
        /// The items with the given ids.
        /// </summary>
        public async Task<IList<ItemDto>> GetItems(IList<long> ids)
        {
            // The ids go in the request body of a POST rather than as GET parameters, and the
            // items come back copied into a List.
            var result = await _httpClient.PostList<IList<long>, ItemDto>("GetItems", ids);
            return result.List.ToList();
        }

        /// <summary>
        /// Deletes by id through a BaseDto body; the server's bool reply comes back unchanged.
        /// </summary>
        public async Task<bool> Delete(long id)
        {
            return await _httpClient.Post<BaseDto, bool>("Delete", new BaseDto { Id = id });
        }
        #endregion Mutations

        /// <summary>
        /// A GET whose parameters are the anonymous object's properties as written, so renaming
        /// itemId here changes what the server receives.
        /// </summary>
        public async Task<UnitOfMeasureDto> LoadSalesPriceUnitOfMeasure(long itemId)
        {
            return await _httpClient.Get<object, UnitOfMeasureDto>(
                "LoadSalesPriceUnitOfMeasure",
                new
                {
                    itemId = itemId
                });
        }

        /// <summary>
        /// loadType defaults to OrderLoadType.All. It is sent with the id, so callers can ask for
        /// less of the item when they need less.
        /// </summary>
        public async Task<ItemDto> GetItemById(long id, OrderLoadType loadType = OrderLoadType.All)
        {
            return await _httpClient.Get<object, ItemDto>("GetById", new { id = id, loadType = loadType });
        }

        /// <summary>
        /// The ids go in an ItemIdsModel body, and the reply's ItemDto rows are copied into a List.
        /// </summary>
        public async Task<List<ItemDto>> GetBrandsByItemIds(ItemIdsModel model)
        {
            var result = await _httpClient.PostList<ItemIdsModel, ItemDto>("GetBrandsByItemIds", model);
            return result.List.ToList();
        }

        /// <summary>
        /// Id wrapped in a BaseDto body; the bool answer comes straight from the server.
        /// </summary>
        public async Task<bool> NeedToOpenAdditionalItems(long itemId)
        {
            return await _httpClient.Post<BaseDto, bool>("NeedToOpenAdditionalItems", new BaseDto { Id = itemId });
        }

        /// <summary>
        /// The action is "HasSubstitutedItemsInfo", not the method name.
        /// </summary>
        public async Task<bool> HasSubstitutedItems(long itemId)
        {
            return await _httpClient.Post<BaseDto, bool>("HasSubstitutedItemsInfo", new BaseDto { Id = itemId });
        }

        /// <summary>
        /// Posts the contract as built and returns the server's bool.
        /// </summary>
        public async Task<bool> BulkAssignBrandsCategoriesToOrdersItems(BulkAssignBrandCategoriesContract bulkAssignBrandCategories)
        {
            return await _httpClient.Post<BulkAssignBrandCategoriesContract, bool>("BulkAssignBrandsCategoriesToOrdersItems", bulkAssignBrandCategories);
        }

        /// <summary>
        /// Wraps the ids in an IdsModel and copies the safety stock rows into a List.
        /// </summary>
        public async Task<List<ItemSafetyStockDto>> LoadItemsSafetyStockByIdsAsync(IList<long> ids)
        {
            var model = new IdsModel { Ids = ids };
            var result = await _httpClient.PostList<IdsModel, ItemSafetyStockDto>("LoadItemsSafetyStockByIds", model);
            return result.List.ToList();
        }

        /// <summary>
        /// Wraps the ids in an IdsModel and copies the parent name rows into a List.
        /// </summary>
        public async Task<List<ItemParentNameDto>> LoadItemParentNames(IList<long> ids)
        {
            var model = new IdsModel { Ids = ids };
            var result = await _httpClient.PostList<IdsModel, ItemParentNameDto>("LoadItemParentNames", model);
            return result.List.ToList();
        }

        /// <summary>
        /// Retrieves detailed overview information for a specific item, including sales and purchase metrics,
        /// optional child item data, and time-filtered statistics.
        /// </summary>
        /// <param name="id">The unique identifier of the item to retrieve.</param>
        /// <param name="includeChild">
        /// A value indicating whether child items (in case of an assembly) should be included in the calculation.
        /// </param>
        /// <param name="from">
        /// The optional start date for filtering activity metrics.
        /// </param>
        /// <param name="to">
        /// The optional end date for filtering activity metrics.
        /// </param>
        /// <returns>
        /// An <see cref="ItemOverviewDto"/> containing the item’s overview information.
        /// </returns>
        public async Task<ItemOverviewDto> GetItemOverviewById(long id, bool includeChild, DateTime? from, DateTime? to)
        {
            // Sent as a GET with the id, includeChild, from and to as parameters; either date may
            // be null.
            return await _httpClient.Get<object, ItemOverviewDto>(
                "GetItemOverviewById",
                new { id = id, includeChild = includeChild, from = from, to = to });
        }

        /// <summary>
        /// Overview (purchases, sales, bills and invoices) of the items the filter selects.
        /// </summary>
        public async Task<ItemOverviewDto> GetOverview(ItemFilter filter)
        {
            // Unlike GetItemOverviewById, this one posts a whole ItemFilter, so the overview
            // covers the filtered items rather than one id.
            return await _httpClient.Post<ItemFilter, ItemOverviewDto>("GetOverview", filter);
        }

        /// <summary>
        /// Ids of the vendors linked to the item.
        /// </summary>
        public async Task<IList<long>> GetVendorIds(long id)
        {
            // GET with the id; the reply's list is returned as received, without copying.
            var list = await _httpClient.GetList<object, long>(
                "GetVendorIds",
                new { id = id });
            return list.List;
        }

        /// <summary>
        /// skip and take page the rows: skip 20, take 10 asks for the third page of ten.
        /// </summary>
        public async Task<IList<ItemBillDto>> GetBillWithExpensesItems(long id, int skip, int take)
        {
            var list = await _httpClient.GetList<object, ItemBillDto>(
                "GetBillWithExpensesItems",
                new { id = id, skip = skip, take = take });
            return list.List;
        }

        /// <summary>
        /// Same paging as GetBillWithExpensesItems, sent as a GET to "GetInvoiceItems".
        /// </summary>
        public async Task<IList<ItemInvoiceDto>> GetInvoiceItems(long id, int skip, int take)
        {
            var list = await _httpClient.GetList<object, ItemInvoiceDto>(
                "GetInvoiceItems",
                new { id = id, skip = skip, take = take });
            return list.List;
        }
        /// <summary>
        /// Same action name as the paged overload, but as a POST with an IdsModel body for several
        /// items, and without paging parameters.
        /// </summary>
        public async Task<IList<ItemInvoiceDto>> GetInvoiceItems(IList<long> ids)
        {
            var list = await _httpClient.PostList<IdsModel, ItemInvoiceDto>("GetInvoiceItems",
                new IdsModel { Ids = ids });
            return list.List;
        }

        /// <summary>
        /// Posts the request model and returns the invoice rows as received.
        /// </summary>
        public async Task<IList<ItemInvoiceDto>> GetTransactionHistory(CustomerItemInvoiceRequestModel model)
        {
            var list = await _httpClient.PostList<CustomerItemInvoiceRequestModel, ItemInvoiceDto>("GetTransactionHistory", model);
            return list.List;
        }

        /// <summary>
        /// Each ItemUomParamDto pairs an item with a unit of measure. vendorId goes in the same
        /// body and may be null.
        /// </summary>
        public async Task<IList<ItemCostExtendedDto>> LoadItemCosts(IList<ItemUomParamDto> param, long? vendorId)
        {
            var model = new LoadItemCostParam
            {
                IdModels = param,
                VendorId = vendorId
            };
            var list = await _httpClient.PostList<LoadItemCostParam, ItemCostExtendedDto>(
                "LoadItemCosts",
                model);
            return list.List.ToList();
        }

        /// <summary>
        /// Copies name and paging from the NameFilter, and sends item type, unit of measure context
        /// and vendor as null. Groups and assembly items are included unless the caller turns them
        /// off; warehouseId and forListForm pass through.
        /// </summary>
        public async Task<IList<SellingItemModel>> SearchItemsLinkedToSlt(
            NameFilter filter,
            bool includeGroups = true,
            bool includeAssemblyItems = true,
            long? warehouseId = null,
            bool forListForm = false)
        {
            var model = new SearchItemByNameParam
            {
                Name = filter.Name,
                Skip = filter.Skip,
                Take = filter.Take,
                IncludeGroups = includeGroups,
                IncludeAssemblyItems = includeAssemblyItems,
                ItemType = null,
                UnitOfMeasureBusinessObjectType = null,
                VendorId = null,
                WarehouseId = warehouseId,
                ForListForm = forListForm
            };
            var list = await _httpClient.PostList<SearchItemByNameParam, SellingItemModel>(
                "SearchItemsLinkedToSlt",
                model);
            return list.List.ToList();
        }

        /// <summary>
        /// Inventory item search for shipping lines: items with stock of the warehouse, their serial
        /// numbers included; atShipping and onlyShipped narrow it to what can ship.
        /// </summary>
        public async Task<IList<SellingItemModel>> SearchInventoryItemsWithSerial(
            OMS.Domain.Models.Filter.SearchFilterModel filter,
            long? warehouseId,
            bool atShipping = false,
            bool onlyShipped = false)
        {
            // The action comes from nameof. In the anonymous body, filter.Skip and filter.Take
            // keep their own names, while the search text goes out as Name.
            var list = await _httpClient.PostList<object, SellingItemModel>(
                nameof(SearchInventoryItemsWithSerial),
                new
                {
                    Name = filter.Search,
                    filter.Skip,
                    filter.Take,
                    WarehouseId = warehouseId,
                    AtShipping = atShipping,
                    OnlyShipped = onlyShipped
                });
            return list.List.ToList();
        }

        /// <summary>
        /// Creates an item from the given parameters and gives it back as a selling item.
        /// </summary>
        public async Task<SellingItemModel> CreateAsync(ItemCreateParams model)
        {
            // Posts the parameters to the "Create" action and returns the created item in selling
            // item form.
            return await _httpClient.Post<ItemCreateParams, SellingItemModel>("Create", model);
        }

        /// <summary>
        /// Item search for item receipt lines: items of the vendor, with stock of the warehouse.
        /// </summary>
        public async Task<IList<SellingItemModel>> SearchItemsOrderReceipt(
            OMS.Domain.Models.Filter.SearchFilterModel filter,
            long? vendorId,
            long? warehouseId)
        {
            // Fixed for receipts: groups excluded, assembly items included, unit of measure
            // context ItemReceipt, no item type. The search text comes from filter.Search.
            var model = new SearchItemByNameParam
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                IncludeGroups = false,
                IncludeAssemblyItems = true,
                ItemType = null,
                UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.ItemReceipt,
                VendorId = vendorId,
                WarehouseId = warehouseId
            };
            var list = await _httpClient.PostList<SearchItemByNameParam, SellingItemModel>(
                "SearchItemsOrderReceipt",
                model);
            return list.List.ToList();
        }

        /// <summary>
        /// Name and paging come from the NameFilter; childId and itemType pass through as given,
        /// null included.
        /// </summary>
        public async Task<IList<ParentItemDto>> SearchParentItemsByName(NameFilter filter, long? childId, ItemType? itemType)
        {
            var model = new ParentItemFilter
            {
                Name = filter.Name,
                ChildId = childId,
                ItemType = itemType,
                Skip = filter.Skip,
                Take = filter.Take,
            };
            var list = await _httpClient.PostList<ParentItemFilter, ParentItemDto>(
                "SearchParentItemsByName",
                model);
            return list.List.ToList();
        }

        /// <summary>
        /// loadAll and loadChildInfo default to false and go as GET parameters with the item id.
        /// </summary>
        public async Task<ItemVariationContract> GetVariationByItemId(long itemId, bool loadAll = false, bool loadChildInfo = false)
        {
            var result = await _httpClient.Get<object, ItemVariationContract>(
                "GetVariationByItemId",
                new
                {
                    itemId = itemId,
                    loadAll = loadAll,
                    loadChildInfo = loadChildInfo
                });
            // A null reply becomes a contract with an empty Options array, so callers can
            // enumerate Options without a null check. Its other properties keep their defaults.
            if (result == null)
            {
                result = new ItemVariationContract
                {
                    Options = new ItemVariationOptionContract[] { }
                };
            }

            return result;
        }

        /// <summary>
        /// Unlike GetVariationByItemId, a null reply is returned as null here.
        /// </summary>
        public async Task<ItemVariationContract> GetLatestItemVariation(long itemId)
        {
            return await _httpClient.Get<object, ItemVariationContract>(
                "GetLatestItemVariation",
                new
                {
                    itemId = itemId
                });
        }

        #region ISearchService members

        /// <summary>
        /// Additional charges of a custom field, read when the field is added to an item variation.
        /// </summary>
        public async Task<IList<AdditionalChargeDto>> SearchCustomFields(long customFieldId)
        {
            // GET with the custom field id; the charges come back copied into a List.
            var list = await _httpClient.GetList<object, AdditionalChargeDto>(
                "SearchCustomFields",
                new
                {
                    customFieldId = customFieldId
                }).ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// Additional charges of a custom dictionary, read when the dictionary is added to an item variation.
        /// </summary>
        public async Task<IList<AdditionalChargeDto>> SearchCustomDictionaries(long dictionaryId)
        {
            // GET with the dictionary id; the charges come back copied into a List.
            var list = await _httpClient.GetList<object, AdditionalChargeDto>(
                "SearchCustomDictionaries",
                new
                {
                    dictionaryId = dictionaryId
                }).ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// Sends both the dictionary id and the item id, so the charges are those of that
        /// dictionary for that item.
        /// </summary>
        public async Task<IList<AdditionalChargeDto>> LoadAdditionalCharges(long dictionaryId, long itemId)
        {
            var list = await _httpClient.GetList<object, AdditionalChargeDto>(
                "LoadAdditionalCharges",
                new
                {
                    dictionaryId = dictionaryId,
                    itemId = itemId
                }).ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// Explicit implementation: Search(ItemFilter) already exists for ItemListModel, and the
        /// two cannot be told apart by return type. Calls through this interface post to
        /// "SearchItemsLocations".
        /// </summary>
        async Task<IList<ItemsLocationsListDto>> ISearchService<ItemsLocationsListDto, ItemFilter>.Search(ItemFilter filter)
        {
            var list = await _httpClient.PostList<ItemFilter, ItemsLocationsListDto>(
                "SearchItemsLocations",
                filter);
            return list.List.ToList();
        }

        /// <summary>
        /// Implements the transaction history search by posting the filter to
        /// "LoadTransactionHistoryByItemId"; the list is returned as received.
        /// </summary>
        public async Task<IList<InventoryTransactionHistoryItemDto>> Search(
            InventoryHistoryFilter filter)
        {
            var list = await _httpClient.PostList<InventoryHistoryFilter, InventoryTransactionHistoryItemDto>(
                "LoadTransactionHistoryByItemId",
                filter).ConfigureAwait(false);
            return list.List;
        }

        /// <summary>
        /// Same filter as the transaction history search, returned as a report stream for the
        /// caller to read and dispose.
        /// </summary>
        public async Task<Stream> BuildTransactionHistoryReport(InventoryHistoryFilter filter)
        {
            return await _httpClient.PostStream<InventoryHistoryFilter>("BuildTransactionHistoryReport", filter);
        }

        /// <summary>
        /// Builds a filter with one item and unit entry plus the warehouse, and calls the list
        /// overload. FirstOrDefault gives null when nothing comes back.
        /// </summary>
        public async Task<InventoryTransactionHistoryDto> LoadItemTransactionsInfoAsync(long itemId, long? warehouseId, long? unitOfMeasureId)
        {
            var list = await LoadItemTransactionsInfoAsync(new ItemTransactionsInfoFilter
            {
                Ids = new List<ItemUomParamDto>
                {
                    new ItemUomParamDto
                    {
                        ItemId = itemId,
                        UnitOfMeasureId = unitOfMeasureId,
                    }
                },
                WarehouseId = warehouseId
            });
            return list.FirstOrDefault();
        }

        /// <summary>
        /// Posts the filter as built; a filter with several Ids entries returns one history row set
        /// per entry.
        /// </summary>
        public async Task<IList<InventoryTransactionHistoryDto>> LoadItemTransactionsInfoAsync(ItemTransactionsInfoFilter filter)
        {
            var list = await _httpClient.PostList<ItemTransactionsInfoFilter, InventoryTransactionHistoryDto>(
                "LoadItemTransactionsInfo",
                filter);
            return list.List.ToList();
        }

        #region Limitations

        /// <summary>
        /// Sends the name with the optional id as GET parameters, and returns the server's bool
        /// answer.
        /// </summary>
        public async Task<bool> IsNameUniqueAsync(string name, long? id)
        {
            return await _httpClient.Get<object, bool>(
                "IsNameUnique",
                new
                {
                    name = name,
                    id = id
                }).ConfigureAwait(false);
        }

        /// <summary>
        /// Posts the item and returns the ItemDto the server sends back, not the one passed in.
        /// </summary>
        public async Task<ItemDto> AddItem(ItemDto model)
        {
            return await _httpClient.Post<ItemDto, ItemDto>(
                "AddItem",
                model).ConfigureAwait(false);
        }

        /// <summary>
        /// Posts the model and returns the server's validation result unchanged.
        /// </summary>
        public async Task<ItemValidateResult> ValidateItemName(ItemValidateModel model)
        {
            return await _httpClient.Post<ItemValidateModel, ItemValidateResult>(
                "ValidateItemName",
                model).ConfigureAwait(false);
        }

        /// <summary>
        /// The warehouse id may be null and is sent as a GET parameter; the answer is the server's
        /// bool.
        /// </summary>
        public async Task<bool> CanLoadItemsForMultipleWarehouses(long? warehouseId)
        {
            return await _httpClient.Get<object, bool>(
                "CanLoadItemsForMultipleWarehouses",
                new
                {
                    warehouseId = warehouseId
                }).ConfigureAwait(false);
        }

        /// <summary>
        /// GET with the optional id; returns the server's uniqueness answer for the gift card
        /// default.
        /// </summary>
        public async Task<bool> IsDefaultForGiftCardUnique(long? id)
        {
            return await _httpClient.Get<object, bool>(
                "IsDefaultForGiftCardUnique",
                new
                {
                    id = id
                }).ConfigureAwait(false);
        }

        /// <summary>
        /// Same shape as IsDefaultForGiftCardUnique, for the voucher default.
        /// </summary>
        public async Task<bool> IsDefaultForVoucherUnique(long? id)
        {
            return await _httpClient.Get<object, bool>(
                "IsDefaultForVoucherUnique",
                new
                {
                    id = id
                }).ConfigureAwait(false);
        }

        #endregion Limitations

        #endregion ISearchService members

        /// <summary>
        /// GET with the group id and the optional warehouse and vendor ids; the rows come back
        /// copied into a List.
        /// </summary>
        public async Task<IList<SellingItemModel>> LoadGroupItemsAsync(long groupId, long? warehouseId, long? vendorId)
        {
            var list = await _httpClient.GetList<object, SellingItemModel>(
                "LoadGroupItems",
                new
                {
                    groupId = groupId,
                    warehouseId = warehouseId,
                    vendorId = vendorId
                }).ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// GET with the item id; returns the parent items in selling item form.
        /// </summary>
        public async Task<IList<SellingItemModel>> LoadParentItems(long itemId)
        {
            var list = await _httpClient.GetList<object, SellingItemModel>(
                "LoadParentItems",
                new
                {
                    itemId = itemId
                }).ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// onlyFreeToReserve defaults to false. The sale order line and sale order ids are optional
        /// and sent as null when absent.
        /// </summary>
        public async Task<IList<ItemIncomingPoInfoDto>> LoadItemIncomingPurchaseOrdersInfo(long itemId,
            long? unitOfMeasureId,
            long? warehouseId,
            bool onlyFreeToReserve = false,
            long? saleOrderItemId = null,
            long? saleOrderId = null)
        {
            // All six values go as GET parameters under the names written in the anonymous object.
            var list = await _httpClient.GetList<object, ItemIncomingPoInfoDto>(
                "LoadItemIncomingPurchaseOrdersInfo",
                new
                {
                    itemId = itemId,
                    unitOfMeasureId = unitOfMeasureId,
                    warehouseId = warehouseId,
                    saleOrderItemId = saleOrderItemId,
                    saleOrderId = saleOrderId,
                    onlyFreeToReserve = onlyFreeToReserve
                }).ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// GET with the item, unit and warehouse ids; the rows come back copied into a List.
        /// </summary>
        public async Task<IList<ItemNotReservedDto>> LoadItemNotReservedInfo(long itemId, long? unitOfMeasureId, long? warehouseId)
        {
            var list = await _httpClient.GetList<object, ItemNotReservedDto>(
                "LoadItemNotReservedInfo",
                new
                {
                    itemId = itemId,
                    unitOfMeasureId = unitOfMeasureId,
                    warehouseId = warehouseId
                }).ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// Same three parameters as LoadItemNotReservedInfo, sent to "LoadSoDraftQtyItems".
        /// </summary>
        public async Task<IList<SoDraftQtyItemDto>> LoadSoDraftQtyItems(long itemId, long? unitOfMeasureId, long? warehouseId)
        {
            var list = await _httpClient.GetList<object, SoDraftQtyItemDto>(
                "LoadSoDraftQtyItems",
                new
                {
                    itemId = itemId,
                    unitOfMeasureId = unitOfMeasureId,
                    warehouseId = warehouseId
                }).ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// includeNonTrackable defaults to true and is sent with the item, unit and warehouse in an
        /// ItemSoldQtyInfoFilter body.
        /// </summary>
        public async Task<IList<ItemSoldQtyInfoByWarehouseDto>> LoadItemSoldQtyByWarehouseInfo(long itemId,
            long? unitOfMeasureId,
            long? warehouseId,
            bool includeNonTrackable = true)
        {
            var list = await _httpClient.PostList<ItemSoldQtyInfoFilter, ItemSoldQtyInfoByWarehouseDto>(
                    "LoadItemSoldQtyByWarehouseInfo",
                    new ItemSoldQtyInfoFilter
                    {
                        ItemId = itemId,
                        UnitOfMeasureId = unitOfMeasureId,
                        WarehouseId = warehouseId,
                        IncludeNonTrackable = includeNonTrackable
                    })
                .ConfigureAwait(false);

            return list.List.ToList();
        }

        /// <summary>
        /// Same filter type as LoadItemSoldQtyByWarehouseInfo but without a warehouse, so
        /// WarehouseId stays at its default.
        /// </summary>
        public async Task<IList<ItemSoldQtyInfoDto>> LoadItemSoldQtyInfo(
            long itemId,
            long? unitOfMeasureId,
            bool includeNonTrackable = true)
        {
            var list = await _httpClient.PostList<ItemSoldQtyInfoFilter, ItemSoldQtyInfoDto>(
                    "LoadItemSoldQtyInfo",
                    new ItemSoldQtyInfoFilter
                    {
                        ItemId = itemId,
                        UnitOfMeasureId = unitOfMeasureId,
                        IncludeNonTrackable = includeNonTrackable
                    })
                .ConfigureAwait(false);

            return list.List.ToList();
        }

        /// <summary>
        /// GET with the item id and the optional unit id; the in-transit rows come back copied into
        /// a List.
        /// </summary>
        public async Task<IList<ItemInTransitInfoDto>> LoadItemInTransitInfo(long itemId, long? unitOfMeasureId)
        {
            var list = await _httpClient.GetList<object, ItemInTransitInfoDto>(
                "LoadItemInTransitInfo",
                new
                {
                    itemId = itemId,
                    unitOfMeasureId = unitOfMeasureId
                })
                .ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// The action comes from nameof, and the id may be null.
        /// </summary>
        public async Task<SaleItemTemplateModel> LoadSaleItemTemplateById(long? id)
        {
            return await _httpClient.Get<object, SaleItemTemplateModel>(
                nameof(LoadSaleItemTemplateById),
                new
                {
                    id = id
                }).ConfigureAwait(false);
        }

        /// <summary>
        /// GET with the parent id; returns the child items in selling item form.
        /// </summary>
        public async Task<IList<SellingItemModel>> LoadChildItems(long parentId)
        {
            var list = await _httpClient.GetList<object, SellingItemModel>(
                "LoadChildItems",
                new
                {
                    parentId = parentId
                }).ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// Sends the measure and the unit it comes from; the converted UomItem comes from the
        /// server.
        /// </summary>
        public async Task<UomItem> ConvertMeasures(UomItem measure, UomObject fromMeasure)
        {
            return await _httpClient.Post<ConvertItemMeasuresParam, UomItem>(
                "ConvertMeasures",
                new ConvertItemMeasuresParam
                {
                    Measure = measure,
                    FromMeasure = fromMeasure
                }).ConfigureAwait(false);
        }

        /// <summary>
        /// Posts the measures and returns the converted list the server sends back, in a new List.
        /// </summary>
        public async Task<IList<UomItemVendorModel>> ConvertVendorItemCostFromDefaultMeasures(IList<UomItemVendorModel> measures)
        {
            var list = await _httpClient.PostList<IList<UomItemVendorModel>, UomItemVendorModel>(
                "ConvertVendorItemCostFromDefaultMeasures", measures);
            return list.List.ToList();
        }

        /// <summary>
        /// The id is sent under the parameter name itemId.
        /// </summary>
        public async Task<DeactivateItemInfoDto> CanDeactivateChildren(long id)
        {
            return await _httpClient.Get<object, DeactivateItemInfoDto>(
                "CanDeactivateChildren",
                new
                {
                    itemId = id
                });
        }

        /// <summary>
        /// Saves or updates the dimension information of items.
        /// </summary>
        /// <param name="dimensionModels">
        /// A collection of <see cref="ItemDimensionModel"/> instances containing the dimensions to save.
        /// </param>
        /// <returns>
        /// <c>true</c> if all dimensions were saved successfully; otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> SaveItemDimensionsAsync(IList<ItemDimensionModel> dimensionModels)
        {
            // Posts the whole list in one request and returns the server's single bool for all of
            // it.
            var result = await _httpClient.Post<IList<ItemDimensionModel>, bool>(
                "SaveItemDimensions",
                dimensionModels);
            return result;
        }

        /// <summary>
        /// Moves stock of one item from source locations (each QtyModel: location id and quantity)
        /// into one target location.
        /// </summary>
        public async Task<bool> MoveQtyBetweenLocations(long itemId, long locationToId, IEnumerable<QtyModel> locationsFrom)
        {
            // locationsFrom must not be null. It is copied with ToList before sending, so a
            // deferred query runs once here.
            return await _httpClient.Post<object, bool>(
                "MoveQtyBetweenLocations",
                new { itemId, locationToId, locationsFrom = locationsFrom.ToList() });
        }

        /// <summary>
        /// Copies dimension configurations from a specified item to the dimension dictionary.
        /// </summary>
        /// <param name="itemId">The unique identifier of the item whose dimensions should be copied.</param>
        /// <returns>
        /// An object containing the result of the copy operation.
        /// </returns>
        public async Task<CopyItemDimensionsToDictionaryResultModel> CopyItemDimensionsToDictionary(long itemId)
        {
            // The item id goes through the IdModel constructor rather than an object initializer.
            var result = await _httpClient.Post<IdModel, CopyItemDimensionsToDictionaryResultModel>(
                "CopyItemDimensionsToDictionary",
                new IdModel(itemId));
            return result;
        }

        public async Task<SaleOrderListItemsInfoDto> GetSaleOrderItemDetails(SaleOrderItemInfoDto model, bool loadChildInfo = false)
        {
            // Wraps the dto with the loadChildInfo flag, which defaults to false.
            return await _httpClient.Post<GetSaleOrderItemDetailsParam, SaleOrderListItemsInfoDto>(
                "GetSaleOrderItemDetails",
                new GetSaleOrderItemDetailsParam
                {
                    Dto = model,
                    LoadChildInfo = loadChildInfo
                });
        }

        public async Task<IList<ItemSubstitutedItemDisplayDto>> GetSubstitutedItems(long itemId,
            bool loadChildInfo = false,
            UnitOfMeasureBusinessObjectType? unitOfMeasureBusinessObjectType = null,
            PriceLevelType? priceLevelType = null,
            long? customerId = null,
            long? warehouseId = null)
        {
            // Every filter after the item id is optional and goes as null or false when not given.
            var result = await _httpClient.GetList<object, ItemSubstitutedItemDisplayDto>(
                "GetSubstitutedItems",
                new
                {
                    itemId = itemId,
                    loadChildInfo = loadChildInfo,
                    unitOfMeasureBusinessObjectType = unitOfMeasureBusinessObjectType,
                    priceLevelType = priceLevelType,
                    customerId = customerId,
                    warehouseId = warehouseId
                });
            return result.List.ToList();
        }

        /// <summary>
        /// Saved configurations of an item set.
        /// </summary>
        public async Task<IList<NameDto>> GetItemConfigurations(long itemSetId)
        {
            // GET with the item set id; the names come back copied into a List.
            var result = await _httpClient.GetList<object, NameDto>(
                "GetItemConfigurations",
                new
                {
                    itemSetId = itemSetId
                });
            return result.List.ToList();
        }

        public async Task<IList<ItemRelatedItemDisplayDto>> GetRelatedItems(long itemId, bool loadChildInfo = false)
        {
            // GET with the item id and the loadChildInfo flag.
            var result = await _httpClient.GetList<object, ItemRelatedItemDisplayDto>(
                "GetRelatedItems",
                new
                {
                    itemId = itemId,
                    loadChildInfo = loadChildInfo
                });
            return result.List.ToList();
        }

        /// <summary>
        /// Sends the price rows with the id of the new unit of measure, and returns the converted
        /// rows copied into a List.
        /// </summary>
        public async Task<IList<UomSalePricesItem>> ConvertPriceLevels(IList<UomSalePricesItem> models, long newMeasureId)
        {
            var result = await _httpClient.PostList<ConvertPricesParam, UomSalePricesItem>(
                "ConvertPriceLevels",
                new ConvertPricesParam
                {
                    Models = models,
                    NewMeasureId = newMeasureId
                });
            return result.List.ToList();
        }

        /// <summary>
        /// Same shape as ConvertPriceLevels, for stock rows, sent to "ConvertInventory".
        /// </summary>
        public async Task<IList<UomStockInventoryItem>> ConvertInventory(IList<UomStockInventoryItem> models, long newMeasureId)
        {
            var result = await _httpClient.PostList<ConvertInventoryParam, UomStockInventoryItem>(
                "ConvertInventory",
                new ConvertInventoryParam()
                {
                    Models = models,
                    NewMeasureId = newMeasureId
                });
            return result.List.ToList();
        }

        /// <summary>
        /// vendorIds?.ToArray() keeps a null list as null.
        /// </summary>
        public async Task UpdateDiscount(long itemId, decimal discount, IList<long> vendorIds)
        {
            var contract = new UpdateDiscountParam
            {
                ItemId = itemId,
                Discount = discount,
                VendorIds = vendorIds?.ToArray()
            };
            // The reply is read as object and dropped, so the method returns nothing about the
            // outcome.
            await _httpClient.Post<UpdateDiscountParam, object>("UpdateDiscount", contract);
        }

        #region Parents

        /// <summary>
        /// The parent id is sent under the parameter name id.
        /// </summary>
        public async Task<ItemParentInfoDto> LoadParentItemInfo(long parentId)
        {
            return await _httpClient.Get<object, ItemParentInfoDto>("LoadParentItemInfo", new { id = parentId });
        }

        /// <summary>
        /// The stock of an item by store and location, for the given store when one is given.
        /// </summary>
        public async Task<IList<ItemLocationsInfoDto>> LoadItemInventory(long itemId, long? warehouseId)
        {
            // The anonymous object uses the argument names, so the parameters go out as itemId and
            // warehouseId.
            var result = await _httpClient.GetList<object, ItemLocationsInfoDto>(nameof(LoadItemInventory), new { itemId, warehouseId });
            return result.List.ToList();
        }

        /// <summary>
        /// The sales of an item to a customer, or to customers of its type.
        /// </summary>
        public async Task<IList<ItemSaleHistoryDto>> SearchHistoryAsync(ItemSaleHistoryFilter filter)
        {
            // Posts the filter to "SearchHistory" and copies the rows into a List.
            var result = await _httpClient.PostList<ItemSaleHistoryFilter, ItemSaleHistoryDto>("SearchHistory", filter);
            return result.List.ToList();
        }

        /// <summary>
        /// GET with the item id and the optional vendor and unit ids.
        /// </summary>
        public async Task<IList<ItemPriceHistoryDto>> LoadItemPriceHistory(long itemId, long? vendorId, long? unitOfMeasureId)
        {
            var result = await _httpClient.GetList<object, ItemPriceHistoryDto>(
                "LoadItemPriceHistory",
                new
                {
                    itemId = itemId,
                    vendorId = vendorId,
                    unitOfMeasureId = unitOfMeasureId
                });
            return result.List.ToList();
        }

        #endregion Parents

        #region ItemsSets

        /// <summary>
        /// Posts the filter and copies the short item set rows into a List.
        /// </summary>
        public async Task<IList<ItemSetShortDto>> SearchItemsSetsAsync(ItemSetFilter itemsSetsFilter)
        {
            var result = await _httpClient.PostList<ItemSetFilter, ItemSetShortDto>("SearchItemsSets",
                itemsSetsFilter);
            return result.List.ToList();
        }

        /// <summary>
        /// Same NameFilter and row type as SearchItemSets; only the action differs.
        /// </summary>
        public async Task<IList<NameDescriptionDto>> SearchAssemblyItemSets(NameFilter filter)
        {
            var result = await _httpClient.PostList<NameFilter, NameDescriptionDto>("SearchAssemblyItemSets",
                filter);
            return result.List.ToList();
        }

        /// <summary>
        /// Counterpart of SearchAssemblyItemSets, posting to "SearchItemSets".
        /// </summary>
        public async Task<IList<NameDescriptionDto>> SearchItemSets(NameFilter filter)
        {
            var result = await _httpClient.PostList<NameFilter, NameDescriptionDto>("SearchItemSets",
                filter);
            return result.List.ToList();
        }

        #endregion Items Sets

        /// <summary>
        /// UnAssignBrandAndCategories takes the same model type and reverses this assignment.
        /// </summary>
        public async Task<bool> AssignBrandAndCategories(AssignBrandAndCategoriesModel model)
        {
            return await _httpClient.Post<AssignBrandAndCategoriesModel, bool>("AssignBrandAndCategories", model);
        }

        /// <summary>
        /// Finds the misc selling item, locally when offline and from the server otherwise.
        /// </summary>
        public async Task<SellingItemModel> GetMiscSellingItem()
        {
            // The offline branch asks Search for only the misc item, one row, so the local
            // repository answers.
            if (_offlineManager.IsOffline)
            {
                var list = await Search(new SellingItemFilter
                {
                    NeedOnlyMisc = true,
                    Skip = 0,
                    Take = 1
                });

                // ?. covers a null list; an empty list also gives null.
                return list?.FirstOrDefault();
            }

            // Online the action is posted with a null body.
            return await _httpClient.Post<AssignBrandAndCategoriesModel, SellingItemModel>("GetMiscSellingItem", null);
        }

        /// <summary>
        /// Same model type as AssignBrandAndCategories, posted to the unassign action.
        /// </summary>
        public async Task<bool> UnAssignBrandAndCategories(AssignBrandAndCategoriesModel model)
        {
            return await _httpClient.Post<AssignBrandAndCategoriesModel, bool>("UnAssignBrandAndCategories", model);
        }

        /// <summary>
        /// The item id goes under the parameter name id; the warehouse rows come back copied into a
        /// List.
        /// </summary>
        public async Task<IList<WarehouseItemDto>> LoadItemWarehousesInfo(long itemId)
        {
            var result = await _httpClient.GetList<object, WarehouseItemDto>(
                "LoadItemWarehousesInfo",
                new { id = itemId });
            return result.List.ToList();
        }

        /// <summary>
        /// Makes the stored file an image of the item, at the given position among its images
        /// (0: the main image).
        /// </summary>
        public async Task<bool> SellingItemUploadImageFileStorage(OMS.Models.Shared.Item.Item.Params.SellingItemUploadImageFileStorageParamsModel model, int imageIndex)
        {
            // Only FileId and ItemId are read from the model; the index goes beside them as
            // ImageIndex.
            return await _httpClient.Post<object, bool>(nameof(SellingItemUploadImageFileStorage), new
            {
                model.FileId,
                model.ItemId,
                ImageIndex = imageIndex
            });
        }

        /// <summary>
        /// Saves the name, numbers and descriptions of a selling item.
        /// </summary>
        public async Task<bool> SaveSellingItem(SellingItemModel model)
        {
            // The action comes from nameof, and the whole model is the body.
            return await _httpClient.Post<SellingItemModel, bool>(nameof(SaveSellingItem), model);
        }

        /// <summary>
        /// Posts the cost row as the body and returns the server's bool.
        /// </summary>
        public async Task<bool> UpdateEstimatedCost(ItemCostExtendedDto model)
        {
            return await _httpClient.Post<ItemCostExtendedDto, bool>("UpdateEstimatedCost", model);
        }

        /// <summary>
        /// The first selling item the search finds, or null when it finds none.
        /// </summary>
        public async Task<SellingItemModel> SearchFirst(SellingItemFilter filter)
        {
            // ?. gives null when Search returns null. Whether the local or the server search runs
            // depends on the offline state at the time of the call.
            return (await Search(filter))?.FirstOrDefault();
        }

        /// <summary>
        /// Selling item search. Offline, it reads from the local database and applies customer
        /// pricing. Online, it calls the server and can be cancelled through the filter's search
        /// token.
        /// </summary>
        /// <summary>
        /// The selling items with the given barcode that the user may at least act on at the given
        /// level, with their sellers, for a customer and store when given; expand names the
        /// related data to load with them.
        /// </summary>
        public async Task<IList<SellingItemModel>> SearchItemByBarcodeWithMinimalActionLevel(long? customerId, string expand, string barcode, SellingSellerType sellerType, long? warehouseId, ItemActionType minimalActionLevel, bool onlyActive)
        {
            // Every argument goes in the anonymous body under its own name. Unlike
            // Search(SellingItemFilter), this search has no offline branch.
            var result = await _httpClient.PostList<object, SellingItemModel>(nameof(SearchItemByBarcodeWithMinimalActionLevel), new
            {
                customerId,
                expand,
                barcode,
                sellerType,
                warehouseId,
                minimalActionLevel,
                onlyActive
            });
            return result.List.ToList();
        }

        /// <summary>
        /// The selling items that match the text by name, sku or barcode, in the given store when
        /// one is given.
        /// </summary>
        public Task<IList<SellingItemModel>> SearchSellingItemsAsync(string name, long? warehouseId) =>
            Search(new SellingItemFilter { Name = name, WarehouseId = warehouseId, LoadAdditionalInfo = true, Skip = 0, Take = 50 });

        /// <summary>
        /// Selling item search. Offline it reads the local database and applies customer pricing;
        /// online it posts to "SearchSellingItems", cancellable through the filter's search token.
        /// SearchFirst, SearchSellingItemsAsync, LoadHeaderItemAsync and the offline path of
        /// GetMiscSellingItem all go through here.
        /// </summary>
        public async Task<IList<SellingItemModel>> Search(SellingItemFilter filter)
        {
            IList<SellingItemModel> list;
            // Checked on each call, so the source can change between two searches made by the same
            // instance.
            if (_offlineManager.IsOffline)
            {
                // The three repositories come from one factory result, which using var disposes at
                // the end of this block, after the awaits below.
                using var factoryResult = _repositoryFactory.CreateInstance<ISellingItemRepository, ICustomerPriceLevelRepository, ICustomerRepository>();
                var repository = factoryResult.Instance;
                var priceLevelRepository = factoryResult.Instance2;
                var customerRepository = factoryResult.Instance3;
                // Runs the same filter against the local selling item entities.
                var items = await repository.Search(filter);
                // Each entity is turned into its model with JsonObject. The models keep the
                // entities' order, and the pricing update below works on these copies.
                var itemModels = items.Select(x => x.JsonObject()).ToList();
                // Without a customer id, or without that customer stored locally, this leaves the
                // models as read. Otherwise it sets each model's preferred level and rate.
                await UpdateSellingItemsAdditionalInfoOffline(itemModels, items, filter.CustomerId, customerRepository, priceLevelRepository);
                return itemModels;
            }

            // When the filter's search token source is present, its token is passed, so cancelling
            // that source cancels the request. Without one, CancellationToken.None is used.
            list = (await _httpClient.PostList<SellingItemFilter, SellingItemModel>(
                "SearchSellingItems", filter, cancellationToken: filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None).ConfigureAwait(false)).List.ToList();

            return list;
        }

        /// <summary>
        /// Goes through Search, so the header item comes from the local database when offline.
        /// </summary>
        public async Task<SellingItemModel> LoadHeaderItemAsync()
        {
            var filter = new SellingItemFilter
            {
                SearchHeaderItem = true,
                Skip = 0,
                Take = 1
            };

            // Search's result is read without ?., and FirstOrDefault gives null when no header
            // item exists.
            var item = (await Search(filter).ConfigureAwait(false)).FirstOrDefault();
            return item;
        }

        /// <summary>
        /// One-item form of LoadSellingItemsByIds; null when the list is empty.
        /// </summary>
        public async Task<SellingItemModel> LoadSingleSellingItemById(
            LoadSellingItemsByIdsModel requestModel)
        {
            var list = await LoadSellingItemsByIds(requestModel).ConfigureAwait(false);
            return list?.FirstOrDefault();
        }

        /// <summary>
        /// Same offline and online split as Search(SellingItemFilter), selecting by id instead of
        /// by filter.
        /// </summary>
        public async Task<IList<SellingItemModel>> LoadSellingItemsByIds(LoadSellingItemsByIdsModel requestModel)
        {
            if (_offlineManager.IsOffline)
            {
                using var factoryResult = _repositoryFactory.CreateInstance<ISellingItemRepository, ICustomerPriceLevelRepository, ICustomerRepository>();
                var repository = factoryResult.Instance;
                var priceLevelRepository = factoryResult.Instance2;
                var customerRepository = factoryResult.Instance3;
                // The ids here are server ids, looked up with the repository's GetByRemoteIds. The
                // pricing step later pairs each model with its entity by RemoteId in the same way.
                var items = await repository.GetByRemoteIds(requestModel.Ids).ConfigureAwait(false);
                var itemModels = items.Select(x => x.JsonObject()).ToList();
                // requestModel.CustomerId decides whether offline pricing is applied, as in the
                // search branch.
                await UpdateSellingItemsAdditionalInfoOffline(itemModels, items, requestModel.CustomerId, customerRepository, priceLevelRepository);
                return itemModels;
            }

            // Online, the request model is posted as built and the rows are copied into a List.
            var list = (await _httpClient.PostList<LoadSellingItemsByIdsModel, SellingItemModel>(
                "LoadSellingItemsByIds", requestModel)
                .ConfigureAwait(false)).List.ToList();
            return list;
        }

        /// <summary>
        /// Selling items of the given ids with their additional (price) info and barcodes, for the warehouse asked.
        /// </summary>
        public async Task<IList<SellingItemModel>> LoadSellingItemsWithBarcodesInfo(LoadSellingItemsAdditionalInfoModel requestModel)
        {
            // Online only: there is no offline branch, unlike LoadSellingItemsAdditionalInfo.
            var list = (await _httpClient.PostList<LoadSellingItemsAdditionalInfoModel, SellingItemModel>(
                "LoadSellingItemsWithBarcodesInfo", requestModel)
                .ConfigureAwait(false)).List.ToList();
            return list;
        }

        /// <summary>
        /// The items that carry the given barcodes, with their rate at the warehouse.
        /// </summary>
        public async Task<IList<SellingItemModel>> GetPartsByBarcodes(IList<string> barcodes, long? warehouseId)
        {
            // Barcodes and warehouse go in an anonymous body; the rows come back copied into a
            // List.
            var list = (await _httpClient.PostList<object, SellingItemModel>(
                "GetPartsByBarcodes", new { Barcodes = barcodes, WarehouseId = warehouseId })
                .ConfigureAwait(false)).List.ToList();
            return list;
        }

        public async Task<IList<SellingItemModel>> LoadSellingItems(LoadSellingItemsModel requestModel)
        {
            // Posts the request model as built and copies the rows into a List.
            var list = (await _httpClient.PostList<LoadSellingItemsModel, SellingItemModel>(
                "LoadSellingItems", requestModel)
                .ConfigureAwait(false)).List.ToList();
            return list;
        }

        /// <summary>
        /// The additional info of one item for purchasing from the vendor into the warehouse;
        /// null without an item.
        /// </summary>
        public async Task<SellingItemAdditionalInfoModel> GetAdditionalInfoByItemId(long? itemId, long? vendorId, long? warehouseId)
        {
            // Without an item no request is sent.
            if (itemId == null)
            {
                return null;
            }

            // Reads one item's additional info for purchasing: the unit of measure context is
            // Purchase, with the given vendor and warehouse.
            return await LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
            {
                Ids = new List<long> { itemId.Value },
                UomType = UnitOfMeasureBusinessObjectType.Purchase,
                VendorId = vendorId,
                WarehouseId = warehouseId
            });
        }

        /// <summary>
        /// The ids (SKUs) the item can be known by.
        /// </summary>
        public async Task<IList<ItemIdSettingDto>> GetItemIdsettings(long itemId)
        {
            // The action is "GetItemIdSettings", cased differently from the method name.
            var response = await _httpClient.GetList<object, ItemIdSettingDto>("GetItemIdSettings", new { itemId });
            return response.List.ToList();
        }

        /// <summary>
        /// The additional info of one item, loaded as for the selling item search.
        /// </summary>
        public Task<SellingItemAdditionalInfoModel> GetAdditionalInfo(long itemId)
        {
            // Only Ids is set, so unit of measure context, vendor, warehouse and customer go at
            // their defaults. Offline, that means no customer pricing is applied.
            return LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel { Ids = new List<long> { itemId } });
        }

        /// <summary>
        /// One-item form of LoadSellingItemsAdditionalInfo; null when nothing comes back.
        /// </summary>
        public async Task<SellingItemAdditionalInfoModel> LoadSingleSellingItemsAdditionalInfo(LoadSellingItemsAdditionalInfoModel requestModel)
        {
            var list = await LoadSellingItemsAdditionalInfo(requestModel).ConfigureAwait(false);
            return list?.FirstOrDefault();
        }

        /// <summary>
        /// Same offline split as Search(SellingItemFilter), returning only the additional info part
        /// of each item.
        /// </summary>
        public async Task<IList<SellingItemAdditionalInfoModel>> LoadSellingItemsAdditionalInfo(LoadSellingItemsAdditionalInfoModel requestModel)
        {
            if (_offlineManager.IsOffline)
            {
                using var factoryResult = _repositoryFactory.CreateInstance<ISellingItemRepository, ICustomerPriceLevelRepository, ICustomerRepository>();
                var repository = factoryResult.Instance;
                var priceLevelRepository = factoryResult.Instance2;
                var customerRepository = factoryResult.Instance3;
                // The requested ids are server ids, looked up through GetByRemoteIds as in
                // LoadSellingItemsByIds.
                var items = await repository.GetByRemoteIds(requestModel.Ids).ConfigureAwait(false);
                var itemModels = items.Select(x => x.JsonObject()).ToList();
                await UpdateSellingItemsAdditionalInfoOffline(itemModels, items, requestModel.CustomerId, customerRepository, priceLevelRepository);
                // Returns each model's AdditionalInfo after the pricing step has set its preferred
                // level and discount rate. The Rate that step writes on the model itself is not
                // part of this result.
                return itemModels.Select(x => x.AdditionalInfo).ToList();
            }

            // Online, the request model is posted as built and the rows are copied into a List.
            var list = (await _httpClient.PostList<LoadSellingItemsAdditionalInfoModel, SellingItemAdditionalInfoModel>(
                "LoadSellingItemsAdditionalInfo", requestModel)
                .ConfigureAwait(false)).List.ToList();

            return list;
        }

        /// <summary>
        /// Posts the request model and copies the price level rows into a List.
        /// </summary>
        public async Task<IList<SellingItemPriceLevelModel>> LoadSellingItemsPriceLevels(LoadSellingItemPriceLevelsModel requestModel)
        {
            var list = (await _httpClient.PostList<LoadSellingItemPriceLevelsModel, SellingItemPriceLevelModel>(
                "LoadSellingItemsPriceLevels", requestModel)
                .ConfigureAwait(false)).List.ToList();

            return list;
        }

        /// <summary>
        /// Wraps the one group id in a list and returns the list overload's result.
        /// </summary>
        public async Task<IList<SellingItemModel>> LoadGroupSellingItems(long groupId,
            long? customerId,
            long? warehouseId,
            long? vendorId = null,
            UnitOfMeasureBusinessObjectType? uomType = null)
        {
            return await LoadGroupSellingItems(new List<long> { groupId }, customerId, warehouseId, vendorId, uomType);
        }

        public async Task<IList<SellingItemModel>> LoadGroupSellingItems(IList<long> groupIds,
            long? customerId,
            long? warehouseId,
            long? vendorId = null,
            UnitOfMeasureBusinessObjectType? uomType = null)
        {
            // The vendor and unit of measure context are optional and default to null.
            var model = new LoadSellingItemsByGroupModel
            {
                GroupIds = groupIds,
                CustomerId = customerId,
                WarehouseId = warehouseId,
                UomType = uomType,
                VendorId = vendorId
            };

            // Posted with object as the body type; the model is sent as built.
            var list = (await _httpClient.PostList<object, SellingItemModel>("LoadGroupSellingItems", model)
                .ConfigureAwait(false)).List.ToList();

            return list;
        }

        /// <summary>
        /// Each pair is an item id with an optional unit id: (42, 7) asks for item 42 in unit 7,
        /// and (42, null) sends no unit. The damaged and storage location flags default to false.
        /// </summary>
        public async Task<IList<QtyModel>> LoadItemAvailableQty(IList<KeyValuePair<long, long?>> idsWithUom, long? warehouseId, bool excludeDamaged = false,
            bool excludeStorageLocations = false)
        {
            var list = await _httpClient.PostList<LoadItemAvailableQtyParam, QtyModel>(
                "LoadItemAvailableQty",
                new LoadItemAvailableQtyParam
                {
                    IdsWithUom = idsWithUom,
                    WarehouseId = warehouseId,
                    ExcludeDamaged = excludeDamaged,
                    ExcludeStorageLocations = excludeStorageLocations
                }).ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// Same parameter type and flags as LoadItemAvailableQty, sent to "LoadItemInStockQty".
        /// </summary>
        public async Task<IList<QtyModel>> LoadItemInStockQty(IList<KeyValuePair<long, long?>> idsWithUom,
            long? warehouseId,
            bool excludeDamaged = false,
            bool excludeStorageLocations = false)
        {
            var list = await _httpClient.PostList<LoadItemAvailableQtyParam, QtyModel>(
                "LoadItemInStockQty",
                new LoadItemAvailableQtyParam
                {
                    IdsWithUom = idsWithUom,
                    WarehouseId = warehouseId,
                    ExcludeDamaged = excludeDamaged,
                    ExcludeStorageLocations = excludeStorageLocations
                }).ConfigureAwait(false);
            return list.List.ToList();
        }


        /// <summary>
        /// Posts the parameter and copies the per-store rows into a List.
        /// </summary>
        public async Task<IList<ItemWarehouseStockQtyModel>> LoadItemsAvailableQtyByStores(LoadItemAvailableQtyStoreParam param)
        {
            var list = await _httpClient.PostList<LoadItemAvailableQtyStoreParam, ItemWarehouseStockQtyModel>(
               "LoadItemsAvailableQtyByStores", param).ConfigureAwait(false);
            return list.List.ToList();
        }
        #region Customers

        /// <summary>
        /// Customer search for one item's linked customers, posting to "SearchLinkedCustomers".
        /// </summary>
        public async Task<IList<ItemLinkedCustomerDto>> Search(ItemLinkedCustomersFilter filter)
        {
            return (await _httpClient.PostList<ItemLinkedCustomersFilter, ItemLinkedCustomerDto>("SearchLinkedCustomers", filter)
                .ConfigureAwait(false)).List.ToList();
        }

        /// <summary>
        /// Posts the assignment model and returns the server's bool.
        /// </summary>
        public async Task<bool> BulkAssignCustomers(BulkAssignCustomersToItemsModel model)
        {
            return await _httpClient.Post<BulkAssignCustomersToItemsModel, bool>("BulkAssignCustomers", model).ConfigureAwait(false);
        }


        /// <summary>
        /// GET with the item id for the pricing conflicts of its customers.
        /// </summary>
        public async Task<IList<CustomerItemPricingConflictDto>> LoadPricingConflicts(long itemId)
        {
            var result = await _httpClient.GetList<object, CustomerItemPricingConflictDto>(
                    "LoadPricingConflicts",
                    new
                    {
                        itemId = itemId
                    })
                .ConfigureAwait(false);
            // A null reply or a null list gives an empty list, so callers can enumerate the result
            // without a null check.
            return result?.List?.ToList() ?? new List<CustomerItemPricingConflictDto>();
        }

        /// <summary>
        /// GET with both ids; the server's bool answer comes back unchanged.
        /// </summary>
        public async Task<bool> IsCustomerPricingUnresolved(long itemId, long customerId)
        {
            return await _httpClient.Get<object, bool>(
                "IsCustomerPricingUnresolved",
                new
                {
                    itemId = itemId,
                    customerId = customerId
                });
        }

        /// <summary>
        /// Posts the resolution model and returns the server's result object.
        /// </summary>
        public async Task<ResolveCustomerItemPricingConflictResult> ResolvePricingConflict(ResolveCustomerItemPricingConflictModel model)
        {
            return await _httpClient.Post<ResolveCustomerItemPricingConflictModel, ResolveCustomerItemPricingConflictResult>("ResolvePricingConflict", model);
        }
        #endregion Customers

        /// <summary>
        /// itemIds must not be null, since it is copied with ToList. The damaged, expiration date
        /// and pallet options default to false.
        /// </summary>
        public async Task<IList<ItemStockPackingDto>> LoadStockPackingInfo(long[] itemIds, long? warehouseId, ItemStockInfoType type, long? unitOfMeasureId, bool excludeDamaged = false, bool groupByExpirationDate = false,
            bool groupByPallet = false)
        {
            var model = new LoadStockPackingInfoModel
            {
                Ids = itemIds.ToList(),
                WarehouseId = warehouseId,
                Type = type,
                UnitOfMeasureId = unitOfMeasureId,
                ExcludeDamaged = excludeDamaged,
                GroupByExpirationDate = groupByExpirationDate,
                GroupByPallet = groupByPallet
            };

            var result = await _httpClient.PostList<LoadStockPackingInfoModel, ItemStockPackingDto>("LoadStockPackingInfo", model).ConfigureAwait(false);
            return result.List.ToList();
        }

        /// <summary>
        /// GET with the item id and its options. groupByExpirationDate has no default here, while
        /// groupByPallet does.
        /// </summary>
        public async Task<IList<ItemStockPackingDto>> LoadReceivedInfo(long id, long? warehouseId, long? unitOfMeasureId, bool groupByExpirationDate, bool groupByPallet = false)
        {
            var result = await _httpClient.GetList<object, ItemStockPackingDto>(
                "LoadReceivedInfo",
                new
                {
                    id = id,
                    warehouseId = warehouseId,
                    unitOfMeasureId = unitOfMeasureId,
                    groupByExpirationDate = groupByExpirationDate,
                    groupByPallet = groupByPallet
                }).ConfigureAwait(false);
            return result.List.ToList();
        }

        /// <summary>
        /// Posts the requirement rows and returns the server's created-object result unchanged.
        /// </summary>
        public async Task<CreateNewObjectResult<NewRequirementItemModel, RequirementItemInfo>> CreateRequirementsByInfo(IList<RequirementItemInfo> infos)
        {
            return await _httpClient.Post<IList<RequirementItemInfo>, CreateNewObjectResult<NewRequirementItemModel, RequirementItemInfo>>(
                    "CreateRequirementsByInfo",
                    infos)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The rows and the list of required fields go together in an UploadExcelModel body.
        /// </summary>
        public async Task<CreateNewObjectResult<SellingItemModel, ItemInfo>> CreateByInfo(IList<ItemInfo> infos, IList<ExcelPropertyTypeShort> requiredFields)
        {
            return await _httpClient
                .Post<UploadExcelModel<ItemInfo>, CreateNewObjectResult<SellingItemModel, ItemInfo>>("CreateByInfo",
                    new UploadExcelModel<ItemInfo>
                    {
                        Items = infos,
                        RequiredFields = requiredFields
                    })
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The reply is read as ItemQbInfo rows. Each passes through _itemMapper.Map into an
        /// ItemQbInfoModel in the reply's order, the type UpdateItemsInfo takes.
        /// </summary>
        public async Task<IList<ItemQbInfoModel>> CreateByQbInfo(IList<ItemQbInfo> infos, IList<ExcelPropertyTypeShort> requiredFields)
        {
            var list = (await _httpClient
                .PostList<UploadExcelModel<ItemQbInfo>, ItemQbInfo>("CreateByQbInfo",
                    new UploadExcelModel<ItemQbInfo>
                    {
                        Items = infos,
                        RequiredFields = requiredFields
                    })
                .ConfigureAwait(false)).List.ToList();

            return list.Select(_itemMapper.Map).ToList();
        }

        /// <summary>
        /// The action comes from nameof; the caller reads and disposes the returned stream.
        /// </summary>
        public async Task<Stream> BuildBulkPriceUpdateItemExcelReport(BulkPriceUpdateFilter filter)
        {
            var result = await _httpClient.PostStream(nameof(BuildBulkPriceUpdateItemExcelReport), filter);
            return result;
        }

        /// <summary>
        /// Like BuildBulkPriceUpdateItemExcelReport, but the body is the template model that wraps
        /// the filter.
        /// </summary>
        public async Task<Stream> BuildBulkPriceUpdateItemTemplateWithItemsExcelReport(BuildExcelTemplateWithItemsBaseModel<BulkPriceUpdateFilter> model)
        {
            var result = await _httpClient.PostStream(nameof(BuildBulkPriceUpdateItemTemplateWithItemsExcelReport), model);
            return result;
        }

        /// <summary>
        /// Posts the list model and returns the server's bool.
        /// </summary>
        public async Task<bool> BulkPriceUpdateItemList(BulkPriceUpdateItemListModel model)
        {
            return await _httpClient.Post<BulkPriceUpdateItemListModel, bool>("BulkPriceUpdateItemList", model).ConfigureAwait(false);
        }

        /// <summary>
        /// Posts the pricing dto and returns the server's bool.
        /// </summary>
        public async Task<bool> BulkPriceUpdateItemPricing(BulkPriceUpdateItemPricingDto model)
        {
            return await _httpClient.Post<BulkPriceUpdateItemPricingDto, bool>("BulkPriceUpdateItemPricing", model).ConfigureAwait(false);
        }

        /// <summary>
        /// The four ids go in a LoadAllocatedItemOrdersInfoModel body; only the item id is
        /// required.
        /// </summary>
        public async Task<IList<AllocatedItemOrdersInfoDto>> LoadAllocatedItemOrdersInfo(long itemId, long? warehouseId, long? unitOfMeasureId, long? inventoryLocationId)
        {
            var list = await _httpClient.PostList<LoadAllocatedItemOrdersInfoModel, AllocatedItemOrdersInfoDto>("LoadAllocatedItemOrdersInfo",
                new LoadAllocatedItemOrdersInfoModel
                {
                    ItemId = itemId,
                    WarehouseId = warehouseId,
                    UnitOfMeasureId = unitOfMeasureId,
                    InventoryLocationId = inventoryLocationId
                }).ConfigureAwait(false);

            return list.List.ToList();
        }

        #region Assembly

        /// <summary>
        /// Posts the filter and copies the item set rows into a List.
        /// </summary>
        public async Task<IList<ItemSetItemDto>> SearchItemSetItems(ItemSetItemFilter filter)
        {
            var list = await _httpClient.PostList<ItemSetItemFilter, ItemSetItemDto>("SearchItemSetItems", filter)
                .ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// One package rule is applied to all the given item ids in one request.
        /// </summary>
        public async Task<bool> AssignPackageRule(IList<long> itemIds, ItemPackageItemDto packageItem)
        {
            return await _httpClient.Post<AssignItemPackageRuleModel, bool>("AssignPackageRule",
                new AssignItemPackageRuleModel() { Ids = itemIds, PackageItem = packageItem }).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends the item set id with the chosen dimensions and returns the matching rows.
        /// </summary>
        public async Task<IList<ItemSetItemDto>> LoadItemSetItemsBySetAndDimensions(long itemSetId, IList<ShortDimensionFilterModel> dimensions)
        {
            var list = await _httpClient.PostList<LoadItemSetItemsBySetAndDimensionsModel, ItemSetItemDto>("LoadItemSetItemsBySetAndDimensions",
                new LoadItemSetItemsBySetAndDimensionsModel { ItemSetId = itemSetId, Dimensions = dimensions }).ConfigureAwait(false);

            return list.List.ToList();
        }

        /// <summary>
        /// Wraps the ids in an IdsModel; the grouped rows come back copied into a List.
        /// </summary>
        public async Task<IList<ItemSetItemMarkerStyle>> GroupItemSetItemsByMarkerStyles(IList<long> ids)
        {
            var list = await _httpClient.PostList<IdsModel, ItemSetItemMarkerStyle>(
                "GroupItemSetItemsByMarkerStyles", new IdsModel { Ids = ids }).ConfigureAwait(false);

            return list.List.ToList();
        }

        /// <summary>
        /// Posts the name filter and copies the package item rows into a List.
        /// </summary>
        public async Task<IList<PackageItemDto>> SearchPackageItems(NameFilter filter)
        {
            var list = await _httpClient.PostList<NameFilter, PackageItemDto>("SearchPackageItems", filter).ConfigureAwait(false);
            return list.List.ToList();
        }

        #endregion Assembly


        /// <summary>
        /// GET with the item id and the rule type.
        /// </summary>
        public async Task<IList<OMS.Models.Shared.CartonCBMRules.CartonCBMRuleDto>> LoadCartonCBMRules(long itemId, OMS.Shared.Common.Enums.CartonCBMRules.CartonCBMRuleType ruleType)
        {
            var list = await _httpClient.GetList<object, OMS.Models.Shared.CartonCBMRules.CartonCBMRuleDto>(
                "LoadCartonCBMRules",
                new
                {
                    itemId = itemId,
                    ruleType = ruleType
                }).ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// Wraps the ids in an IdsModel and copies the rule rows into a List.
        /// </summary>
        public async Task<IList<OMS.Models.Shared.CartonCBMRules.CartonCBMRuleDto>> LoadCBMByIds(IList<long> ids)
        {
            var model = new IdsModel { Ids = ids };

            var list = await _httpClient.PostList<IdsModel, OMS.Models.Shared.CartonCBMRules.CartonCBMRuleDto>(
                "LoadCBMByIds", model);
            return list.List.ToList();
        }

        /// <summary>
        /// The ids and rule type go through the bulk filter's constructor, and the reply rows are
        /// copied into a List.
        /// </summary>
        public async Task<IList<QtyModel>> LoadItemsUnitPerCase(IList<long> ids, OMS.Shared.Common.Enums.CartonCBMRules.CartonCBMRuleType ruleType)
        {
            var filter = new OMS.Models.Shared.CartonCBMRules.CartonCbmRuleBulkFilter(ids, ruleType);
            var list = await _httpClient.PostList<OMS.Models.Shared.CartonCBMRules.CartonCbmRuleBulkFilter, QtyModel>("LoadItemsUnitPerCase", filter);

            return list.List.ToList();
        }
        /// <summary>
        /// One-id form of LoadItemsUnitPerCase; null when no row comes back.
        /// </summary>
        public async Task<QtyModel> LoadItemUnitPerCase(long id, OMS.Shared.Common.Enums.CartonCBMRules.CartonCBMRuleType ruleType)
        {
            return (await LoadItemsUnitPerCase(new List<long> { id }, ruleType)).FirstOrDefault();
        }

        /// <summary>
        /// GET with the item id and the optional unit id.
        /// </summary>
        public async Task<IList<CostHistoryListItemDto>> LoadListCostHistory(long itemId,
            long? unitOfMeasureId)
        {
            var list = await _httpClient.GetList<object, CostHistoryListItemDto>(
                "LoadListCostHistory",
                new
                {
                    itemId = itemId,
                    unitOfMeasureId = unitOfMeasureId
                }).ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// Posts the filter and copies the cost history rows into a List.
        /// </summary>
        public async Task<IList<CostHistoryListItemDto>> LoadCostHistoryForSellingItem(ItemListCostHistoryFilter filter)
        {
            var list = await _httpClient.PostList<ItemListCostHistoryFilter, CostHistoryListItemDto>(
                "LoadCostHistoryForSellingItem", filter).ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// Posts the update model and returns the server's bool.
        /// </summary>
        public async Task<bool> BulkItemUpdate(BulkItemUpdateModel model)
        {
            return await _httpClient.Post<BulkItemUpdateModel, bool>(
                "BulkItemUpdate",
                model).ConfigureAwait(false);
        }

        /// <summary>
        /// Writes one price of each listed item's master record: its MSRP, or with CasePrice the
        /// item's case price (Price).
        /// </summary>
        public async Task<bool> BulkUpdatePriceListPriceForItems(IList<BulkItemUpdateValueModel> items, OMS.Shared.Common.Enums.BulkPriceType priceType = OMS.Shared.Common.Enums.BulkPriceType.Msrp)
        {
            // priceType defaults to Msrp, so callers that leave it out write MSRP.
            return await _httpClient.Post<object, bool>(
                "BulkUpdatePriceListPriceForItems",
                new
                {
                    Items = items,
                    PriceType = priceType
                }).ConfigureAwait(false);
        }


        /// <summary>
        /// Offline pricing for selling item models read from local entities. It finds the customer
        /// and that customer's price levels for the items, marks each model's preferred level and
        /// sets its rate and discount through UpdateRateOffline. It returns false when nothing was
        /// applied; the callers ignore the result.
        /// </summary>
        private async Task<bool> UpdateSellingItemsAdditionalInfoOffline(IList<SellingItemModel> itemModels, IList<SellingItemEntity> items, long? customerId,
            ICustomerRepository customerRepository,
            ICustomerPriceLevelRepository customerPriceLevelRepository)
        {
            // Without a customer no pricing is applied, so Rate and discounts stay as stored.
            if (!customerId.HasValue)
            {
                return false;
            }

            // These are local entity ids, not server ids; entities without a local Id are skipped.
            var itemIds = items.Where(x => x.Id.HasValue).Select(x => x.Id).ToList();
            // The customer id is a server id, so it is looked up by remote id like the items.
            var customers = await customerRepository.GetByRemoteIds(new long[] { customerId.Value });
            var customerEntity = customers.FirstOrDefault();

            // A customer not stored locally leaves the models unchanged.
            if (customerEntity == null)
            {
                return false;
            }

            // Price levels are keyed by the local customer id and the local item ids.
            var priceLevels = await customerPriceLevelRepository.LoadByCustomerAndItems(customerEntity.Id, itemIds);

            // The customer is turned into its model to reach AdditionalInfo.DiscountPercent, which
            // serves as the fallback discount.
            var customerModel = customerEntity.JsonObject();
            var customerPriceLevels = priceLevels.Select(x => x.JsonObject()).ToList();

            foreach (var sellingItemModel in itemModels)
            {
                // Models carry server ids, so each one is paired with its entity through RemoteId.
                // A model with no matching entity is skipped.
                var itemEntity = items.FirstOrDefault(x => x.RemoteId == sellingItemModel.Id);

                if (itemEntity != null)
                {
                    // Only a level marked IsPreferred for this item counts. With no such level,
                    // the model keeps any preferred type it already had.
                    var preferredPriceLevel = customerPriceLevels.FirstOrDefault((x =>
                        x.ItemId == itemEntity.Id && x.IsPreferred));

                    if (preferredPriceLevel != null)
                    {
                        // The enum is stored as int? on the model; UpdateRateOffline casts it
                        // back.
                        sellingItemModel.AdditionalInfo.PreferredPriceLevelType =
                            (int?)preferredPriceLevel.PriceLevelType;
                    }

                    // Called with the preferred level, or null, together with the customer's
                    // discount percent, which UpdateRateOffline falls back to.
                    UpdateRateOffline(sellingItemModel, customerModel?.AdditionalInfo?.DiscountPercent, preferredPriceLevel);
                }
            }

            // True means a customer was found and all paired models were priced.
            return true;
        }

        /// <summary>
        /// Posts the filter and returns the server's safety stock model.
        /// </summary>
        public async Task<ItemSafetyStockInfoModel> LoadItemSafetyStockInfo(ItemSafetyStockInfoFilter filter)
        {
            return await _httpClient.Post<ItemSafetyStockInfoFilter, ItemSafetyStockInfoModel>("LoadItemSafetyStockInfo",
                filter);
        }

        /// <summary>
        /// Marked [Obsolete], so each call compiles with a warning.
        /// </summary>
        [Obsolete]
        public async Task<IList<AvailableToReplaceOnSyncItemModel>> UseForReplaceOnSync(UseForReplaceOnSyncFilter filter)
        {
            var result =
                await _httpClient.PostList<UseForReplaceOnSyncFilter, AvailableToReplaceOnSyncItemModel>("UseForReplaceOnSync",
                    filter);
            return result.List.ToList();
        }

        /// <summary>
        /// Posts with no body.
        /// </summary>
        public async Task<IList<IdQtyDto>> CheckHaveReplenishmentQty()
        {
            var replenishmentQty = await _httpClient.PostList<IdQtyDto>("CheckHaveReplenishmentQty");
            // A null reply or null list gives null rather than an empty list.
            return replenishmentQty?.List?.ToList();
        }

        /// <summary>
        /// GET with the optional id; returns the name string from the server.
        /// </summary>
        public async Task<string> GetItemName(long? id)
        {
            return await _httpClient.Get<object, string>("GetItemName", new { id = id });
        }

        /// <summary>
        /// Posts the id and inventory type pairs and copies the landed cost rows into a List.
        /// </summary>
        public async Task<IList<LandedCostItemInfoDto>> LoadItemLandedCostInfo(IList<IdInventoryTypeModel> models)
        {
            var result = await _httpClient
                .PostList<IList<IdInventoryTypeModel>, LandedCostItemInfoDto>("LoadItemLandedCostInfo", models)
                .ConfigureAwait(false);

            return result.List.ToList();
        }

        /// <summary>
        /// The id goes through the IdModel constructor; the server's bool comes back unchanged.
        /// </summary>
        public async Task<bool> Activate(long id)
        {
            var model = new IdModel(id);
            return await _httpClient.Post<IdModel, bool>("Activate", model)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the reply's list as received, without copying.
        /// </summary>
        public async Task<IList<SellingItemModel>> SuggestProducts(SuggestProductsFilter filter)
        {
            var result = await _httpClient.PostList<SuggestProductsFilter, SellingItemModel>("SuggestProducts", filter);
            return result.List;
        }

        /// <summary>
        /// GET with the id; the answer comes straight from the server.
        /// </summary>
        public async Task<bool> IsLotNumberedItem(long id)
        {
            var result = await _httpClient.Get<object, bool>("IsLotNumberedItem", new { id = id })
                .ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Posts to "SearchItemTransactionCostHistory"; the list is read with ?., so a null reply
        /// gives null.
        /// </summary>
        public async Task<IList<ItemTransactionCostHistoryListItemDto>> Search(ItemTransactionCostHistoryFilter filter)
        {
            var result = await _httpClient.PostList<ItemTransactionCostHistoryFilter, ItemTransactionCostHistoryListItemDto>(
                "SearchItemTransactionCostHistory", filter);

            return result?.List;
        }

        #region ISearchService<ItemInvoiceDto, ItemInvoiceFilterModel> members

        /// <summary>
        /// Same "GetInvoiceItems" action as both GetInvoiceItems overloads, here posting the search
        /// filter model.
        /// </summary>
        public async Task<IList<ItemInvoiceDto>> Search(ItemInvoiceFilterModel filter)
        {
            var list = await _httpClient
                .PostList<ItemInvoiceFilterModel, ItemInvoiceDto>("GetInvoiceItems", filter);
            return list.List;
        }

        #endregion

        #region ISearchService<ItemPriceHistory, ItemPriceHistoryFilterModel> members

        /// <summary>
        /// The action is "LoadItemVendorPriceHistory", not a name like the method's.
        /// </summary>
        public async Task<IList<ItemPriceHistoryListItemModel>> Search(ItemPriceHistoryFilterModel filter)
        {
            var list = (await _httpClient.PostList<ItemPriceHistoryFilterModel, ItemPriceHistoryListItemModel>("LoadItemVendorPriceHistory", filter))
                .List.ToList();
            return list;
        }

        #endregion

        /// <summary>
        /// The reply is a nullable decimal, so null passes through to the caller.
        /// </summary>
        public async Task<decimal?> RecalculateCBM(RecalculateItemCBMModel model)
        {
            var result = await _httpClient.Post<RecalculateItemCBMModel, decimal?>("RecalculateCBM", model);

            return result;
        }

        /// <summary>
        /// Implements the warehouse stock search by posting the filter to
        /// "LoadItemWarehouseOutboundInfo".
        /// </summary>
        public async Task<IList<ItemWarehouseOutboundInfoDto>> Search(ItemWarehouseStockInfoFilterModel filter)
        {
            var list = await _httpClient
                .PostList<ItemWarehouseStockInfoFilterModel, ItemWarehouseOutboundInfoDto>("LoadItemWarehouseOutboundInfo", filter);

            return list.List.ToList();
        }

        /// <summary>
        /// Posts the move model and returns the server's bool.
        /// </summary>
        public async Task<bool> MoveItemBetweenLocations(MoveItemBetweenLocationsModel model)
        {
            return await _httpClient.Post<MoveItemBetweenLocationsModel, bool>("MoveItemBetweenLocations", model);
        }

        /// <summary>
        /// Both ids go in a LinkItemImageContract body.
        /// </summary>
        public async Task<bool> LinkImage(long itemId, long imageId)
        {
            var model = new LinkItemImageContract
            {
                ItemId = itemId,
                ImageId = imageId
            };
            return await _httpClient.Post<LinkItemImageContract, bool>("LinkImage", model);
        }

        /// <summary>
        /// Same action as Search(GlobalItemFilter), but the rows are copied into a new List.
        /// </summary>
        public async Task<IList<GlobalItemDto>> GlobalItemsSearch(GlobalItemFilter filter)
        {
            var list = await _httpClient.PostList<GlobalItemFilter, GlobalItemDto>("GlobalItemsSearch", filter);
            return list.List.ToList();
        }

        /// <summary>
        /// Posts the filter to "SearchSellingPriceHistory" and copies the rows into a List.
        /// </summary>
        public async Task<IList<ItemSellingPriceHistoryListItemDto>> Search(ItemSellingPriceHistoryFilter filter)
        {
            var list = await _httpClient.PostList<ItemSellingPriceHistoryFilter, ItemSellingPriceHistoryListItemDto>(
                "SearchSellingPriceHistory", filter).ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// Posts the filter to "LoadSoldQty" and copies the rows into a List.
        /// </summary>
        public async Task<IList<ItemSoldQtyDto>> Search(ItemSoldQtyFilter filter)
        {
            var list = await _httpClient.PostList<ItemSoldQtyFilter, ItemSoldQtyDto>("LoadSoldQty", filter)
                .ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// Same body as LoadLastCost; only the action differs.
        /// </summary>
        public async Task<IList<ItemCostDto>> LoadListCost(VendorItemsDto vendorItems)
        {
            var list = await _httpClient.PostList<VendorItemsDto, ItemCostDto>("LoadListCost", vendorItems)
                .ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// Counterpart of LoadListCost, posting the same vendor items body to "LoadLastCost".
        /// </summary>
        public async Task<IList<ItemCostDto>> LoadLastCost(VendorItemsDto vendorItems)
        {
            var list = await _httpClient.PostList<VendorItemsDto, ItemCostDto>("LoadLastCost", vendorItems)
                .ConfigureAwait(false);
            return list.List.ToList();
        }

        /// <summary>
        /// GET with the item id; the reply rows are ActionLogDto.
        /// </summary>
        public async Task<IList<ActionLogModel>> LoadItemLogs(long id)
        {
            var list = (await _httpClient.GetList<object, ActionLogDto>("LoadItemLogs", new { id = id }))
                .List.ToList();
            // Each row is mapped through MapLog in the reply's order.
            return list.Select(_recentTransactionMapper.MapLog).ToList();
        }

        /// <summary>
        /// The stock figures of the items across all warehouses.
        /// </summary>
        public async Task<IList<ItemStockStatisticDto>> LoadStockStatistic(IEnumerable<long> ids)
        {
            // ids must not be null, since it is copied with ToList into the body.
            return (await _httpClient.PostList<IdsModel, ItemStockStatisticDto>("LoadStockStatistic",
                new IdsModel { Ids = ids.ToList() }).ConfigureAwait(false)).List.ToList();
        }

        /// <summary>
        /// The stock figures of the items in the warehouse.
        /// </summary>
        public async Task<IList<ItemStockStatisticDto>> LoadStockStatisticByWarehouse(IEnumerable<long> ids, long warehouseId)
        {
            // Ids and warehouse go in an anonymous body; ids must not be null here either.
            return (await _httpClient.PostList<object, ItemStockStatisticDto>("LoadStockStatisticByWarehouse",
                new { Ids = ids.ToList(), WarehouseId = warehouseId }).ConfigureAwait(false)).List.ToList();
        }

        /// <summary>
        /// Stores the changed prices of the items.
        /// </summary>
        public async Task<bool> BulkUpdatePrice(IList<BulkPriceUpdateItemDto> items)
        {
            // Posts the changed rows as the body and returns the server's bool.
            return await _httpClient.Post<IList<BulkPriceUpdateItemDto>, bool>("BulkUpdatePrice", items).ConfigureAwait(false);
        }

        /// <summary>
        /// Wraps the ids in an IdsModel and returns the server's bool.
        /// </summary>
        public async Task<bool> UpdateStockStatistics(IList<long> ids)
        {
            return await _httpClient.Post<IdsModel, bool>(
                    "UpdateStockStatistics",
                    new IdsModel
                    {
                        Ids = ids
                    })
                .ConfigureAwait(false);
        }

        /// <summary>
        /// GET with the source id; the reply is the ItemDto the server builds as the copy.
        /// </summary>
        public async Task<ItemDto> CopyItem(long id)
        {
            return await _httpClient.Get<object, ItemDto>("CopyItem", new { id = id }).ConfigureAwait(false);
        }

        /// <summary>
        /// Posts the model and returns the server's bool.
        /// </summary>
        public async Task<bool> BulkDeleteOrSetInactiveItems(BulkDeleteItemsModel model)
        {
            var result = await _httpClient.Post<BulkDeleteItemsModel, bool>("BulkDeleteOrSetInactiveItems", model);
            return result;
        }

        /// <summary>
        /// Sets model.Rate to the sales price of the preferred level, or of level A when none is
        /// set. It picks that level's discount in this order: the price level's own discount, then
        /// the customer's percent, then the model's existing value.
        /// </summary>
        private void UpdateRateOffline(SellingItemModel model, decimal? customerDiscountPercent, CustomerPriceLevelModel customerPriceLevelModel)
        {
            // Level A is the default whenever no preferred level type is set on the model.
            var priceLevelType = PriceLevelType.PriceLevelA;
            if (model.AdditionalInfo.PreferredPriceLevelType.HasValue)
            {
                // The stored int is cast back to the enum. A value outside the four handled cases
                // leaves Rate and discounts unchanged, since the switch has no default.
                priceLevelType = (PriceLevelType)model.AdditionalInfo.PreferredPriceLevelType.Value;
            }

            switch (priceLevelType)
            {
                // Example: Discount null with a customer percent of 5 gives DiscountRateA 5.
                // Discount 8 gives 8 whatever the customer percent is. Both null keep the old
                // DiscountRateA.
                case PriceLevelType.PriceLevelA:
                    model.Rate = model.AdditionalInfo.SalesPriceA;
                    model.AdditionalInfo.DiscountRateA = customerPriceLevelModel?.Discount
                        ?? customerDiscountPercent
                        ?? model.AdditionalInfo.DiscountRateA;
                    break;
                case PriceLevelType.PriceLevelB:
                    model.Rate = model.AdditionalInfo.SalesPriceB;
                    model.AdditionalInfo.DiscountRateB = customerPriceLevelModel?.Discount
                        ?? customerDiscountPercent
                        ?? model.AdditionalInfo.DiscountRateB;
                    break;
                case PriceLevelType.PriceLevelC:
                    model.Rate = model.AdditionalInfo.SalesPriceC;
                    model.AdditionalInfo.DiscountRateC = customerPriceLevelModel?.Discount
                        ?? customerDiscountPercent
                        ?? model.AdditionalInfo.DiscountRateC;
                    break;
                case PriceLevelType.PriceLevelCustom:
                    // A missing custom price gives Rate 0 through GetValueOrDefault. The discount
                    // fallback order is the same as for the other levels.
                    model.Rate = model.AdditionalInfo.SalesPriceCustom.GetValueOrDefault();
                    model.AdditionalInfo.DiscountRateCustom = customerPriceLevelModel?.Discount
                        ?? customerDiscountPercent
                        ?? model.AdditionalInfo.DiscountRateCustom;
                    break;
            }
        }

        /// <summary>
        /// The damaged quantities recorded for the given count rows (and, when set, for one
        /// selling item).
        /// </summary>
        public async Task<IList<DamagedItemModel>> LoadDamagedItems(LoadDamagedItemsModel model)
        {
            // Posts the model and returns the reply's list as received.
            var result = await _httpClient.PostList<LoadDamagedItemsModel, DamagedItemModel>("LoadDamagedItems", model);
            return result.List;
        }

        /// <summary>
        /// The items the global item filter finds, as a workbook; the caller disposes the stream.
        /// </summary>
        public async Task<Stream> ExportToExcel(GlobalItemFilter filter)
        {
            // Posts the global item filter; the caller reads and disposes the returned stream.
            return await _httpClient.PostStream("ExportToExcel", filter);
        }

        /// <summary>
        /// Gives the chosen customers the price level based price of the items the item filter
        /// finds.
        /// </summary>
        public async Task<bool> AssignCustomerItemsPrice(BulkPriceUpdateFilter itemFilter, AssignCustomerItemsPriceFilter filter)
        {
            // The item filter and the customer filter go in one anonymous body under ItemFilter
            // and Filter.
            return await _httpClient.Post<object, bool>("AssignCustomerItemsPrice", new { ItemFilter = itemFilter, Filter = filter });
        }

        /// <summary>
        /// Gives the chosen customers a custom price of the items the item filter finds.
        /// </summary>
        public async Task<bool> AssignCustomerItemsCustomPrice(BulkPriceUpdateFilter itemFilter, AssignCustomerItemsPriceFilter filter)
        {
            // Same body as AssignCustomerItemsPrice, sent to "AssignCustomerItemsCustomPrice".
            return await _httpClient.Post<object, bool>("AssignCustomerItemsCustomPrice", new { ItemFilter = itemFilter, Filter = filter });
        }
    }
}
