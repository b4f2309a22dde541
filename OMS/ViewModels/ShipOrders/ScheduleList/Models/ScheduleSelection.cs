/*
 * Holds the ship orders and routing documents chosen in the schedule list; both lists start empty.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.ShipOrders.ScheduleList.Models;

public class ScheduleSelection
{
	public ScheduleSelection()
	{
		ShipOrderIds = new List<long>();
		RoutingDocuments = new List<IdTypeModel>();
	}

	public List<long> ShipOrderIds { get; set; }

	public List<IdTypeModel> RoutingDocuments { get; set; }

	/// <summary>
	/// Builds a new list with the ship orders first, each tagged as ShipOrder, followed by the
	/// routing documents in their stored order.
	/// </summary>
	public List<IdTypeModel> AllDocuments()
	{
		List<IdTypeModel> list = ShipOrderIds.Select((long x) => new IdTypeModel(x, BusinessObjectType.ShipOrder)).ToList();
		list.AddRange(RoutingDocuments);
		return list;
	}
}
