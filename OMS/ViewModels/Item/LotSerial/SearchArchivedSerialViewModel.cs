/*
 * Lists archived serial numbers. Search writes a serial number and an item receipt number into the
 * inherited filter and reruns the base search, and results are shown as the service returns them.
 * AutoLoadOnInit is false, and the serial number search screen in this document initializes this
 * list and then calls Search itself.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Item.Item.LotSerial;
using OMS.Remote.Services.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Item.LotSerial
{
    public class SearchArchivedSerialViewModel : ListViewModel<SerialNumberCatalogDto, SerialFilter, SerialNumberCatalogDto>
    {
        public SearchArchivedSerialViewModel(ViewParams viewParams, SerialCatalogService service, NavigationManager navigationManager, Messenger messenger) : base(viewParams, service, navigationManager, messenger)
        {
        }

        public override bool AutoLoadOnInit => false;

        public Task Search(string serialNumber, string itemReceiptNumber)
        {
            Filter.SerialNumber = serialNumber;
            Filter.ItemReceiptNumber = itemReceiptNumber;

            return Search();
        }

        protected override Task ClearFilter()
        {
            // Clearing sets both criteria to null and then searches again, rather than emptying
            // the list.
            Filter.SerialNumber = null;
            Filter.ItemReceiptNumber = null;

            return Search();
        }

        protected override IEnumerable<SerialNumberCatalogDto> MapSearchResultToItems(IEnumerable<SerialNumberCatalogDto> items)
        {
            // Search results and list items are the same DTO type, so they pass through with no
            // mapping.
            return items;
        }
    }
}
