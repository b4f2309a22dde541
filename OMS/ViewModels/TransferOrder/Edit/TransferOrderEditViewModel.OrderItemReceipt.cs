/*
 * Searches for items that can be added to this transfer order by delegating to the transfer order
 * service.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Pallet;
using OMS.Models.Shared.TransferOrder;

namespace OMS.ViewModels.TransferOrder.Edit;

public partial class TransferOrderEditViewModel
{
    /// <summary>
    /// Forwards this view model's HostId and ParentId with the caller's type, search text, result
    /// limit and optional location filter; the result may be null.
    /// </summary>
    protected Task<SearchResponseModel<OperationListItemModel>?> GetSearchResponseModel(
        long itemTypeId,
        string? searchText, int maxCount, bool? hasLocations = null)
    {
        return _transferOrderService.SearchOrderItems(HostId, ParentId, itemTypeId,
            searchText, maxCount,
            hasLocations);
    }
}
