/*
 * Client-side proxy for the server's Payment API. Each public method packs its arguments into a
 * request body or query object and sends it through the injected HttpApiClient. Where the server's
 * contract differs from the client model, the reply is converted with PaymentMapper,
 * RecentTransactionMapper or OrderNoteMapper. The constructor sets the "Payment" root segment
 * before any call, so relative action names such as "SaveCheck" or "LoadPayment" are sent under
 * it. Apart from the injected mappers and client, the service keeps no state between calls. List
 * endpoints answer with a wrapper whose List property is copied into a new list for the caller.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using OMS.Core.Base;
using OMS.Domain.Models.ActionLog;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Check;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter.Payments;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Models.Shared.Payment.Params;
using OMS.Models.Shared.Payment.Save;
using OMS.Models.Shared.QuickBooks.Journal;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Payment
{
    /// <summary>
    /// Implements ISearchService through Search, so generic search screens can use this class to
    /// find orders that can receive a payment.
    /// </summary>
    public class PaymentService : ISearchService<OrderForPaymentDto, OrderForPaymentFilter>
    {
        public PaymentService(
            PaymentMapper paymentMapper,
            RecentTransactionMapper recentTransactionMapper, HttpApiClient htpClient, OrderNoteMapper orderNoteMapper)
        {
            _paymentMapper = paymentMapper;
            _recentTransactionMapper = recentTransactionMapper;
            _orderNoteMapper = orderNoteMapper;

            _httpClient = htpClient;
            // This mutates the client instance handed in, so it must run before any request;
            // without it the action names below would not be placed under the Payment route.
            _httpClient.SetRootSegments("Payment");
        }

        private readonly PaymentMapper _paymentMapper;
        private readonly RecentTransactionMapper _recentTransactionMapper;
        private readonly HttpApiClient _httpClient;
        private readonly OrderNoteMapper _orderNoteMapper;

        public async Task<MerchantOperationResult> SaveCheck(CheckModel model)
        {
            // The check model is flattened to a CheckDto, and the server's merchant result is
            // passed back to the caller without further mapping.
            return await _httpClient.Post<CheckDto, MerchantOperationResult>("SaveCheck", _paymentMapper.MapCheckDto(model));
        }

        /// <summary>
        /// Whether a change of the check can be carried over to the document already synced to the
        /// accounting system.
        /// </summary>
        public async Task<bool> IsMetaPossible(CheckModel model)
        {
            return await _httpClient.Post<CheckDto, bool>("IsMetaPossible", _paymentMapper.MapCheckDto(model));
        }

        /// <summary>
        /// Saves a card-type refund check split over the payments it refunds and returns the stored
        /// check.
        /// </summary>
        public async Task<CreditCardRefundPaymentResult> CreateWithSplit(CreditCardRefundPaymentModel model)
        {
            // Only model.Check is sent; any other data on the refund model stays on the client.
            // The stored check the server returns is mapped back into a CheckModel.
            var dto = await _httpClient.Post<CheckDto, CheckDto>("CreateWithSplit", _paymentMapper.MapCheckDto(model.Check));
            return new CreditCardRefundPaymentResult { Payment = _paymentMapper.MapCheck(dto) };
        }

        /// <summary>
        /// The warehouse of the customer's linked service order; null when there is none.
        /// </summary>
        public async Task<long?> GetLinkedServiceOrderWarehouseId(long? customerId)
        {
            return await _httpClient.Get<object, long?>("GetLinkedServiceOrderWarehouseId", new { customerId });
        }

        public async Task<CheckModel> GetCheck(long checkId)
        {
            var result = await _httpClient.Get<object, CheckDto>("GetCheck", new { checkId });
            return _paymentMapper.MapCheck(result);
        }

        /// <summary>
        /// Has the server spread the payment amount and the customer's credit over the customer's
        /// open orders; one entry per order it applied to.
        /// </summary>
        public async Task<IList<AppliedCreditToOrderDto>> ApplyCreditsToOrders(CustomerAvailableCreditAmountDto model)
        {
            // A null reply becomes an empty list, so callers can iterate the result without a null
            // check.
            return await _httpClient.Post<CustomerAvailableCreditAmountDto, IList<AppliedCreditToOrderDto>>("ApplyCreditsToOrders", model)
                   ?? new List<AppliedCreditToOrderDto>();
        }

        public async Task<bool> MarkAsReceived(long id)
        {
            return await _httpClient.Post<IdModel, bool>("MarkAsReceived", new IdModel(id));
        }

        public async Task<bool> MarkAsNotReceived(long id)
        {
            return await _httpClient.Post<IdModel, bool>("MarkAsNotReceived", new IdModel(id));
        }

        public async Task<bool> DeleteCheck(long checkId)
        {
            return await _httpClient.Post<IdModel, bool>("DeleteCheck", new IdModel
            {
                Id = checkId
            });
        }

        public async Task<TargetNoteModel> LoadCheckNote(long id)
        {
            // The check id travels as a query value through the anonymous object.
            var result = await _httpClient.Get<object, TargetNotesDto>("LoadCheckNote", new { id });

            // If the reply carries no Notes, the model gets an empty observable collection instead
            // of null. Each note is mapped with BusinessObjectType.Check, so it is tagged as a
            // check note.
            return new TargetNoteModel
            {
                Id = result.Id,
                Notes = new ObservableCollection<OrderNoteModel>(result.Notes?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.Check)).ToList() ?? new List<OrderNoteModel>())
            };
        }

        public async Task<bool> SaveCheckNote(TargetNoteModel model)
        {
            // The reverse mapping: when the model has no notes, an empty list is sent instead of
            // null, so the server always receives a list.
            var contract = new TargetNotesDto
            {
                Id = model.Id,
                Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList() ?? new List<OrderNoteDto>()
            };
            return await _httpClient.Post<TargetNotesDto, bool>("SaveCheckNote", contract);
        }

        public async Task<ReceivePaymentModel> LoadPayments(IList<long> invoiceIds, long? paymentId, bool withSplits)
        {
            // All three LoadPayments overloads post to the same "LoadPayment" action and differ
            // only in which LoadPaymentsModel members they fill. Members left unset keep that
            // model's defaults.
            var result = await _httpClient.Post<LoadPaymentsModel, PaymentDto>("LoadPayment", new LoadPaymentsModel
            {
                OrderIds = invoiceIds,
                PaymentId = paymentId,
                WithSplits = withSplits
            });
            return _paymentMapper.Map(result);
        }

        public async Task<ReceivePaymentModel> LoadPayments(IList<long> invoiceIds, long? paymentId, bool withSplits, bool notCalculateGiveChange)
        {
            // Same as the overload above, plus the NotCalculateGiveChange flag, which the caller
            // sets to control whether give-change is calculated on the server.
            var result = await _httpClient.Post<LoadPaymentsModel, PaymentDto>("LoadPayment", new LoadPaymentsModel
            {
                OrderIds = invoiceIds,
                PaymentId = paymentId,
                WithSplits = withSplits,
                NotCalculateGiveChange = notCalculateGiveChange
            });
            return _paymentMapper.Map(result);
        }

        public async Task<ReceivePaymentModel> LoadPayments(IList<long> invoiceIds, bool withRefund)
        {
            // Sends only the order ids and the refund flag. For example, LoadPayments(ids, true)
            // leaves PaymentId and WithSplits at their defaults.
            var result = await _httpClient.Post<LoadPaymentsModel, PaymentDto>("LoadPayment", new LoadPaymentsModel
            {
                OrderIds = invoiceIds,
                WithRefund = withRefund
            });
            return _paymentMapper.Map(result);
        }

        public async Task<ReceivePaymentModel> LoadPaymentsBySaleOrder(long saleOrderId)
        {
            var result = await _httpClient.Get<object, PaymentDto>("LoadPaymentBySaleOrder", new {saleOrderId });
            return _paymentMapper.Map(result);
        }

        public async Task<IList<AppliedCreditPaymentModel>> LoadFreePayments(long customerId, long? paymentId)
        {
            var result = await _httpClient.GetList<object, FreePaymentShortInfoDto>("GetFreePayments", new
            {
                customerId,
                paymentId
            });
            // Each free-payment summary from the server is converted into an
            // AppliedCreditPaymentModel.
            return result.List.Select(_paymentMapper.Map).ToList();
        }

        public async Task<bool> DeletePayment(long id)
        {
            return await _httpClient.Post<IdModel, bool>("DeletePayment", new IdModel
            {
                Id = id
            });
        }

        public async Task<CanRemovePaymentDto> CanRemovePayment(long id)
        {
            return await _httpClient.Get<object, CanRemovePaymentDto>("CanRemovePayment", new { id });
        }

        public async Task<IList<long>> PayForInvoices(ReceivePaymentModel model, IList<ReceivePaymentTransactionModel> amounts, long customerId)
        {
            // A null first argument makes the contract describe a new payment, whereas
            // UpdatePayment passes model.Id. The server replies with a list of ids.
            var contract = _paymentMapper.MapPaymentForOrder(null, null, model, amounts, customerId);
            return (await _httpClient.PostList<PaymentForOrderContract, long>("PayInvoices", contract)).List.ToList();
        }

        public async Task<IList<long>> UpdatePayment(ReceivePaymentModel model, IList<ReceivePaymentTransactionModel> amounts, long customerId)
        {
            // The same contract as PayForInvoices, carrying the existing payment id and sent to
            // the UpdatePayment action instead.
            var contract = _paymentMapper.MapPaymentForOrder(model.Id, null, model, amounts, customerId);
            return (await _httpClient.PostList<PaymentForOrderContract, long>("UpdatePayment", contract)).List.ToList();
        }

        public async Task<ReceivePaymentModel> SaveAndUnlink(ReceivePaymentModel model, long customerId)
        {
            // The payment is mapped into an UnlinkedPaymentContract, and the payment the server
            // returns is mapped back, so the caller gets the saved state.
            var contract = _paymentMapper.MapUnlinkedPaymentContract(model, customerId);
            var result = await _httpClient.Post<UnlinkedPaymentContract, PaymentDto>("SaveAndUnlink", contract);
            return _paymentMapper.Map(result);
        }

        public async Task<IList<NameAmountDto>> LoadPaymentChecks(long receivePaymentId)
        {
            return (await _httpClient.GetList<object, NameAmountDto>("LoadPaymentChecks", new { receivePaymentId })).List.ToList();
        }

        public async Task<IList<OrderForPaymentDto>> Search(OrderForPaymentFilter filter)
        {
            // The ISearchService member: the filter is posted as-is, and the order rows are
            // returned unchanged.
            return (await _httpClient.PostList<OrderForPaymentFilter, OrderForPaymentDto>("SearchOrdersForPayment", filter)).List.ToList();
        }

        public async Task<IList<ActionLogModel>> LoadLogs(long id)
        {
            // Log entries come back as ActionLogDto and are converted one by one with
            // RecentTransactionMapper.MapLog.
            return (await _httpClient.GetList<object, ActionLogDto>("LoadLogs", new
            {
                id
            })).List.Select(_recentTransactionMapper.MapLog).ToList();
        }

        public async Task<IList<long>> LoadAvailableToRefundPaymentIdsBySaleOrderId(long saleOrderId)
        {
            return (await _httpClient.GetList<object, long>("LoadAvailableToRefundPaymentIdsBySaleOrderId", new { saleOrderId})).List.ToList();
        }

        public async Task<IList<PaymentInfoModel>> CreatePaymentsByInfo(IList<PaymentInfo> infos)
        {
            // The server returns PaymentInfo items of the same type that was sent; each is then
            // mapped into a PaymentInfoModel.
            var result = (await _httpClient.PostList<IList<PaymentInfo>, PaymentInfo>("CreatePaymentsByInfo", infos)).List.ToList();
            return result.Select(_paymentMapper.Map).ToList();
        }

        public async Task<IList<long>> BulkCreate(BulkCreatePaymentsProgressBarModel models)
        {
            // The whole progress-bar model is posted as the body, and the reply is the list of ids
            // that came back.
            var result = (await _httpClient.PostList<BulkCreatePaymentsProgressBarModel, long>("BulkCreate", models)).List.ToList();
            return result;
        }

        public async Task<Stream> CreateUploadReport(InvoiceBulkPaymentUploadModel model)
        {
            // Returns the raw response stream; the caller owns it and has to read and dispose it.
            return await _httpClient.PostStream<InvoiceBulkPaymentUploadModel>("CreateUploadReport", model);
        }

        public async Task<ResolveDiscrepancyResponseModel> ResolveDiscrepancy(IList<ResolveDiscrepancyModel> models)
        {
            // The request is typed as object, so the list of discrepancy models is serialized as
            // the body without a wrapper contract.
            return await _httpClient.Post<object, ResolveDiscrepancyResponseModel>("ResolveDiscrepancy", models);
        }

        public async Task<IList<AmazonPaymentInfoModel>> BulkCreateByInfo(AmazonPaymentExcelInfo infos)
        {
            // The parsed sheet is posted whole, and the per-row AmazonPaymentInfoModel results
            // come back without mapping.
            var result = (await _httpClient.PostList<AmazonPaymentExcelInfo, AmazonPaymentInfoModel>("BulkCreateByInfo", infos)).List.ToList();
            return result;
        }

        public async Task<bool> SavePaymentWarehouse(SavePaymentWarehouseContract contract)
        {
            return await _httpClient.Post<SavePaymentWarehouseContract, bool>("SavePaymentWarehouse", contract);
        }

        public async Task<IList<long>> LoadCardFeeInvoicesByPayments(IList<long> paymentIds)
        {
            // The payment ids are wrapped in IdsModel, the body shape this action takes. The reply
            // is the list of card-fee invoice ids linked to those payments.
            return (await _httpClient.PostList<IdsModel, long>("LoadCardFeeInvoicesByPayments", new IdsModel
            {
                Ids = paymentIds
            })).List.ToList();
        }

        public async Task<ChartOfAccountShortInfoDto> GetDefaultPaymentChartOfAccount(PaymentType type)
        {
            // The payment type goes as a query value; the reply is the short chart-of-account
            // record chosen as the default for that type.
            return await _httpClient.Get<object, ChartOfAccountShortInfoDto>("GetDefaultPaymentChartOfAccount", new { type });
        }

        public async Task<IList<JournalEntryModel>> LoadPaymentsJournals(long paymentId)
        {
            // The action takes a collection, so a single payment id is wrapped in a one-element
            // list; for example, paymentId 42 is sent as Ids [42].
            return await _httpClient.Post<IdsModel, IList<JournalEntryModel>>("LoadPaymentsJournals", new IdsModel
            {
                Ids = new List<long>
                {
                    paymentId
                }
            });
        }

        /// <summary>
        /// The journal entries of the payments named in the query, from the same endpoint as
        /// LoadPaymentsJournals, which takes a collection of payment ids.
        /// </summary>
        public async Task<IList<JournalEntryModel>> Journals(QueryParameters<PaymentPromptParameters> query)
        {
            // When query.Parameters is null, the body carries null Ids rather than an empty list.
            return await _httpClient.Post<IdsModel, IList<JournalEntryModel>>("LoadPaymentsJournals", new IdsModel
            {
                Ids = query.Parameters?.Ids
            });
        }

        public async Task<ChartOfAccountShortInfoDto> GetDefaultRefundChartOfAccount(RefundType type)
        {
            // The refund counterpart of GetDefaultPaymentChartOfAccount, keyed by refund type
            // instead of payment type.
            return await _httpClient.Get<object, ChartOfAccountShortInfoDto>("GetDefaultRefundChartOfAccount", new { type });
        }
    }
}
