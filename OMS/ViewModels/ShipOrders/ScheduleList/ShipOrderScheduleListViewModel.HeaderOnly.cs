using DevExpress.XtraPrinting;
using NLog;
using OMS.Helpers;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ShipOrder;
using OMS.Reports;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models.Enums;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.ShipOrders.ScheduleList.Helpers;
using OMS.ViewModels.ShipOrders.ScheduleList.Models;
using System.Windows;

namespace OMS.ViewModels.ShipOrders.ScheduleList
{
	public partial class ShipOrderScheduleListViewModel : SelectableListViewModel<ShipOrderScheduleListItemModel, ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>, IListViewModelWithStatuses, IListViewModel
	{
	}
}
