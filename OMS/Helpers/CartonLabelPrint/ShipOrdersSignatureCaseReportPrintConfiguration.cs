using System;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Providers;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Reports.ShipOrder;
using OMS.Remote.Services.Orders;
using OMS.ViewModels.Core.Locators;

namespace OMS.Helpers.CartonLabelPrint
{
    /// <summary>
    /// The signature label of a ship order's case or line: the order's generic label (its signature
    /// memo included) with the lead time as its date and the case's quantity and packaging on it.
    /// </summary>
    public class ShipOrdersSignatureCaseReportPrintConfiguration
    {
        /// <summary>
        /// The label of one case (a packing item of the order).
        /// </summary>
        public ShipOrdersSignatureCaseReportPrintConfiguration(BuildGenericLabelsReportModel model, ShipOrderPackingItemDto packingItem, DateTime leadTime, bool groupByItems = false)
        {
            Model = model;
            Qty = packingItem?.Qty;
            PackagingName = packingItem?.FreightPacking?.Name;
            LeadTime = leadTime;
            GroupByItems = groupByItems;
        }

        /// <summary>
        /// The summary label of one order line.
        /// </summary>
        public ShipOrdersSignatureCaseReportPrintConfiguration(BuildGenericLabelsReportModel model, ShipOrderItemModel item, DateTime leadTime, bool groupByItems = false)
        {
            Model = model;
            Qty = item?.ShippedQty;
            PackagingName = item?.Name;
            LeadTime = leadTime;
            GroupByItems = groupByItems;
        }

        public BuildGenericLabelsReportModel Model { get; }

        public decimal? Qty { get; }

        public string PackagingName { get; }

        public DateTime LeadTime { get; }

        /// <summary>
        /// Grouped labels carry the box count, so they print at every generic label size.
        /// </summary>
        public bool GroupByItems { get; }

        /// <summary>
        /// Builds the order's generic label rows, puts the lead time, quantity and packaging on
        /// them and prints them; with quickPrint straight to the generic label printer, otherwise
        /// in the preview.
        /// </summary>
        public async Task PrintAsync(bool quickPrint)
        {
            var rows = (await DependencyLocatorBase.Resolve<LabelReportService>().BuildGenericLabelsDataSources(Model)).ToList();
            foreach (var row in rows)
            {
                row.Date = LeadTime;
                row.TotalQty = Qty ?? row.TotalQty;
                row.PackagingName = PackagingName ?? row.PackagingName;
                row.ShowBoxCount = row.ShowBoxCount || GroupByItems;
            }

            await DependencyLocatorBase.Resolve<LabelPrintProvider>().PrintGenericLabels(rows, quickPrint);
        }
    }
}
