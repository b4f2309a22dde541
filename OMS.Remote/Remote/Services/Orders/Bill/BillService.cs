/*
 * Client-side access to the remote bill API: each method builds a request model, sends it through
 * the injected HttpApiClient, and turns the DTOs that come back into client models with the
 * injected mappers. The constructor gives the client the root segment "Bill" before any call, so
 * every action name passed afterwards is relative to it. The three save paths (draft, plain,
 * save-and-approve) build the same SaveBillModel from the same mapper calls and differ only in
 * extra flags and the action they post to. The quick-view members near the end delegate to Get,
 * QuickSave and SaveBillNotes, and the last four searches pass the filter's cancellation token
 * through to the request.
 */
using System.Collections.ObjectModel;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.RecentTransaction;
using OMS.Domain.Models.Invoice;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Bill.RelatedDocuments;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter.Bill;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Server.ApiResponse.Shared.Models.Bill;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Actions;

using Flurl;
using Flurl.Http;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Bill.ProfitAndLoss;
using OMS.Models.Shared;

namespace OMS.Remote.Services.Orders.Bill
{
    /// <summary>
    /// One class serves seven search contracts. The last three share
    /// BillInventorySourcedCustomerSaleFilter as their parameter and differ only in return type,
    /// and C# cannot overload on return type alone, so they are explicit interface implementations.
    /// Callers reach them only through the matching ISearchService interface.
    /// </summary>
    public class BillService : ISearchService<BillListItemModel, BillFilter>, ISearchService<UnpaidBillListItemModel, UnpaidBillFilter>, ISearchService<BillItemListItemDto, BillItemFilter>, ISearchService<BillInventorySourcedCustomerSaleDto, BillInventorySourcedCustomerSaleFilter>, ISearchService<BillItemVendorReturnDto, BillItemVendorReturnFilter>, ISearchService<BillInventorySourcedCustomerSaleItemGroupDto, BillInventorySourcedCustomerSaleFilter>, ISearchService<BillInventorySourcedCustomerSaleItemRowDto, BillInventorySourcedCustomerSaleFilter>, IOrderAllocationService
    {
        /// <summary>
        /// Converts between bill DTOs and client models, both ways, for headers, items, expenses
        /// and list rows.
        /// </summary>
        private readonly BillMapper             _billMapper;
        /// <summary>
        /// Turns RelatedTransactionInfoDto responses into RelatedTransactionInfoModel.
        /// </summary>
        private readonly RecentTransactionMapper _recentTransactionMapper;
        /// <summary>
        /// Sends every request; its root segment is set once in the constructor.
        /// </summary>
        private readonly HttpApiClient          _httpClient;
        /// <summary>
        /// Maps notes both ways; LoadBillNotes tags each note with BusinessObjectType.Bill.
        /// </summary>
        private readonly OrderNoteMapper        _orderNoteMapper;
        /// <summary>
        /// Used only to map the drop-ship invoices that SaveAndApprove returns.
        /// </summary>
        private readonly InvoiceMapper          _invoiceMapper;

        public BillService(BillMapper    billMapper,
                           RecentTransactionMapper recentTransactionMapper,
                           HttpApiClient httpClient,
                           OrderNoteMapper orderNoteMapper,
                           InvoiceMapper invoiceMapper)
        {
            _billMapper             = billMapper;
            _recentTransactionMapper = recentTransactionMapper;
            _orderNoteMapper        = orderNoteMapper;
            _invoiceMapper          = invoiceMapper;
            _httpClient             = httpClient;
            // This changes state on the injected client instance, so every relative action name
            // used below resolves under "Bill".
            _httpClient.SetRootSegments("Bill");
            
        }

        public async Task<IList<BillItemListItemDto>> Search(BillItemFilter filter)
        {
            // PostList returns a list wrapper; only its List is handed back, and paging comes from
            // the caller's filter.
            return (await _httpClient.PostList<BillItemFilter, BillItemListItemDto>($"SearchBillItems", filter)).List;
        }
        
        public async Task<IList<BillItemListItemDto>> LoadItemsByBillIds(IList<long> ids, IList<ItemType> itemTypes,
            bool excludeNotLandedCostItems)
        {
            // An empty id list returns a new empty list without calling the server. A null list
            // throws here on Count.
            if (ids.Count == 0)
            {
                return new List<BillItemListItemDto>();
            }

            // Skip 0 with Take int.MaxValue asks for every matching item in one page, filtered by
            // owning bill ids.
            var filter = new BillItemFilter { BillIds = ids, Skip = 0, ItemTypes = itemTypes, ExcludeNotLandedCostItems = excludeNotLandedCostItems, Take = int.MaxValue};
            return (await _httpClient.PostList<BillItemFilter, BillItemListItemDto>($"SearchBillItems", filter)).List;
        }
        
        public async Task<IList<BillItemListItemDto>> LoadItemsByIds(IList<long> ids, IList<ItemType> itemTypes,
            bool excludeNotLandedCostItems)
        {
            if (ids.Count == 0)
            {
                return new List<BillItemListItemDto>();
            }

            // Same request as LoadItemsByBillIds, but it matches the items' own ids instead of
            // their bill ids.
            var filter = new BillItemFilter { Ids = ids, Skip = 0, ItemTypes = itemTypes, ExcludeNotLandedCostItems = excludeNotLandedCostItems, Take = int.MaxValue};
            return (await _httpClient.PostList<BillItemFilter, BillItemListItemDto>($"SearchBillItems", filter)).List;
        }

        public async Task<IList<BillListItemModel>> Search(BillFilter filter)
        {
            // Each BillListItem row goes through _billMapper.Map to become a BillListItemModel,
            // and the result is copied into a new list.
            return (await _httpClient.PostList<BillFilter, BillListItem>("Search", filter)).List.Select(_billMapper.Map).ToList();
        }

        public async Task<BillCounters> LoadCounters(BillFilter filter)
        {
            // Returns the server's counters for the filter unchanged.
            return await _httpClient.Post<BillFilter, BillCounters>("LoadCounters", filter);
        }

        /// <summary>
        /// Loads the bill.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>BillModel.</returns>
        public async Task<BillModel> Get(long id, OrderLoadType loadType = OrderLoadType.Default)
        {
            // The anonymous object carries id and loadType as the request values. When the caller
            // gives no loadType, OrderLoadType.Default is sent.
            var bill = await _httpClient.Get<object, BillDto>("Get", new { id, loadType });

            return _billMapper.Map(bill);
        }

        public async Task<bool> MarkResolved(long id, bool value)
        {
            // Sets the resolved flag to value for the bill with this id and returns the server's
            // bool.
            return await _httpClient.Post<ChangeFlagStatusModel, bool>("MarkResolved",
                new ChangeFlagStatusModel(id, value));
        }

        public async Task<long> QuickSave(BillModel bill)
        {
            // BillDate and DueDate are read with .Value, so both must be set or this throws
            // InvalidOperationException. A missing PaymentTerm just sends a null id.
            var contract = new OMS.Models.Shared.Bill.Save.QuickSaveBillContract
            {
                Id                  = bill.Id,
                PaymentTermId       = bill.PaymentTerm?.Id,
                ReferenceNumber     = bill.ReferenceNumber,
                BillDate            = bill.BillDate.Value,
                DueDate             = bill.DueDate.Value,
                OrderAddresses      = new List<OMS.Shared.Common.Models.Address.OrderAddressDto>()
            };

            // Addresses are added only when present, shipping before billing, so the list holds
            // zero, one or two entries.
            if (bill.OrderShippingAddress != null)
            {
                contract.OrderAddresses.Add(bill.OrderShippingAddress);
            }
            if (bill.OrderBillingAddress != null)
            {
                contract.OrderAddresses.Add(bill.OrderBillingAddress);
            }

            return await _httpClient.Post<OMS.Models.Shared.Bill.Save.QuickSaveBillContract, long>("QuickSave", contract);
        }

        public async Task<BillSaveResult> SaveDraft(BillModel bill, IList<BillItemModel> billItemList, IList<BillExpenseModel> expenses, string reason, bool linkItemsToVendor)
        {
            // The bill header is mapped with linkItemsToVendor; items and expenses are mapped
            // separately.
            var model = new OMS.Models.Shared.Bill.Save.SaveBillModel
            {
                //Contract Mapping
                Bill = _billMapper.Map(bill, linkItemsToVendor),
                BillItems = _billMapper.Map(billItemList),
                Expenses = _billMapper.Map(expenses),
                Reason = reason
            };
            var result = await _httpClient.Post<OMS.Models.Shared.Bill.Save.SaveBillModel, OMS.Models.Shared.Bill.Save.BillSaveResultModel>("SaveDraft", model);
            
            // Only Id, Number and LinkLandedCostSltIds are copied back; ApprovedDropShipInvoices
            // stays unset on a draft save.
            return new BillSaveResult
            {
                Id = result.Id,
                Number = result.Number,
                LinkLandedCostSltIds = result.LinkLandedCostSltIds
            };
        }
        public async Task<long> SaveBillNumber(long? billId, string billNumber)
        {
            // A null billId is sent as is; the server's long reply is returned unchanged.
            var model = new OMS.Models.Shared.Bill.Save.SaveBillNumberModel()
            {
                Id = billId,
                BillNumber = billNumber,
            };
            return await _httpClient.Post<OMS.Models.Shared.Bill.Save.SaveBillNumberModel, long>("SaveBillNumber", model);
        }

        public async Task<ApiActionResponseModel<BillSaveResult, ApproveBillResponseModel>> SaveAndApprove(BillModel bill, IList<BillItemModel> billItemList, IList<BillExpenseModel> expenses, string reason, bool linkItemsToVendor, bool needToUnlinkLandedCostDocuments = false, bool approveDropShipInvoices = false)
        {
            var model = new OMS.Models.Shared.Bill.Save.SaveBillModel
            {
                //Contract Mapping
                Bill = _billMapper.Map(bill, linkItemsToVendor),
                BillItems = _billMapper.Map(billItemList),
                Expenses = _billMapper.Map(expenses),
                Reason = reason,
                NeedToUnlinkLandedCostDocuments = needToUnlinkLandedCostDocuments,
            };
            
            // Only when the flag is set are drop-ship invoices listed for approval, and
            // DropShipInvoiceIdsToApprove must then be non-null. Entries without an Id are
            // dropped, so ids 5, null, 9 become 5, 9.
            if (approveDropShipInvoices)
            {
                model.DropShipInvoiceIdsToApprove = bill.DropShipInvoiceIdsToApprove
                    .Where(x=>x.Id.HasValue)
                    .Select(x=>x.Id.Value)
                    .ToList();
            }
            
            // This three-type-argument Post returns both a ResponseAction and the saved Model, and
            // both are passed on.
            var saveModelResponse = await _httpClient.Post<
                            OMS.Models.Shared.Bill.Save.SaveBillModel, 
                            OMS.Models.Shared.Bill.Save.BillSaveResultModel, 
                            ApproveBillResponseModel>
                        ("SaveAndApprove", model);

            // ResponseAction is copied unchanged. Model must be non-null here, because its fields
            // are read directly.
            return new ApiActionResponseModel<BillSaveResult, ApproveBillResponseModel>
            {
                ResponseAction = saveModelResponse.ResponseAction,
                Model = new BillSaveResult
                {
                    Id = saveModelResponse.Model.Id, 
                    Number = saveModelResponse.Model.Number,
                    LinkLandedCostSltIds = saveModelResponse.Model.LinkLandedCostSltIds,
                    ApprovedDropShipInvoices = saveModelResponse.Model.ApprovedDropShipInvoices?.Select(x=>_invoiceMapper.Map(x)).ToList()
                }
            };
        }

        public async Task<BillSaveResult> Save(BillModel bill, IList<BillItemModel> billItemList, IList<BillExpenseModel> expenses, string reason, bool linkItemsToVendor, bool needToUnlinkLandedCostDocuments = false)
        {
            // Same model as SaveDraft plus NeedToUnlinkLandedCostDocuments, posted to "Save"
            // instead.
            var model = new OMS.Models.Shared.Bill.Save.SaveBillModel
            {
                //Contract Mapping
                Bill = _billMapper.Map(bill, linkItemsToVendor),
                BillItems = _billMapper.Map(billItemList),
                Expenses = _billMapper.Map(expenses),
                Reason = reason,
                NeedToUnlinkLandedCostDocuments = needToUnlinkLandedCostDocuments
            };
            var result = await _httpClient.Post<OMS.Models.Shared.Bill.Save.SaveBillModel, OMS.Models.Shared.Bill.Save.BillSaveResultModel>("Save", model);

            return new BillSaveResult
            {
                Id = result.Id,
                Number = result.Number,
                LinkLandedCostSltIds = result.LinkLandedCostSltIds
            };
        }


        public async Task<RelatedTransactionInfoModel> LoadRelatedTransactionInfo(IList<long> ids)
        {
            // The ids are wrapped in an IdsModel and the reply is mapped by
            // _recentTransactionMapper.
            var relatedTransaction = await _httpClient.Post<IdsModel, RelatedTransactionInfoDto>("LoadRelatedTransactionInfo", new IdsModel{Ids = ids});
            return _recentTransactionMapper.Map(relatedTransaction); 
        }
        
        public async Task<RelatedTransactionInfoModel> LoadBillRecentTransactionsGroupByBills(long[] billIds)
        {
            // A null billIds array sends null Ids instead of throwing.
            var relatedTransaction = await _httpClient.Post<IdsModel, RelatedTransactionInfoDto>("LoadBillRecentTransactionsGroupByBills", new IdsModel{Ids = billIds?.ToList()});
            return _recentTransactionMapper.Map(relatedTransaction); 
        }

        public async Task<bool> UpdateVendorEmail(long billId, string newEmail)
        {
            // Returns the server's bool for changing the vendor email on this bill.
            var updateResult = await _httpClient.Post<OMS.Models.Shared.Bill.UpdateVendorEmailModel, bool>("UpdateVendorEmail",
                new OMS.Models.Shared.Bill.UpdateVendorEmailModel  { BillId = billId, NewEmail = newEmail }); 
            return updateResult;
        } 

        public async Task<IList<UnpaidBillListItemModel>> Search(UnpaidBillFilter filter)
        {
            // Same mapping as the bill search, but for unpaid rows from "SearchUnpaid".
            return (await _httpClient.PostList<UnpaidBillFilter, UnpaidBillListItem>("SearchUnpaid", filter)).List.Select(_billMapper.Map).ToList();
        }

        /// <param name="isEdit">If this flag - true will be return not only unpaid documents</param>
        public async Task<IList<UnpaidBillListItemModel>> SearchForPayment(UnpaidBillFilter filter, bool isEdit)
        {
            // IsEdit is written into the caller's filter object, so the caller sees the change
            // after the call.
            filter.IsEdit = isEdit;
            return (await _httpClient.PostList<UnpaidBillFilter, UnpaidBillListItem>("SearchForPayment", filter)).List.Select(_billMapper.Map).ToList();
        }

        public async Task<bool> CanMergeBillItems(IList<long> billIds)
        {
            // Returns the server's verdict on whether items of these bills can be merged.
            var response = await _httpClient.Post<IdsModel, bool>("CanMergeBillItems", new IdsModel {Ids = billIds});
            return response;
        }

        public async Task<IList<InventoryCostManagementItemDto>> LoadOwnCostInventories(IList<long> billItemIds)
        {
            var data = await _httpClient.Post<IdsModel, IList<InventoryCostManagementItemDto>>("LoadOwnCostInventories", new IdsModel {Ids = billItemIds});
            // A null reply becomes an empty list, so callers can enumerate without a null check.
            return data ?? new List<InventoryCostManagementItemDto>();
        }

        public async Task<BillModel> InitMerge(BillMergeModel model)
        {
            // The action posted is "InitMerged". The returned BillDto is mapped into a BillModel
            // for the merge screen.
            var resultModel = await _httpClient.Post<BillMergeModel, BillDto>("InitMerged", model);
            return _billMapper.Map(resultModel);
        }

        public async Task<DeleteBillResponseDto> DeleteBill(DeleteBillModel deleteBillModel)
        {
            // The delete reply DTO is returned without mapping.
            return await _httpClient.Post<DeleteBillModel, DeleteBillResponseDto>("DeleteBill", deleteBillModel);
        }

        public async Task<bool> ConvertToInReview(IdReasonModel model)
        {
            return await _httpClient.Post<IdReasonModel, bool>("ConvertToInReview", model);
        }

        public async Task<bool> UnlinkAllPayments(long id)
        {
            // The single id is wrapped in an IdModel for the request body.
            return await _httpClient.Post<IdModel, bool>("UnlinkAllPayments", new IdModel{ Id = id });
        }

        public async Task<long?> Split(SplitBillModel model, CancellationToken cancellationToken = default)
        {
            // The third argument is left at its default so the cancellation token can be passed in
            // the fourth position.
            var response = await _httpClient.Post<SplitBillModel, long?>("Split", model, default, cancellationToken);
            return response;
        }

        public async Task<IList<OMS.Models.Shared.OrderAllocationInfo.OrderAllocationInfoGroupDto>> LoadOrderAllocationInfo(OMS.Models.Shared.OrderAllocationInfo.Params.LoadOrderAllocationInfoParam param)
        {
             // Sent to the "Bill" root, this lets the class serve as IOrderAllocationService for
             // bills.
             var allocationInfo = await _httpClient.PostList<OMS.Models.Shared.OrderAllocationInfo.Params.LoadOrderAllocationInfoParam,
                OMS.Models.Shared.OrderAllocationInfo.OrderAllocationInfoGroupDto>("LoadOrderAllocationInfo", param);
             // ToList copies the response list.
             return allocationInfo.List.ToList();
        }

        public async Task<TargetNoteModel> LoadBillNotes(long id)
        {
            // Each note DTO is mapped with BusinessObjectType.Bill. If Notes is null, the model
            // gets an empty collection, so the UI binding never sees null.
            var response = await _httpClient.Get<object, TargetNotesDto>("LoadBillNotes", new { id });
            var result = new TargetNoteModel()
            {
                Id = response.Id,
                Notes = new ObservableCollection<OrderNoteModel>(response.Notes?.Select(x=>_orderNoteMapper.Map(x, BusinessObjectType.Bill)).ToList() ?? new List<OrderNoteModel>())
            };

            return result;
        }

        public async Task<bool> SaveBillNotes(TargetNoteModel model)
        {
            // A null Notes collection is sent as an empty list, so the server always gets a list.
            var dto = new TargetNotesDto()
            {
                Id = model.Id,
                Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList() ?? new List<OrderNoteDto>(),
            };

            return await _httpClient.Post<TargetNotesDto, bool>("SaveBillNotes", dto);
        }

        public async Task<IList<BillItemExcelInfo>> BulkCreateByInfo(IList<BillItemExcelInfo> infos)
        {
            // The server answers with one BillItemExcelInfo list, which is copied and returned.
            var responseList = await _httpClient.PostList<IList<BillItemExcelInfo>, BillItemExcelInfo>("BulkCreateByInfo", infos);
            return responseList.List.ToList();
        }

        public async Task<IList<long>> BulkCreate(BulkCreateBillsProgressBarModel models)
        {
            // The reply lists ids as long values; they are copied into a new list.
            var response = await _httpClient.PostList<BulkCreateBillsProgressBarModel, long>("BulkCreate", models);
            return response.List.ToList();
        }

        /// <summary>
        /// Sends the import file to the server, which reads it and answers with its errors and the file
        /// as it reports it.
        /// </summary>
        public async Task<ImportBillsParseResult> ParseExcelToImportBills(string fileName)
        {
            // The file is opened read-only and disposed by await using only after the upload
            // finishes. A missing file throws here, before any request.
            await using var file = File.OpenRead(fileName);
            // The file name goes in a part named "model" alongside the file stream; nameof keeps
            // the action name equal to the method name.
            return await _httpClient.PostMultipartAsync<object, ImportBillsParseResult>(nameof(ParseExcelToImportBills), new { FileName = fileName }, "model", file);
        }

        /// <summary>
        /// Imports the rows of the file with the given ids as one bulk action under resultId, whose
        /// progress can be read by that id.
        /// </summary>
        public async Task<IList<BulkActionProgressModel>> ImportBills(List<Guid> ids, string fileName, Guid resultId)
        {
            // The reply list is returned as is, without the copy the other searches make.
            var result = await _httpClient.PostList<object, BulkActionProgressModel>(nameof(ImportBills), new { Ids = ids, FileName = fileName, ResultId = resultId });
            return result.List;
        }

        public async Task<IList<ConnectedObjectDto>> LoadConnectedObjects(long id)
        {
            // The single id is wrapped in a one-element list, because the request model takes a
            // list of ids.
            var result = await _httpClient.PostList<LoadConnectedObjectsModel, ConnectedObjectDto>("LoadConnectedObjects", new LoadConnectedObjectsModel { Ids = new List<long> { id } });
            return result.List.ToList();
        }

        public async Task<bool> BulkApproveBills(IList<long> ids)
        {
            // All listed bills are sent in one request; only the server's bool comes back.
            var response = await _httpClient.Post<IdsModel, bool>("BulkApproveBills", new IdsModel {Ids = ids});
            return response;
        }

        public async Task<IList<DocumentTagCounterDto>> LoadTagCounters(BillFilter filter)
        {
            // Tag counters use the same BillFilter as the bill search, so counts match the list
            // the filter shows.
            var result = await _httpClient.PostList<BillFilter, DocumentTagCounterDto>("LoadTagCounters", filter);
            return result.List;
        }
        
        public async Task<IList<Models.Shared.Base.NameCountDto>> LoadAttentionNeededReasonCounters(BillFilter filter)
        {
            // nameof makes the action name equal to this method's name.
            var result = await _httpClient.PostList<BillFilter, Models.Shared.Base.NameCountDto>(nameof(LoadAttentionNeededReasonCounters), filter);
            return result.List;
        }

        public async Task<bool> AssignTag(OMS.Models.Shared.DocumentTag.AssignDocumentTagModel model)
        {
            // The tag-assignment model is posted as is and the server's bool is returned.
            var response = await _httpClient.Post<OMS.Models.Shared.DocumentTag.AssignDocumentTagModel, bool>("AssignTag", model);
            return response;
        }
        
        public async Task<IList<NameDto>> LoadLinkedTagTasks(IList<long> billIds)
        {
            // This request uses the IdsModel constructor instead of an initializer; the reply is a
            // plain list, not a paged wrapper.
            return await _httpClient.Post<IdsModel, IList<NameDto>>("LoadLinkedTagTasks", new IdsModel(billIds));
        }

        public async Task<IList<NameDto>> GetLinkedSaleOrderExpensesWithDifferentCost(long id)
        {
            // Returns the names the server reports for this bill's linked expenses.
            var result = await _httpClient.PostList<IdModel, NameDto>("GetLinkedSaleOrderExpensesWithDifferentCost", new IdModel {Id = id});
            return result.List.ToList();
        }

        public async Task<bool> IsBillNumberUnique(string name, long? id)
        {
            // The id may be null; name and id are both sent as request values.
            var result = await _httpClient.Get<object, bool>("IsBillNumberUnique", new { name, id });
            return result;
        }

        // Other forms of Get, QuickSave and SaveBillNotes.

        /// <summary>
        /// Loads the bill the quick view shows; without an id there is no bill to load.
        /// </summary>
        public async Task<BillModel> GetQuickView(long? id)
        {
            // A null id returns null without any request; otherwise the bill loads with
            // OrderLoadType.Default.
            return id.HasValue ? await Get(id.Value) : null;
        }

        /// <summary>
        /// Saves the header fields the quick view edits and returns the bill id.
        /// </summary>
        public Task<long> CreateOrUpdate(BillModel bill) => QuickSave(bill);

        /// <summary>
        /// Saves only the notes of the bill with the given id.
        /// </summary>
        public Task<bool> UpdateNotes(long? id, ObservableCollection<OrderNoteModel> notes)
        {
            // Wraps the id and notes in a TargetNoteModel; null notes are sent as an empty list by
            // SaveBillNotes.
            return SaveBillNotes(new TargetNoteModel { Id = id, Notes = notes });
        }

        async Task<IList<BillInventorySourcedCustomerSaleDto>> ISearchService<BillInventorySourcedCustomerSaleDto, BillInventorySourcedCustomerSaleFilter>.Search(BillInventorySourcedCustomerSaleFilter filter)
        {
            // When the filter gives a cancellation token source, its token cancels the request;
            // otherwise CancellationToken.None is used.
            var result = await _httpClient.PostList<BillInventorySourcedCustomerSaleFilter, BillInventorySourcedCustomerSaleDto>(
                "LoadInventorySourcedCustomerSales", filter, default, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None);
            return result.List.ToList();
        }

        async Task<IList<BillItemVendorReturnDto>> ISearchService<BillItemVendorReturnDto, BillItemVendorReturnFilter>.Search(BillItemVendorReturnFilter filter)
        {
            // Same token rule as the customer-sale search, posted to "LoadBillItemVendorReturns".
            var result = await _httpClient.PostList<BillItemVendorReturnFilter, BillItemVendorReturnDto>(
                "LoadBillItemVendorReturns", filter, default, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None);
            return result.List.ToList();
        }
        
        async Task<IList<BillInventorySourcedCustomerSaleItemGroupDto>> ISearchService<BillInventorySourcedCustomerSaleItemGroupDto, BillInventorySourcedCustomerSaleFilter>.Search(BillInventorySourcedCustomerSaleFilter filter)
        {
            // Same filter type and token rule as above, but this returns item groups from its own
            // action.
            var result = await _httpClient.PostList<BillInventorySourcedCustomerSaleFilter, BillInventorySourcedCustomerSaleItemGroupDto>(
                "LoadInventorySourcedCustomerSaleItemGroups", filter, default, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None);
            return result.List.ToList();
        }
        
        async Task<IList<BillInventorySourcedCustomerSaleItemRowDto>> ISearchService<BillInventorySourcedCustomerSaleItemRowDto, BillInventorySourcedCustomerSaleFilter>.Search(BillInventorySourcedCustomerSaleFilter filter)
        {
            // The third search on this filter type returns item rows; only the action name and
            // result type differ from the two above.
            var result = await _httpClient.PostList<BillInventorySourcedCustomerSaleFilter, BillInventorySourcedCustomerSaleItemRowDto>(
                "LoadInventorySourcedCustomerSaleItemRows", filter, default, filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None);
            return result.List.ToList();
        }
    }
}
