/*
 * Saves a ship order report from its parameters and returns a string; ignoreShowDialog defaults to
 * false.
 */
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.Report.ShipOrder;

public interface IShipOrderReport
{
    Task<string> SaveReport(ShipOrderReportParam param, bool ignoreShowDialog = false);
}
