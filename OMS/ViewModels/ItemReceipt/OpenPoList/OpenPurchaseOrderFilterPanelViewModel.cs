using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;

namespace OMS.ViewModels.ItemReceipt.OpenPoList
{
    /// <summary>
    /// The filter panel of the open purchase order list: it edits the list's filter and offers the
    /// warehouses to filter by.
    /// </summary>
    public class OpenPurchaseOrderFilterPanelViewModel
    {
        private readonly WarehouseService _warehouseService;

        public OpenPurchaseOrderFilterPanelViewModel(OpenPurchaseOrderFilter filter, WarehouseService warehouseService)
        {
            Filter = filter;
            _warehouseService = warehouseService;
        }

        public OpenPurchaseOrderFilter Filter { get; }

        public IList<WarehouseDto> Warehouses { get; private set; } = new List<WarehouseDto>();

        /// <summary>
        /// Loads the warehouses the panel offers.
        /// </summary>
        public async Task Init()
        {
            Warehouses = await _warehouseService.Search(new NameFilter());
        }
    }
}
