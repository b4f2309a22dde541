using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;

namespace OMS.ViewModels.ShipOrders.ScheduleList;

public partial class ShipOrderScheduleListViewModel : SelectableListViewModel<ShipOrderScheduleListItemModel, ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>, IListViewModelWithStatuses
{
}
