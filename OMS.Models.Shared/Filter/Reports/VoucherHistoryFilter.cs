/*
 * Adds nothing to the base report filter; voucher history gets its own filter type.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports;

public class VoucherHistoryFilter : BaseReportFilter
{

}
