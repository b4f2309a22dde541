using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;

namespace OMS.ViewModels.PurchaseOrder.List;

public partial class PurchaseOrderListViewModel : ListViewModel<PurchaseOrderListItemModel, PurchaseOrderFilter, PurchaseOrderListItemViewModel>,
        IListViewModelWithStatuses
{
}
