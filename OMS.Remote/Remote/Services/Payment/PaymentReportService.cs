/*
 * Requests payment receipt data and rendered receipt documents from the server under the "Reports"
 * and "PaymentReports" root segments. The overloads taking a PaymentReportModel wrap it with its
 * order items in a ReportRequestModel. The overloads taking a ReceivePaymentModel first turn it
 * into a PaymentContract through PaymentMapper and set its UserType. Methods returning Stream call
 * PostStream, and the others read receipt rows from the reply.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Save;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.Payment;
using OMS.Remote.Mappers;
using OMS.Reports.DataSources.Payments;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

#pragma warning disable CS1591, CS1573

namespace OMS.Remote.Services.Payment
{
    public class PaymentReportService
    {
        private readonly HttpApiClient _httpClient;
        private readonly PaymentMapper _paymentMapper;

        public PaymentReportService(HttpApiClient httpApiClient, PaymentMapper paymentMapper)
        {
            _httpClient = httpApiClient;
            _paymentMapper = paymentMapper;
            _httpClient.SetRootSegments("Reports", "PaymentReports");
        }

        public async Task<PaymentReceiptDataSourceRow> CreatePaymentReceiptDataSource(PaymentReportModel model, IList<OrderForPaymentDto> items)
        {
            // Model and items travel together in one ReportRequestModel, the same request shape
            // that CreatePaymentReceiptReport below posts when it wants a stream instead of a row.
            var request = new ReportRequestModel<PaymentReportModel, OrderForPaymentDto>()
            {
                Model = model,
                Items = items
            };
            return await _httpClient.Post<ReportRequestModel<PaymentReportModel, OrderForPaymentDto>, PaymentReceiptDataSourceRow>("CreatePaymentReceiptDataSource", request);
        }

        public async Task<Stream> CreatePaymentReceiptReport(PaymentReportModel model, IList<OrderForPaymentDto> items)
        {
            var request = new ReportRequestModel<PaymentReportModel, OrderForPaymentDto>()
            {
                Model = model,
                Items = items
            };
            return await _httpClient.PostStream("CreatePaymentReceiptReport", request);
        }

        public async Task<IList<PaymentReceiptDataSourceRow>> CreatePaymentReceiptDataSource(ReceivePaymentModel model, long? customerOrVendorId, UserType userType)
        {
            // The caller's UserType is applied to the mapped contract, so this overload serves
            // customers and vendors alike; the reply's List is copied into a new list with ToList.
            var contract = _paymentMapper.Map(model, customerOrVendorId);
            contract.UserType = userType;
            return (await _httpClient.PostList<PaymentContract, PaymentReceiptDataSourceRow>("CreatePaymentReceiptDataSourceByPaymentContract", contract)).List.ToList();
        }

        public async Task<Stream> CreatePaymentReceiptReport(ReceivePaymentModel model, long? customerId)
        {
            var contract = _paymentMapper.Map(model, customerId);
            contract.UserType = UserType.Customer;
            return await _httpClient.PostStream("CreatePaymentReceiptReportByPaymentContract", contract);
        }

        public async Task<Stream> CreateVendorPaymentReceiptReport(ReceivePaymentModel model, long? vendorId)
        {
            var contract = _paymentMapper.Map(model, vendorId);
            // Customer and vendor receipt reports post to the same endpoint, and only the UserType
            // set here tells them apart.
            contract.UserType = UserType.Vendor;
            return await _httpClient.PostStream("CreatePaymentReceiptReportByPaymentContract", contract);
        }
    }
}
