/*
 * Lists serialized inventory through the scan log service. Search writes the serial, item receipt
 * and ship order numbers into the inherited filter and reruns the base search, and results are
 * shown as returned. Like the archived list it does not auto-load, and the serial number search
 * screen initializes it and then calls Search.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Item.Item.LotSerial;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Item.LotSerial
{
    public class SearchSerializedInventoriesViewModel : ListViewModel<SerializedInventoryDto, SerializedInventoryFilter, SerializedInventoryDto>
    {
        public SearchSerializedInventoriesViewModel(ViewParams viewParams, ScanLogService service, NavigationManager navigationManager, Messenger messenger) :
            base(viewParams, service, navigationManager, messenger)
        {
        }

        public override bool AutoLoadOnInit => false;

        public Task Search(string serialNumber, string itemReceiptNumber, string shipOrderNumber)
        {
            Filter.SerialNumber = serialNumber;
            Filter.ItemReceiptNumber = itemReceiptNumber;
            Filter.ShipOrderNumber = shipOrderNumber;

            return Search();
        }

        protected override Task ClearFilter()
        {
            // Clearing sets all three criteria to null, including the ship order number, and then
            // searches again.
            Filter.SerialNumber = null;
            Filter.ItemReceiptNumber = null;
            Filter.ShipOrderNumber = null;

            return Search();
        }

        protected override IEnumerable<SerializedInventoryDto> MapSearchResultToItems(IEnumerable<SerializedInventoryDto> items)
        {
            // Result DTOs become list items unchanged.
            return items;
        }
    }
}
