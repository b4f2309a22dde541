using System;
using System.Threading.Tasks;
using OMS.Shared.Common.Enums;

namespace OMS.Schedule.Helpers.Report;

/// <summary>
/// Prints an order report with a preview, by the order's business object type. Assembly orders
/// print the pick list of their lines.
/// </summary>
public class OrderReportService
{
    private readonly ProductionSchedulePrintService _productionSchedulePrintService;

    public OrderReportService(ProductionSchedulePrintService productionSchedulePrintService)
    {
        _productionSchedulePrintService = productionSchedulePrintService;
    }

    public Task<bool> Print(OrderReportPrintModel printModel)
    {
        switch (printModel.BusinessObjectType)
        {
            case BusinessObjectType.AssemblyOrder:
                return _productionSchedulePrintService.PrintPickReport(printModel.Window, printModel.ItemIds, quickPrint: false);
            default:
                throw new NotSupportedException($"No order report for {printModel.BusinessObjectType}.");
        }
    }
}
