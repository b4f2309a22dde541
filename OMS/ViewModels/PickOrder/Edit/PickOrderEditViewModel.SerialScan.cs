/*
 * Opens the bulk serial-number scan view, then reloads every item's scanned quantity and clears
 * the picked-quantity lost-focus flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.PickOrder;
using OMS.Models.Shared;
using OMS.Utils;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.PickOrder.Edit
{
    public partial class PickOrderEditViewModel : EditWithCustomDataViewModel<PickOrderModel>
    {
        private async Task ScanSerialNumbers()
        {
            _navigationExplorer.ShowBulkScanSerialNumbers();

            // Only items that already have an Id are sent to the service.
            IList<QtyModel> qtyModels = await _pickOrderItemService.LoadScannedQtyAsync(Items.Where(x => x.Model.Id != null).Select(x => x.Model.Id.Value).ToList());

            foreach (var item in Items)
            {
                // Items with no Id or no matching result get zero.
                item.ScannedQty = qtyModels.FirstOrDefault(x => x.Id == item.Model.Id)?.Qty ?? 0;
            }

            _isPickedQtyLostFocus = false;
        }
    }
}
