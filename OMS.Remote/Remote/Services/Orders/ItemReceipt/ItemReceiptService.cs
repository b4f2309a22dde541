/*
 * Client-side service that calls the remote ItemReceipt API over HTTP. It searches, loads,
 * creates, saves, updates, converts and deletes item receipts, and also handles scan logs,
 * unit-of-measure conversion and several lookups. Each method builds a request model, sends it
 * through the injected HttpApiClient under the root set in the constructor, and converts returned
 * DTOs into client models with the injected mappers. Receipts are mapped in two steps: the receipt
 * mapper handles the header, then the item mapper handles each line. Some methods wrap others:
 * Save(model) runs the full Save as a draft, GetShortItemReceiptById reuses LoadShortItemReceipts,
 * and ConvertToDraft(id) converts and then reloads through Get.
 */
using Flurl.Http;
using OMS.Core.Base;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.RecentTransaction;
using OMS.Models.Shared;
using OMS.Models.Shared.Actions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.ItemReceipt.CreateNewItemReceiptItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.OrderAllocationInfo.Params;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.TransferOrder;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Server.ApiResponse.Shared.Models.ItemReceipt;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.ItemReceipt;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Orders.ItemReceipt
{
    /// <summary>
    /// Implements the receipt search contract with ItemReceiptFilter and the order allocation
    /// contract; every member is asynchronous, and the class holds no state besides the injected
    /// mappers and HTTP client.
    /// </summary>
    public class ItemReceiptService
        : ISearchService<ItemReceiptListItemModel, ItemReceiptFilter>,
        IOrderAllocationService
    {
        /// <summary>
        /// Converts receipt lines both ways: server DTOs become ItemReceiptItemModel when reading,
        /// and models become DTOs for the CanReceive, Save, CanUseKeepPOOpen and Update requests.
        /// </summary>
        private readonly ItemReceiptItemMapper _itemReceiptItemMapper;
        /// <summary>
        /// Converts receipt headers, list rows, scan models and the InitNew parameter between
        /// client models and server contracts.
        /// </summary>
        private readonly ItemReceiptMapper _itemReceiptMapper;
        private readonly RecentTransactionMapper _recentTransactionMapper;
        /// <summary>
        /// Used only by Update, to turn each client note into the form sent to the server.
        /// </summary>
        private readonly OrderNoteMapper _orderNoteMapper;
        private readonly HttpApiClient _httpClient;

        public ItemReceiptService(ItemReceiptItemMapper itemReceiptItemMapper,
            ItemReceiptMapper itemReceiptMapper,
            RecentTransactionMapper recentTransactionMapper,
            OrderNoteMapper orderNoteMapper,
            HttpApiClient httpClient)
        {
            _itemReceiptItemMapper = itemReceiptItemMapper;
            _itemReceiptMapper = itemReceiptMapper;
            _recentTransactionMapper = recentTransactionMapper;
            _httpClient = httpClient;
            _orderNoteMapper = orderNoteMapper;
            // Every request below names only its action, such as "Search" or "Save", so this root
            // must be in place before the first call; it is set once here, on the client instance
            // passed in.
            _httpClient.SetRootSegments("ItemReceipt");
        }

        public async Task<IList<NumberDto>> LoadRelatedShipOrders(IList<long> purchaseOrderItemIds, IList<long> transferOrderItemIds)
        {
            // Both id lists travel in one request, so purchase order lines and transfer order
            // lines are looked up together; the numbers come back without mapping.
            var response = await _httpClient.PostList<LoadItemReceiptRelatedShipOrdersModel, NumberDto>("LoadRelatedShipOrders", new LoadItemReceiptRelatedShipOrdersModel()
            {
                PurchaseOrderItemIds = purchaseOrderItemIds,
                TransferOrderItemIds = transferOrderItemIds
            });

            return response.List.ToList();
        }


        /// <summary>
        /// Sends the receipt's quantities per item (number, quantity, location) for the receipt
        /// with the given id.
        /// </summary>
        public async Task<bool> UploadItemReceiptUom<T>(long? id, IList<T> items)
        {
            // T is left open, so the request carries whatever line type the caller uses, and the
            // server's bool is returned as is.
            return await _httpClient.Post<UploadItemReceiptUomModel<T>, bool>("UploadItemReceiptUom", new UploadItemReceiptUomModel<T>
            {
                Id = id,
                Items = items
            });
        }

        public async Task<IList<ItemReceiptListItemModel>> Search(ItemReceiptFilter filter)
        {
            var response = await _httpClient.PostList<ItemReceiptFilter, ItemReceiptListItemDto>("Search", filter);
            // Each DTO is converted by the receipt mapper, so callers get list models rather than
            // server types.
            return response.List.Select(_itemReceiptMapper.Map).ToList();
        }

        public async Task<ItemReceiptCounters> LoadCounters(ItemReceiptFilter filter)
        {
            // Takes the same filter type as Search, and the counters object is returned without
            // mapping.
            return await _httpClient.Post<ItemReceiptFilter, ItemReceiptCounters>("LoadCounters", filter);
        }

        public async Task<ItemReceiptModel> Get(long id, OrderLoadType loadType = OrderLoadType.Default)
        {
            // The id and load type go as query values of a GET; OrderLoadType.Default is used
            // unless the caller asks for another.
            var itemReceipt = await _httpClient.Get<object, ItemReceiptDto>("Get", new { id = id, loadType = loadType });
            var itemReceiptModels = _itemReceiptMapper.Map(itemReceipt);
            // Lines are mapped after the header and replace whatever Items the header mapping
            // left, so each line passes through the item mapper.
            itemReceiptModels.Items = itemReceipt.Items.Select(_itemReceiptItemMapper.Map).ToList();
            return itemReceiptModels;
        }

        /// <summary>
        /// Sends the same SaveItemReceiptModel shape that Save builds, but without NeedBill,
        /// IsDraft or an attention user; the server's verdict comes back as
        /// CanReceiveItemReceiptModel.
        /// </summary>
        public async Task<CanReceiveItemReceiptModel> CanReceive(ItemReceiptModel model, IList<ItemReceiptItemModel> items,
            bool saveWithAttention = false,
            DateTime? confirmedReceiveDate = null,
            string confirmedExtraReceiptReason = null)
        {
            // linkItemsToVendor is passed as false, so this check never asks for the items to be
            // linked to the vendor.
            var parameter = new SaveItemReceiptModel()
            {
                ItemReceipt = _itemReceiptMapper.Map(model, false),
                Items = _itemReceiptItemMapper.Map(items).ToList(),
                VendorCreditIds = model.InitVendorCreditIds,
                Actions = model.Actions,
                NeedSaveWithAttention = saveWithAttention,
                ConfirmedReceiveDate = confirmedReceiveDate,
                ConfirmedExtraReceiptReason = confirmedExtraReceiptReason
            };

            return await _httpClient.Post<SaveItemReceiptModel, CanReceiveItemReceiptModel>("CanReceive", parameter);
        }

        public async Task<bool> CanUseKeepPOOpen(IList<ItemReceiptItemModel> items)
        {
            // Each line model is converted to its DTO before sending, and the server's bool tells
            // whether KeepPOOpen may be used for these lines.
            var parameter = items.Select(_itemReceiptItemMapper.Map).ToList();
            return await _httpClient.Post<IList<ItemReceiptItemDto>, bool>("CanUseKeepPOOpen", parameter);
        }

        /// <summary>
        /// Builds one SaveItemReceiptModel from the receipt, its lines and the flags, posts it, and
        /// returns the saved receipt with the server's errors, message, status and response action.
        /// The optional arguments default to no vendor linking, no attention user and no confirmed
        /// date or reason.
        /// </summary>
        public async Task<ApiActionResponseModel<ItemReceiptModel, SaveItemReceiptResponseModel>> Save(
            ItemReceiptModel model, IList<ItemReceiptItemModel> items,
            bool needBill, bool isDraft,
            bool saveWithAttention,
            bool linkItemsToVendor = false,
            long? selectedAttentionUserId = null,
            DateTime? confirmedReceiveDate = null,
            string confirmedExtraReceiptReason = null)
        {
            var parameters = new SaveItemReceiptModel()
            {
                ItemReceipt = _itemReceiptMapper.Map(model, linkItemsToVendor),
                // разгрузить объекты перед отправкой, чтобы устменьшить размер запроса
                Items = _itemReceiptItemMapper.Map(items).ToList(),
                NeedBill = needBill,
                IsDraft = isDraft,
                NeedSaveWithAttention = saveWithAttention,
                NotifyUserBecauseOfAttentionId = selectedAttentionUserId,
                VendorCreditIds = model.InitVendorCreditIds,
                Actions = model.Actions,
                ConfirmedReceiveDate = confirmedReceiveDate,
                ConfirmedExtraReceiptReason = confirmedExtraReceiptReason
            };

            // This Post overload yields the receipt DTO as Model and the extra save details as
            // ResponseAction.
            var response = await _httpClient.Post<SaveItemReceiptModel, ItemReceiptDto, SaveItemReceiptResponseModel>("Save", parameters);

            // The returned receipt is built from the server's copy, not from the model passed in.
            var newModel = _itemReceiptMapper.Map(response.Model);

            // The null-conditional check covers both a missing Model and a Model without lines, so
            // an answer with no data skips line mapping.
            if (response.Model?.Items != null)
            {
                model.Items = response.Model.Items.Select(_itemReceiptItemMapper.Map).ToList();
            }

            // The status fields are copied one by one so callers get a result typed with
            // ItemReceiptModel instead of the DTO.
            var result = new ApiActionResponseModel<ItemReceiptModel, SaveItemReceiptResponseModel>
            {
                Model = newModel,
                Errors = response.Errors,
                Message = response.Message,
                ResponseAction = response.ResponseAction,
                Status = response.Status
            };

            return result;
        }



        /// <summary>
        /// Saves only the id, payment term, reference number and addresses; other fields of the
        /// receipt are not sent.
        /// </summary>
        /// <summary>
        /// Saves the receipt with its own lines as a draft. Response is the server's answer, its
        /// State telling whether the save succeeded.
        /// </summary>
        public async Task<SaveItemReceiptDraftResult> Save(ItemReceiptModel model)
        {
            // Runs the full Save with needBill false, isDraft true and saveWithAttention false,
            // leaving vendor linking off. A null Items is replaced by an empty list so line
            // mapping has something to enumerate.
            var result = await Save(model, model.Items ?? new List<ItemReceiptItemModel>(), false, true, false);
            // A missing ResponseAction is replaced by a new one so State can always be set below.
            var response = result.ResponseAction ?? new SaveItemReceiptResponseModel();

            // The state is Failed when any error came back or ErrorMessage is non-empty. With
            // Errors null, null > 0 is false, so Errors null and ErrorMessage "" give Success; a
            // single entry in Errors gives Failed.
            response.State = result.Errors?.Count > 0 || !string.IsNullOrEmpty(response.ErrorMessage)
                ? SaveItemReceiptResponseModel.SaveItemReceiptResponseState.Failed
                : SaveItemReceiptResponseModel.SaveItemReceiptResponseState.Success;

            return new SaveItemReceiptDraftResult
            {
                Model = result.Model,
                Response = response
            };
        }

        /// <summary>
        /// Creates the receipts for the goods an assembly order produces and returns them.
        /// </summary>
        public async Task<IList<ItemReceiptModel>> CreateFromAssemblyOrder(ItemReceiptCreateFromAssemblyOrderRequestModel request)
        {
            var response = await _httpClient.PostList<ItemReceiptCreateFromAssemblyOrderRequestModel, ItemReceiptDto>("CreateFromAssemblyOrder", request);

            return response.List.Select(x => _itemReceiptMapper.Map(x)).ToList();
        }

        /// <summary>
        /// The short info of one receipt; Val is null when there is none.
        /// </summary>
        public async Task<ValueResult<ShortItemReceiptInfoDto>> GetShortItemReceiptById(long id)
        {
            // Reuses the batch lookup with a one-element list instead of a separate endpoint.
            var list = await LoadShortItemReceipts(new List<long> { id });

            // A null list and an empty one both give a null Val, through ?. and FirstOrDefault.
            return new ValueResult<ShortItemReceiptInfoDto> { Val = list?.FirstOrDefault() };
        }

        public async Task<bool> SaveShort(ItemReceiptModel itemReceipt)
        {
            // Only these three values and the addresses are sent; a null PaymentTerm sends a null
            // PaymentTermId.
            var parameters = new SaveShortItemReceiptModel()
            {
                Id = itemReceipt.Id,
                PaymentTermId = itemReceipt.PaymentTerm?.Id,
                ReferenceNumber = itemReceipt.ReferenceNumber
            };

            // The address list is always created, so the server receives zero, one or two
            // addresses: shipping first, then billing, each only when present.
            parameters.OrderAddresses = new List<Shared.Common.Models.Address.OrderAddressDto>();

            if (itemReceipt.OrderShippingAddress != null)
            {
                parameters.OrderAddresses.Add(itemReceipt.OrderShippingAddress);
            }

            if (itemReceipt.OrderBillingAddress != null)
            {
                parameters.OrderAddresses.Add(itemReceipt.OrderBillingAddress);
            }

            return await _httpClient.Post<SaveShortItemReceiptModel, bool>("SaveShort", parameters);
        }

        public async Task<bool> BulkSaveScanLogAsync(BulkItemReceiptScanModel model, bool processed, bool exception)
        {
            // The mapper builds the contract first, and the two flags are set afterwards, so the
            // caller's values override anything the mapping set.
            var contract = _itemReceiptMapper.Map(model);
            contract.Processed = processed;
            contract.Exception = exception;
            return await _httpClient.Post<BulkItemReceiptScanContract, bool>("BulkSaveScanLog", contract);
        }

        public async Task<bool> SaveScanLogAsync(ItemReceiptScanModel model, bool processed, bool exception)
        {
            // Same order as in BulkSaveScanLogAsync, but for a single scan instead of a batch.
            var contract = _itemReceiptMapper.Map(model);
            contract.Processed = processed;
            contract.Exception = exception;
            return await _httpClient.Post<ItemReceiptScanContract, bool>("SaveScanLog", contract);
        }

        public async Task<bool> AddLogsToReceiptAsync(IList<long> scanLogIds, long itemReceiptId)
        {
            // Pairs the existing receipt id with the scan log ids to attach, and the server's bool
            // is the only result.
            var contract = new InitNewReceiptByScanLogsParamContract()
            {
                ItemReceiptId = itemReceiptId,
                ScanLogIds = scanLogIds
            };
            return await _httpClient.Post<InitNewReceiptByScanLogsParamContract, bool>("AddLogsToReceipt", contract);
        }

        public async Task<RelatedTransactionInfoModel> LoadRelatedTransactionInfo(long id)
        {
            var response = await _httpClient.Get<object, RelatedTransactionInfoDto>("LoadRelatedTransactionInfo", new { id = id });
            // The server's DTO is converted by the recent transaction mapper.
            return _recentTransactionMapper.Map(response);
        }

        public async Task<UomItemReceiptLineItem> ConvertMeasures(UomItemReceiptLineItem measure, UomObject fromMeasure)
        {
            // Only the unit id is copied into a fresh UomObject, so no other field of fromMeasure
            // goes into the request; the converted line comes back with the input's type.
            var param = new ConvertUomParameter<UomItemReceiptLineItem>()
            {
                Object = measure,
                FromMeasure = new UomObject() { UnitOfMeasureId = fromMeasure.UnitOfMeasureId },
            };
            return await _httpClient.Post<ConvertUomParameter<UomItemReceiptLineItem>, UomItemReceiptLineItem>("ConvertMeasures", param);
        }

        public async Task<ItemReceiptModel> InitNew(ItemReceiptParamModel param)
        {
            // MapParam turns the client parameters into the server contract.
            var p = _itemReceiptMapper.MapParam(param);
            var itemReceipt = await _httpClient.Post<InitNewReceiptParamContract, ItemReceiptDto>("InitNew", p);

            // The reply is mapped the same way as in Get: the header first, then each line through
            // the item mapper.
            var itemReceiptModels = _itemReceiptMapper.Map(itemReceipt);
            itemReceiptModels.Items = itemReceipt.Items.Select(_itemReceiptItemMapper.Map).ToList();

            return itemReceiptModels;
        }

        public async  Task<IList<ConnectedObjectDto>> LoadConnectedObjectsByPurchaseOrderItem(IList<long> poItems)
        {
            var response =  await _httpClient.PostList<LoadConnectedObjectsModel, ConnectedObjectDto>("LoadConnectedObjectsByPurchaseOrderItems", new LoadConnectedObjectsModel()
            {
                Ids = poItems
            });

            // The connected objects are returned as the server's DTOs, with no mapping.
            return response.List.ToList();
        }

        public async Task<IList<OrderAllocationInfoGroupDto>> LoadOrderAllocationInfo(LoadOrderAllocationInfoParam param)
        {
            // The parameter is sent as given, and the allocation groups come back unmapped.
            var response = await _httpClient.PostList<LoadOrderAllocationInfoParam, OrderAllocationInfoGroupDto>("LoadOrderAllocationInfo", param);
            return response.List.ToList();
        }

        public async Task<bool> Delete(long id, string reason = null)
        {
            // The id and an optional reason travel together in a ReasonModel, the same shape
            // ConvertToDraft uses.
            return await _httpClient.Post<ReasonModel, bool>("Delete", new ReasonModel { Id = id, Reason = reason });
        }

        /// <summary>
        /// Converts the receipt to a draft; the response carries the draft as the server now holds
        /// it, or no data when the conversion failed.
        /// </summary>
        public async Task<ConvertToDraftResponse> ConvertToDraft(long id)
        {
            // The explicit null matters. ConvertToDraft(id) alone would resolve to this
            // one-argument overload and call itself, while passing the reason selects the overload
            // that posts to the server.
            var converted = await ConvertToDraft(id, null);

            // The receipt is fetched again with Get and the default load type only after a
            // successful conversion, which costs a second request; on failure DynamicResponse
            // stays null.
            return new ConvertToDraftResponse
            {
                DynamicResponse = converted ? new DynamicResponseModel { DataObject = await Get(id) } : null
            };
        }

        public async Task<bool> ConvertToDraft(long id, string reason = null)
        {
            return await _httpClient.Post<ReasonModel, bool>("ConvertToDraft", new ReasonModel() { Id = id, Reason = reason });
        }

        public async Task<ItemReceiptDeleteInfo> LoadDeleteInfo(long id)
        {
            return await _httpClient.Get<object, ItemReceiptDeleteInfo>("LoadDeleteInfo", new { id = id });
        }

        public async Task<IList<ShortItemReceiptInfoDto>> LoadShortItemReceipts(IList<long> ids)
        {
            var response = await _httpClient.PostList<IdsModel, ShortItemReceiptInfoDto>("LoadShortItemReceipts", new IdsModel { Ids = ids });
            return response.List;
        }

        public async Task<IList<DraftItemReceiptShortInfo>> LoadDraftIdByPurchaseOrder(IList<long> ids)
        {
            // The purchase order ids are wrapped in IdsModel, and the draft info comes back
            // unmapped.
            var response = await _httpClient.PostList<object, DraftItemReceiptShortInfo>("LoadDraftIdByPurchaseOrder", new IdsModel { Ids = ids });
            return response.List.ToList();
        }

        public async Task<IList<ItemReceiptItemCountersDto>> GetItemReceiptItemCounter(IList<long> purchaseOrderids)
        {
            // Unlike GetItemReceiptItemCounters, the bare id list is the whole request body and no
            // sign is sent.
            var response = await _httpClient.PostList<object, ItemReceiptItemCountersDto>("GetItemReceiptItemCounter", purchaseOrderids);
            return response.List.ToList();
        }

        /// <summary>
        /// Sends only the fields listed below, not the whole receipt, and returns the long the
        /// server answers with.
        /// </summary>
        public async Task<long> Update(ItemReceiptModel model, IList<ItemReceiptItemModel> items, bool linkItemsToVendor)
        {
            // Both checks run before anything is sent, so a receipt without Id or VendorId fails
            // here with InvalidOperationException and never reaches the server.
            if (!model.Id.HasValue)
            {
                throw new InvalidOperationException("Receipt Id is null. Unable to preform update ");
            }

            if (!model.VendorId.HasValue)
            {
                throw new InvalidOperationException("Receipt VendorId is null. Unable to preform update ");
            }

            var parameters = new UpdateItemReceiptModel
            {
                ReceiptId = model.Id.Value,
                VendorId = model.VendorId.Value,
                ReferenceNumber = model.ReferenceNumber,
                TermsAndConditions = model.TermsAndConditions,
                Brands = model.Brands,
                Categories = model.Categories,
                Notes = model.Notes?.Select(x =>
                {
                    // Each note is mapped one by one; a null Notes stays null rather than becoming
                    // an empty list.
                    var note = _orderNoteMapper.Map(x);
                    return note;
                }).ToList(),
                ItemReceiptItemContracts = _itemReceiptItemMapper.Map(items).ToList(),
                LinkItemsToVendor = linkItemsToVendor
            };

            var response = await _httpClient.Post<UpdateItemReceiptModel, long>("Update", parameters);

            return response;
        }

        /// <summary>
        /// Загружает ItemReceipt по id transferOrder
        /// </summary>
        public async Task<IList<ItemReceiptListItemModel>> LoadByTransferOrderIds(IList<long> transferOrderIds)
        {
            var model = new IdsModel { Ids = transferOrderIds };
            // Unlike Search, the server's rows are read straight into ItemReceiptListItemModel
            // with no mapper in between.
            var response = await _httpClient.PostList<IdsModel, ItemReceiptListItemModel>("LoadByTransferOrderIds", model);
            return response.List.ToList();
        }


        public async Task<CreateNewObjectResult<NewItemReceiptItemModel, ItemReceiptItemInfo>> CreateByInfo(IList<ItemReceiptItemInfo> info, long? vendorId, long? warehouseId)
        {
            // The vendor and warehouse ids may be null, and the server's result is returned
            // unchanged.
            var model = new CreateItemReceiptItemsByInfoModel
            {
                VendorId = vendorId,
                WarehouseId = warehouseId,
                Info = info
            };

            return await _httpClient.Post<CreateItemReceiptItemsByInfoModel, CreateNewObjectResult<NewItemReceiptItemModel, ItemReceiptItemInfo>>("CreateByInfo", model);
        }

        public async Task<IList<ItemReceiptModel>> ReceiveByPallets(IList<long> palletIds)
        {
            var param = new IdsModel { Ids = palletIds };
            var response = await _httpClient.PostList<IdsModel, ItemReceiptDto>("ReceiveByPallets", param);
            var result = new List<ItemReceiptModel>();
            // Each receipt is mapped with its lines in the same two steps as Get, keeping the
            // server's order.
            foreach (var item in response.List)
            {
                var model = _itemReceiptMapper.Map(item);
                model.Items = item.Items.Select(x => _itemReceiptItemMapper.Map(x)).ToList();
                result.Add(model);
            }

            return result;
        }

        public async Task<ItemReceiptStatisticsModel> GetItemReceiptStatisticsForUser()
        {
            // A plain GET with no parameters, and the statistics come back unmapped.
            var response = await _httpClient.Get<ItemReceiptStatisticsModel>("GetItemReceiptStatisticsForUser");
            return response;
        }

        public async Task<IList<NameDto>> GetLinkedSaleOrderExpensesWithDifferentCost(long id)
        {
            // The receipt id is wrapped in IdModel, and the names come back as sent.
            var param = new IdModel() { Id = id };
            var response = await _httpClient.PostList<IdModel, NameDto>("GetLinkedSaleOrderExpensesWithDifferentCost", param);
            return response.List.ToList();
        }

        /// <summary>
        /// Counters of the given purchase orders' lines; sign is -1 when counting for a return and
        /// 1 otherwise.
        /// </summary>
        public async Task<IList<ItemReceiptItemCountersDto>> GetItemReceiptItemCounters(IEnumerable<long> purchaseOrderIds, int sign)
        {
            // ToList evaluates the sequence once before serialization; the anonymous object's
            // property names, PurchaseOrderIds and Sign, form the request body.
            var response = await _httpClient.PostList<object, ItemReceiptItemCountersDto>("GetItemReceiptItemCounters", new { PurchaseOrderIds = purchaseOrderIds.ToList(), Sign = sign });
            return response.List.ToList();
        }

        /// <summary>
        /// The draft receipts, each with the purchase order it was started from.
        /// </summary>
        public async Task<IList<DraftItemReceiptShortInfo>> GetDrafts()
        {
            var response = await _httpClient.GetList<DraftItemReceiptShortInfo>("GetDrafts");
            return response.List.ToList();
        }

        /// <summary>
        /// True when documents related to the receipt exist, so the user is asked before it is
        /// deleted or converted.
        /// </summary>
        public async Task<bool> CheckAllowedDelete(long id)
        {
            // The id goes as a query value of a GET, and the server's bool is returned as is.
            return await _httpClient.Get<object, bool>("CheckAllowedDelete", new { id = id });
        }

        /// <summary>
        /// Creates a receipt for the user from the given transfer orders; the three differences
        /// tell the server how many item types, items and warehouses may differ between them.
        /// </summary>
        public async Task<ItemReceiptModel> CreateReceiptByTransferOrders(long? userId, IList<long> transferOrderIds, int itemTypesDiff, int itemsDiff, int warehousesDiff)
        {
            // All five values go in one anonymous body; a null userId is sent as null.
            var itemReceipt = await _httpClient.Post<object, ItemReceiptDto>("CreateReceiptByTransferOrders", new
            {
                UserId = userId,
                TransferOrderIds = transferOrderIds,
                ItemTypesDiff = itemTypesDiff,
                ItemsDiff = itemsDiff,
                WarehousesDiff = warehousesDiff
            });
            return _itemReceiptMapper.Map(itemReceipt);
        }

        /// <summary>
        /// Creates one receipt from transfer orders of several stores; the result carries the
        /// receipt or the errors that prevented it.
        /// </summary>
        public async Task<CreateReceiptFromMultipleStoresResult> CreateReceiptFromMultipleStores(IList<long> transferOrderIds)
        {
            // The ids are wrapped in IdsModel, and the result is returned as the server sent it.
            return await _httpClient.Post<IdsModel, CreateReceiptFromMultipleStoresResult>("CreateReceiptFromMultipleStores", new IdsModel { Ids = transferOrderIds });
        }
    }

    /// <summary>
    /// The answer of ItemReceiptService.ConvertToDraft(id): its data, or none when the conversion
    /// failed.
    /// </summary>
    public class ConvertToDraftResponse
    {
        /// <summary>
        /// DataObject is typed object, so a reader casts it back to ItemReceiptModel.
        /// </summary>
        public DynamicResponseModel DynamicResponse { get; set; }
    }

    /// <summary>
    /// The object an action gave back.
    /// </summary>
    public class DynamicResponseModel
    {
        /// <summary>
        /// Typed as object so any model fits; ConvertToDraft places an ItemReceiptModel here.
        /// </summary>
        public object DataObject { get; set; }
    }

    /// <summary>
    /// The answer of ItemReceiptService.Save(model): the saved receipt and the server's reply.
    /// </summary>
    public class SaveItemReceiptDraftResult
    {
        /// <summary>
        /// Mapped from the server's answer, not from the model passed to Save.
        /// </summary>
        public ItemReceiptModel Model { get; set; }

        /// <summary>
        /// Never null when built by Save(model), because a missing ResponseAction is replaced
        /// there.
        /// </summary>
        public SaveItemReceiptResponseModel Response { get; set; }
    }

    /// <summary>
    /// The request of ItemReceiptService.UploadItemReceiptUom.
    /// </summary>
    public class UploadItemReceiptUomModel<T>
    {
        /// <summary>
        /// Nullable, so the request may go out with no receipt id.
        /// </summary>
        public long? Id { get; set; }

        public IList<T> Items { get; set; }
    }
}
