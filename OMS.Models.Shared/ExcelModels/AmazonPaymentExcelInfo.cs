/*
 * Groups a list of Amazon payment records with a list of order-for-payment records.
 */
using OMS.Models.Shared.Payment;

namespace OMS.Models.Shared.ExcelModels;

public class AmazonPaymentExcelInfo
{
	public IList<AmazonPaymentInfoModel> PaymentInfos { get; set; }

	public IList<OrderForPaymentDto> OrderForPaymentsDto { get; set; }
}
