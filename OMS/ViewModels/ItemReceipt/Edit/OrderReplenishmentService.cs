using System.Linq;
using System.Threading.Tasks;
using OMS.Helpers.Report;
using OMS.Models.Shared.OrderAllocationInfo.Params;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    /// <summary>
    /// Prints the allocation of an order's items.
    /// </summary>
    public class OrderReplenishmentService
    {
        private readonly ItemReceiptService _itemReceiptService;
        private readonly ReportsPrintService _reportsPrintService;

        public OrderReplenishmentService(ItemReceiptService itemReceiptService, ReportsPrintService reportsPrintService)
        {
            _itemReceiptService = itemReceiptService;
            _reportsPrintService = reportsPrintService;
        }

        /// <summary>
        /// Loads the current allocation of the order's items and prints the allocation report;
        /// only item receipts are handled, and nothing is printed when no item is allocated.
        /// </summary>
        public async Task GetAndPrintLastAllocation(long orderId, BusinessObjectType type)
        {
            if (type != BusinessObjectType.ItemReceipt)
            {
                return;
            }

            var groups = await _itemReceiptService.LoadOrderAllocationInfo(new LoadOrderAllocationInfoParam { Id = orderId });

            if (groups?.Any() == true)
            {
                await _reportsPrintService.PrintOrderAllocationInfoReport(groups);
            }
        }
    }
}
