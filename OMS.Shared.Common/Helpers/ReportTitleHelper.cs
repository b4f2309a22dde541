/*
 * Sale orders that are estimates or in Request or Draft status get saleOrderPdfTitle; every other
 * order gets processedSaleOrderPdfTitle.
 */
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Shared.Common.Helpers;

public class ReportTitleHelper
{
    public static string CreateSaleOrderReportTitle(
        SaleOrderType type,
        SaleOrderStatus status,
        string saleOrderPdfTitle,
        string processedSaleOrderPdfTitle)
    {
        bool isEstimate = type == SaleOrderType.Estimate;
        bool isRequest = status == SaleOrderStatus.Request;
        bool isDraft = status == SaleOrderStatus.Draft;

        return isEstimate || isRequest || isDraft ? saleOrderPdfTitle : processedSaleOrderPdfTitle;
    }
}
