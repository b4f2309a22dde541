/*
 * Report request that names documents by id, adding point-of-sale, receipt size and route stop
 * number options to the base print settings.
 */
using OMS.Models.Shared.Enums.LabelSize;

namespace OMS.Models.Shared.Reports;

public class ReportRequestByIdsModel : ReportRequestBaseModel
{
	public IList<long> Ids { get; set; }
	public bool IsPos { get; set; }
	public PaymentReceiptSize? ReceiptSize { get; set; }
	public bool SuppressRouteStopNumbers { get; set; }
}
