/*
 * Wraps the bill-payment HTTP actions: each method builds a request object or anonymous query,
 * sends it through the client under an action name, and maps the returned DTOs to UI models with
 * PaymentMapper or RecentTransactionMapper. PayBills and UpdatePayment build their bodies with the
 * same MapPaymentForOrder call. PayBills passes a null id and payment type, while UpdatePayment
 * passes model.Id and the caller's type. The class keeps no state besides its injected
 * collaborators.
 */
using OMS.Core.Base;
using OMS.Domain.Models.ActionLog;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Save;
using OMS.Remote.Mappers;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Payment
{
    public class BillPaymentService
    {
        private readonly PaymentMapper _paymentMapper;
        private readonly RecentTransactionMapper _recentTransactionMapper;
        private readonly HttpApiClient _httpClient;

        public BillPaymentService(PaymentMapper paymentMapper, RecentTransactionMapper recentTransactionMapper, HttpApiClient htpClient)
        {
            _paymentMapper = paymentMapper;
            _recentTransactionMapper = recentTransactionMapper;
            _httpClient = htpClient;
            // Runs once, before any method can be called; every method below passes only an action
            // name such as "PayBills" to the client.
            _httpClient.SetRootSegments("BillPayment");
        }
        
        public async Task<IList<AppliedCreditPaymentModel>> LoadFreePayments(
            long vendorId, long? paymentId)
        {
            // The anonymous object carries vendorId and the optional paymentId as the request
            // values.
            var result = await _httpClient.GetList<object, FreePaymentShortInfoDto>("GetFreePayments", new { vendorId, paymentId });
            // Each FreePaymentShortInfoDto becomes an AppliedCreditPaymentModel via the mapper's
            // Map overload.
            return result.List.Select(_paymentMapper.Map).ToList();
        }
        
        public async Task<ApiActionResponseModel<IList<long>,ShowMessageResponseActionModel>> PayBills(
            ReceivePaymentModel model, IList<ReceivePaymentTransactionModel> amounts, long? vendorId)
        {
            // Unlike UpdatePayment, no id or payment type is supplied here.
            var request = _paymentMapper.MapPaymentForOrder(
                id: null,
                paymentType: null, model, amounts, vendorId);
            // The response wrapper, holding a list of ids plus a show-message action, is returned
            // as is without mapping.
            return await _httpClient.Post<PaymentForOrderContract, IList<long>, ShowMessageResponseActionModel>("PayBills", request);
        }
        
        public async Task<bool> UpdatePayment( ReceivePaymentModel model, IList<ReceivePaymentTransactionModel> amounts, long? vendorId, BusinessObjectType? paymentType)
        {
            var request = _paymentMapper.MapPaymentForOrder(id: model.Id, paymentType: paymentType, model, amounts, vendorId);
            return await _httpClient.Post<PaymentForOrderContract, bool>("UpdatePayment", request);
        }

        public async Task<ReceivePaymentModel> LoadPayments(IList<long>? billIds, long? paymentId, BusinessObjectType? paymentType, bool withSplits, long? vendorId)
        {
            // billIds travels as OrderIds, and withSplits is forwarded unchanged.
            var result = await _httpClient.Post<LoadPaymentsModel,PaymentDto>("LoadPayment", new LoadPaymentsModel
            {
                VendorId = vendorId,
                OrderIds = billIds,
                PaymentId = paymentId,
                PaymentType = paymentType,
                WithSplits = withSplits
            });

            return _paymentMapper.Map(result); 
        }

        public async Task<bool> DeletePayment(long id)
        {
            // The id is posted in an IdModel body rather than sent as a query value.
            return await _httpClient.Post<IdModel, bool>("DeletePayment", new IdModel { Id = id });
        }

        public async Task<CanRemovePaymentDto> CanRemovePayment(long id)
        {
            // Unlike the other loaders, the DTO is returned directly without mapping.
            return await _httpClient.Get<object,CanRemovePaymentDto>("CanRemovePayment", new { id });
        }

        public async Task<IList<ActionLogModel>> LoadLogs(long id)
        {
            var logs = await _httpClient.GetList<object, ActionLogDto>("LoadLogs", new { id });

            // Log entries are mapped with the recent-transaction mapper, not the payment mapper.
            return logs.List.Select(_recentTransactionMapper.MapLog).ToList();
        }
    }
}
