using System.Threading.Tasks;

namespace OMS.Schedule.Helpers.Report;

/// <summary>
/// Quick print of an assembly order: sends the pick list of the order's lines straight to the
/// printer, without a preview.
/// </summary>
public class AssemblyShippingReportService
{
    private readonly ProductionSchedulePrintService _productionSchedulePrintService;

    public AssemblyShippingReportService(ProductionSchedulePrintService productionSchedulePrintService)
    {
        _productionSchedulePrintService = productionSchedulePrintService;
    }

    public Task<bool> Prepare(OrderReportPrintModel printModel)
    {
        return _productionSchedulePrintService.PrintPickReport(printModel.Window, printModel.ItemIds, quickPrint: true);
    }
}
