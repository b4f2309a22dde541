/*
 * Wraps a remote scan log HTTP API for the client side. Each public method either builds a filter
 * or contract object, or forwards its arguments, and posts or gets it through one shared
 * HttpApiClient whose root segment is set to "ScanLog" in the constructor. Reads come in two
 * shapes: raw DTO lists returned as the server sent them, and the exception search, which merges
 * rows with identical attributes into one model with summed quantities. LoadByOrderAsync and
 * LoadScannedQtysAsync build on that merged search. Writes go through Map, which turns a
 * ScanItemModel into a SaveScanLogContract before the bulk save or the single exception save.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ScanLog;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.LotSerial;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Reports.ScanLog;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Remote.Services.Interfaces;
using OMS.Reports.DataSources.ScanLog;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ScanLog;

namespace OMS.Remote.Services.Item.ScanItems;

public class ScanLogService: ISearchService<ScanLogDto, ScanItemsFilterModel>, 
    ISearchService<ScanExceptionModel, ScanExceptionsFilterModel>, 
    ISearchService<SerializedInventoryDto, SerializedInventoryFilter>
{
    /// <summary>
    /// Every request in this class goes through this client, so the route prefix set in the
    /// constructor applies to all of them.
    /// </summary>
    private readonly HttpApiClient _httpClient;

    public ScanLogService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // This must run before any request is sent. The call changes the client instance that was
        // passed in, so every later call made through that instance uses the "ScanLog" root.
        _httpClient.SetRootSegments("ScanLog");
    }
    
    #region Get
    
    /// <summary>
    /// Copies the returned list into a new list so the result does not depend on the response
    /// object's collection.
    /// </summary>
    public async Task<IList<ScanLogDto>> Search(ScanItemsFilterModel filter)
    {
        var logs = await _httpClient.PostList<ScanItemsFilterModel, ScanLogDto>("Search", filter);
        return logs.List.ToList();
    }

    /// <summary>
    /// Asks for every exception log of the order in one page by setting Take to int.MaxValue. The
    /// result comes from the merging Search overload, so rows with identical attributes arrive
    /// already combined.
    /// </summary>
    public async Task<IList<ScanExceptionModel>> LoadByOrderAsync(long orderId, BusinessObjectType orderType)
    {
        var filter = new ScanExceptionsFilterModel
        {
            OrderId = orderId,
            OrderType = orderType,
            Skip = 0,
            Take = int.MaxValue
        };
        
        return await Search(filter);
    }

    /// <summary>
    /// Builds one entry per location and pallet pair for a single item on an order, with the summed
    /// scanned quantity in the label. Logs with no Item are dropped, because a null id never equals
    /// itemId. For example, two logs at location "A1" with no pallet and quantities 2 and 3 become
    /// one entry: id of A1, text "A1" followed by 5 formatted with QtyShortStringFormat in
    /// parentheses, and qty 5.
    /// </summary>
    public async Task<IList<NameQtyDto>> LoadScannedQtysAsync(long orderId, BusinessObjectType orderType, long itemId)
    {
        var logs = await LoadByOrderAsync(orderId, orderType);

        return logs
            .Where(x => x.Item?.Id == itemId)
            .GroupBy(x => new
            {
                LocationId = x.Location?.Id, 
                LocationName = x.Location?.Name, 
                x.PalletId, 
                x.PalletName
            })
            .Select(x =>
            {
                var locationId = x.Key.LocationId;
                var locationName = x.Key.LocationName;
                var palletId = x.Key.PalletId;
                var palletName = x.Key.PalletName;
                var qty = x.Sum(l => l.ScannedQty);
                
                // The location is checked before the pallet. A log with a pallet but no location
                // is therefore still labelled "No location", and such groups with different
                // pallets give separate entries with the same text.
                if (!locationId.HasValue)
                {
                    return new NameQtyDto(null, $"No location ({string.Format(RoundConstants.QtyShortStringFormat, qty)})", BusinessObjectType.ItemReceiptScan, qty);
                }

                // Without a pallet, the label shows only the location name.
                if (!palletId.HasValue)
                {
                    return new NameQtyDto(locationId, $"{locationName} ({string.Format(RoundConstants.QtyShortStringFormat, qty)})", BusinessObjectType.ItemReceiptScan, qty);    
                }
                
                return new NameQtyDto(locationId, $"{locationName}/{palletName} ({string.Format(RoundConstants.QtyShortStringFormat, qty)})", BusinessObjectType.ItemReceiptScan, qty);
            })
            .ToList();
    }

    /// <summary>
    /// Merges exception rows that match on every field in the key into one ScanExceptionModel. Id,
    /// CreateDate, the quantities, SerialNumber and CustomDictionaries are not in the key, so rows
    /// that differ only in those fields collapse together. For example, three otherwise equal rows,
    /// each with ScannedQty 1 and its own serial number, become one model with ScannedQty 3,
    /// TotalUnits 3 and three serial numbers.
    /// </summary>
    public async Task<IList<ScanExceptionModel>> Search(ScanExceptionsFilterModel filter)
    {
        var logs = await _httpClient.PostList<ScanExceptionsFilterModel, ScanExceptionDto>("SearchExceptions", filter);

        var result = logs.List
            .GroupBy(x => new
            {
                x.ItemId, 
                x.EntityId, 
                x.EntityType,
                x.ItemDescription, 
                x.UnitOfMeasure, 
                x.CasePack, 
                x.QtyCasePack, 
                x.PiecesPerUnit, 
                x.CasePerPallet, 
                x.NumberOfPallets,
                x.LocationId, 
                x.SearchTerm, 
                x.ExceptionLog, 
                x.SecondaryLog, 
                x.ImageId, 
                x.Type, 
                x.Status, 
                x.ActionType,
                x.User, 
                x.PalletId, 
                x.PalletName, 
                x.PalletToId, 
                x.PalletToName,
                x.ManufacturerPartNumber,
                x.Length,
                x.Width,
                x.Height,
                x.ItemWeight,
                x.LotNumber,
                x.ExpirationDate
            })
            .Select(group => new ScanExceptionModel
            {
                Ids = group.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                CreateDate = group.First().CreateDate,
                ScannedQty = group.Sum(x => x.ScannedQty),
                LooseQty = group.Sum(x => x.LooseQty ?? 0),
                TotalUnits = group.Sum(x => x.ScannedQty),
                SerialNumbers = group.Where(x => !string.IsNullOrEmpty(x.SerialNumber)).Select(x => x.SerialNumber).ToList(),
                Logs = group.ToList(),

                ItemId = group.Key.ItemId,
                EntityId = group.Key.EntityId,
                EntityType = group.Key.EntityType,
                Item = group.FirstOrDefault(x => x.Item?.Id == group.Key.ItemId)?.Item,
                ItemDescription = group.Key.ItemDescription,
                UnitOfMeasure = group.Key.UnitOfMeasure,
                CasePack = group.Key.CasePack,
                QtyCasePack = group.Key.QtyCasePack,
                PiecesPerUnit = group.Key.PiecesPerUnit,
                CasePerPallet = group.Key.CasePerPallet,
                NumberOfPallets = group.Key.NumberOfPallets,
                LocationId = group.Key.LocationId,
                Location = group.FirstOrDefault(x => x.Location?.Id == group.Key.LocationId)?.Location,
                SearchTerm = group.Key.SearchTerm,
                ExceptionLog = group.Key.ExceptionLog,
                SecondaryLog = group.Key.SecondaryLog,
                ImageId = group.Key.ImageId,
                Type = group.Key.Type,
                Status = group.Key.Status,
                ActionType = group.Key.ActionType,
                User = group.Key.User,
                CustomDictionaries = group.SelectMany(x => x.CustomDictionaries ?? []).ToList(),
                PalletId = group.Key.PalletId,
                PalletName = group.Key.PalletName,
                PalletToId = group.Key.PalletToId,
                PalletToName = group.Key.PalletToName,
                ManufacturerPartNumber = group.Key.ManufacturerPartNumber,
                Length = group.Key.Length,
                Width = group.Key.Width,
                Height = group.Key.Height,
                ItemWeight = group.Key.ItemWeight,
                LotNumber = group.Key.LotNumber,
                ExpirationDate = group.Key.ExpirationDate
            })
            .ToList();

        return result;
    }

    /// <summary>
    /// Unlike Search, this returns the raw, unmerged DTOs, narrowed to the single order item given
    /// by the key.
    /// </summary>
    public async Task<IList<ScanExceptionDto>> LoadByOrderItemAsync(OrderItemEntityKey order)
    {
        var filter = new ScanExceptionsFilterModel
        {
            OrderId = order.OrderId,
            OrderType = order.OrderType,
            EntityIds = [order.OrderItemId],
            EntityType = order.OrderItemType,
            Skip = 0,
            Take = int.MaxValue
        };
        
        var logs = await _httpClient.PostList<ScanExceptionsFilterModel, ScanExceptionDto>("SearchExceptions", filter);

        return logs.List;
    }
    
    #endregion

    /// <summary>
    /// Sets the status on the caller's model before saving it, so the caller sees the change
    /// afterwards. It returns true unconditionally. A failure in the bulk save shows up only as an
    /// exception.
    /// </summary>
    public async Task<bool> Save(ScanItemModel model, ScanLogExceptionStatus status)
    {
        model.Status = status;
        await Save([model]);
        return true;
    }

    /// <summary>
    /// Maps each model and sends them all in one BulkSave request, then returns the list of ids
    /// from the response. An empty input still sends a request with an empty list.
    /// </summary>
    public async Task<IList<long>> Save(IList<ScanItemModel> models)
    {
        var contracts = new List<SaveScanLogContract>();

        foreach (var model in models)
        {
            var contract = Map(model);
            contracts.Add(contract);
        }

        var result = await _httpClient.PostList<IList<SaveScanLogContract>, long>("BulkSave", contracts);

        return result.List;
    }

    /// <summary>
    /// Records the action taken on the saved scan logs for the order (the action log of the
    /// logs).
    /// </summary>
    public async Task<bool> Log(IList<long> scanLogIds, ScanLogActionType actionType, BusinessObjectType orderType, long orderId)
    {
        // The route comes from nameof(Log), so renaming this method also changes the endpoint it
        // calls.
        return await _httpClient.Post<object, bool>(nameof(Log), new
        {
            ScanLogIds = scanLogIds,
            ActionType = actionType,
            OrderType = orderType,
            OrderId = orderId
        });
    }

    /// <summary>
    /// Packages the draft DTOs together with their order and order item identifiers into one
    /// SaveDraft request.
    /// </summary>
    public async Task<bool> SaveDraft(
        IList<ScanExceptionDto> models,
        long orderId, 
        BusinessObjectType orderType,
        IList<long> orderItemIds,
        BusinessObjectType orderItemType)
    {
        var contract = new SaveLogsDraftContract
        {
            Models = models,
            OrderId = orderId,
            OrderType = orderType,
            OrderItemIds = orderItemIds,
            OrderItemType = orderItemType
        };

        return await _httpClient.Post<SaveLogsDraftContract, bool>("SaveDraft", contract);
    }

    /// <summary>
    /// Sends a single log through "Save" rather than BulkSave, always as a new exception.
    /// </summary>
    public async Task<bool> SaveException(ScanItemModel model, long orderId, BusinessObjectType orderType)
    {
        var contract = Map(model);

        // These values override whatever Map copied. Type and status are forced to Exception and
        // New, whatever model.Status holds.
        contract.Type = ScanLogType.Exception;
        contract.Status = ScanLogExceptionStatus.New;
        // Map does not copy ExceptionLog or SecondaryLog, so only this path sends them.
        contract.ExceptionLog = model.ExceptionLog;
        contract.SecondaryLog = model.SecondaryLog;
        contract.SearchTerm = model.SearchTerm;
        // The order id and type come from the parameters and replace the model's own values.
        contract.OrderId = orderId;
        contract.OrderType = orderType;
        
        var result = await _httpClient
            .Post<SaveScanLogContract, bool>("Save", contract);

        return result;
    }

    public async Task<bool> Update(
        IList<ScanExceptionDto> logs, 
        bool overrideItemDescription = false,
        bool skipUnitOfMeasure = false,
        bool includePostDateUpdate = true,
        bool skipRecalculation = false
        )
    {
        // Passes the flags through as they are. The defaults keep the post date update on and
        // leave description override, unit of measure skipping and recalculation skipping off.
        var contract = new UpdateScanLogStatusContract
        {
            Logs = logs,
            OverrideItemDescription = overrideItemDescription,
            SkipUnitOfMeasure = skipUnitOfMeasure,
            IncludePostDateUpdate = includePostDateUpdate,
            SkipRecalculation = skipRecalculation,
        };

        var result = await _httpClient
            .Post<UpdateScanLogStatusContract, bool>("Update", contract);

        return result;
    }

    public async Task<bool> DeleteById(long id)
    {
        // Wraps the single id in an IdModel so the request body is an object, not a bare number.
        var result = await _httpClient
            .Post<IdModel, bool>("DeleteById", new IdModel { Id = id });

        return result;
    }
    
    public async Task<bool> DeleteByIds(long[] ids)
    {
        // Sends every id in one request instead of one DeleteById call per id.
        return await _httpClient.Post<IdsModel, bool>("DeleteByIds", new IdsModel() { Ids = ids });
    }
    
    public async Task<bool> ResetLogs(long orderId, BusinessObjectType orderType)
    {
        // Identifies the logs to reset only by order id and type. No log ids are sent.
        var contract = new ResetScanLogsContract
        {
            OrderId = orderId,
            OrderType = orderType
        };

        var result = await _httpClient
            .Post<ResetScanLogsContract, bool>("ResetLogs", contract);

        return result;
    }

    public async Task<LastScanLogInfoDto> LoadLastInfoByUpc(BusinessObjectType orderType, long orderId, long? itemId, string? upc = null)
    {
        // Sent as a GET, with the anonymous object supplying the arguments. itemId and upc may be
        // null.
        var result = await _httpClient.Get<object, LastScanLogInfoDto>("LoadLastInfoByUpc",new { orderType, orderId, itemId, upc });

        return result;
    }

    public async Task<ScanLogDataSourceRow> CreateScanLogDataSource(List<ScanExceptionDto> items, bool isVendorMode)
    {
        var request = new ScanLogReportRequestModel
        {
            Items = items,
            IsVendorMode = isVendorMode
        };
        
        // Sends the already loaded DTOs plus the vendor mode flag and returns one data source row
        // built by the server.
        var result = await _httpClient
            .Post<ScanLogReportRequestModel, ScanLogDataSourceRow>("CreateScanLogDataSource", request);

        return result;
    }

    public async Task<Stream> CreateScanLogReport(ScanExceptionsFilterModel filter)
    {
        // Posts the filter and returns the response body as a stream.
        var result = await _httpClient.PostStream("CreateScanLogReport", filter);
        return result;
    }

    public Task<bool> SerializePickOrderItemsAsync(long pickOrderItemId)
    {
        // Wraps the single id in a one-element list and reuses the list overload, so both
        // overloads hit the same endpoint.
        return SerializePickOrderItemsAsync([pickOrderItemId]);
    }
    
    public Task<bool> SerializePickOrderItemsAsync(IList<long> pickOrderItemIds)
    {
        return _httpClient.Post<IList<long>, bool>("SerializePickOrderItems", pickOrderItemIds);
    }
    
    public async Task<bool> IsSerialUniqueAsync(long pickOrderItemId, string serialNumber)
    {
        // Sends a GET with the pick order item id and the serial number as arguments and returns
        // the boolean answer.
        var result = await _httpClient.Get<object, bool>("IsSerialUnique", new { pickOrderItemId, serialNumber });
        return result;
    }
    
    public async Task<NameDto?> GetOrderBySerialNumberAsync(string serialNumber)
    {
        // The result is nullable, so callers must handle the case where no order is returned for
        // the serial number.
        var result = await _httpClient.Get<object, NameDto?>("GetOrderBySerialNumber", new { serialNumber });
        return result;
    }

    public async Task<bool> UnlinkSerialNumberAsync(string serialNumber)
    {
        var result = await _httpClient.Post<UnlinkSerialNumberDto, bool>("UnlinkSerialNumber", new UnlinkSerialNumberDto() { SerialNumber = serialNumber });
        return result;
    }

    /// <summary>
    /// Turns a ScanItemModel into the save contract. A null ScannedQty becomes 0. Location and unit
    /// of measure are sent only by their ids. Type, ExceptionLog and SecondaryLog are not set here.
    /// </summary>
    private SaveScanLogContract Map(ScanItemModel model)
    {
        var contract = new SaveScanLogContract
        {
            Id = model.Id,
            ItemId = model.ItemId,
            EntityId = model.EntityId,
            EntityType = model.EntityType,
            ScannedQty = model.ScannedQty ?? 0,
            CasePack = model.CasePack,
            QtyCasePack = model.QtyCasePack,
            CasePerPallet = model.CasePerPallet,
            NumberOfPallets = model.NumberOfPallets,
            SearchTerm = model.SearchTerm,
            InventoryLocationId = model.Location?.Id,
            ImageId = model.ImageId,
            OrderType = model.OrderType,
            OrderId = model.OrderId,
            LooseQty = model.LooseQty,
            SetAsDefaultLocation = model.SetAsDefaultLocation,
            PalletId = model.PalletId,
            PalletToId = model.PalletToId,
            UnitOfMeasureId = model.UnitOfMeasure?.Id,
            LotNumber = model.LotNumber,
            SerialNumber = model.SerialNumber,
            ExpirationDate = model.ExpirationDate,
            Status = model.Status,
            Action = model.Action,
            CustomDictionaries = new List<CustomDictionaryOrderValueModel>()
        };
        
        // The contract always gets a list, which holds zero or one dictionary value depending on
        // whether the model has one.
        if (model.CustomDictionary != null)
        {
            contract.CustomDictionaries.Add(model.CustomDictionary);
        }

        return contract;
    }

    public async Task<IList<SerializedInventoryDto>> Search(SerializedInventoryFilter filter)
    {
        // Returns the response list directly, without the merging done for exception searches.
        var response = await _httpClient.PostList<SerializedInventoryFilter, SerializedInventoryDto>("LoadSerializedInventories", filter);
        return response.List;
    }

    public Task<bool> ReplaceSerialNumbersAsync(IList<ReplaceSerialNumberDto> models)
    {
        // An empty list returns false without sending any request, so false can mean "nothing to
        // do" as well as a server-side result.
        if (models.Count == 0)
        {
            return Task.FromResult(false);
        }

        return _httpClient.Post<IList<ReplaceSerialNumberDto>, bool>("ReplaceSerialNumbers", models);
    }
    
    public async Task<bool> UnResolveAsync(long orderId, BusinessObjectType orderType, IList<long> scanLogIds)
    {
        // Sends the chosen log ids together with their order to the "UnResolve" endpoint.
        var contract = new UnResolveLogsContract
        {
            OrderId = orderId,
            OrderType = orderType,
            ScanLogIds = scanLogIds
        };

        var result = await _httpClient.Post<UnResolveLogsContract, bool>("UnResolve", contract);
        return result;
    }
}
