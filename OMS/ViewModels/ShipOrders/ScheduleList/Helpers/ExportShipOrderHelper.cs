using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Core.Providers;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Settings;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.ShipOrders.ScheduleList
{
    /// <summary>
    /// The shipping schedule's Excel exports: the rows given are exported through the ship order
    /// report service (the schedule list, or the 3PL sheet) into a file the user chooses. The
    /// company is the signed-in one, whose session the server reads; the owner window is the
    /// window the save dialog belongs to.
    /// </summary>
    public static class ExportShipOrderHelper
    {
        private const string ListFileName = "Shipping_Schedule";
        private const string ThreePlFileName = "Shipping_Schedule_3PL";

        /// <summary>
        /// The filter the 3PL export starts from: every order of the rows, without date limits.
        /// </summary>
        public static ShippingScheduleFilter Default3PlFilter(long? companyId)
        {
            return new ShippingScheduleFilter
            {
                StartDate = null,
                EndDate = null,
                ViewAll = true
            };
        }

        /// <summary>
        /// The company settings the 3PL export runs with.
        /// </summary>
        public static Task<CompanySettingsDto> Load3PlSettings(long? companyId)
        {
            return DependencyLocatorBase.Resolve<CompanySettingsProvider>().Get();
        }

        public static async Task ExportToExcel3Pl(IList<ShipOrderScheduleListItemViewModel> items, ShippingScheduleFilter filter,
            CompanySettingsDto settings, Window owner, long? companyId)
        {
            var ids = ShipOrderIds(items);
            filter.Ids = ids;
            var stream = await DependencyLocatorBase.Resolve<ShipOrderPrintManager>()
                .CreateShippingSchedule3PlExcelReport(new ReportFilter<ShippingScheduleFilter> { ObjectFilter = filter, SelectedIds = ids });
            await SaveAsync(stream, ThreePlFileName);
        }

        public static async Task ExportToExcel(IList<ShipOrderScheduleListItemViewModel> items, ShippingScheduleFilter filter,
            CompanySettingsDto loadSettings, Window owner, long? companyId, bool onlyNotReserved, bool showItems, bool groupByZone)
        {
            var ids = ShipOrderIds(items);
            filter.Ids = ids;
            filter.OnlyNotReserved = onlyNotReserved;
            filter.ShowItems = showItems;
            filter.GroupByZone = groupByZone;
            var stream = await DependencyLocatorBase.Resolve<ShipOrderPrintManager>()
                .CreateShippingScheduleListExcelReport(new ReportFilter<ShippingScheduleFilter> { ObjectFilter = filter, SelectedIds = ids });
            await SaveAsync(stream, ListFileName);
        }

        private static List<long> ShipOrderIds(IEnumerable<ShipOrderScheduleListItemViewModel> items) =>
            items.Where(x => x.Model?.IsShipOrderRow == true && x.Model.ShipOrder?.Id != null)
                .Select(x => x.Model.ShipOrder.Id.Value)
                .Distinct()
                .ToList();

        /// <summary>
        /// Asks for the Excel file and writes the stream to it; nothing is written when the user
        /// cancels.
        /// </summary>
        private static async Task SaveAsync(Stream stream, string fileName)
        {
            var dialog = DependencyLocatorBase.Resolve<DialogHelper>().ShowExcelFileDialog(fileName);
            if (dialog == null || stream == null)
            {
                return;
            }

            await using var file = File.Create(dialog.FileName);
            await stream.CopyToAsync(file);
        }
    }
}
