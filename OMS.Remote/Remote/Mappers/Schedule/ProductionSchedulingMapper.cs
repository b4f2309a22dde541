/*
 * Converts server schedule DTOs and filter models into the client models used for production
 * scheduling: filters, schedule and production list rows, day capacity planning, zone summaries,
 * start-production batches, production plans and line scheduling details. Larger mappers build
 * their nested lists by passing the smaller ones to Select as method groups, so a change to a
 * small mapper shows up in every model that nests it. Most fields are copied one to one. The real
 * differences lie in renamed fields, nullable quantities and how each mapper treats a null
 * collection. No call order is required between the methods.
 */
using OMS.Domain.Models.Schedule.Common.Base;
using OMS.Domain.Models.Schedule.Production;
using OMS.Models.Schedule.Common.Base.Filters;
using OMS.Models.Schedule.Common.Base.Objects;
using OMS.Models.Schedule.Production;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Common;
using OMS.Models.Schedule.Common.ScheduleZone;
using OMS.Models.Schedule.Production.Filters;
using OMS.Models.Schedule.Production.Scheduling;
using OMS.Models.Schedule.Production.StartProduction;
using OMS.Models.Shared;
using OMS.Schedule.Common.Models;
using OMS.Schedule.Common.Models.Filters;
using OMS.Schedule.Common.Models.ShippingZone;
using OMS.Schedule.Production.Models;
using OMS.Schedule.Production.Models.Filter;
using OMS.Schedule.Production.Models.Scheduling;
using OMS.Schedule.Production.Models.StartProduction;
using OMS.Models.Shared.Tags;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Notes;
using ProductionPlanModel = OMS.Schedule.Production.Models.Scheduling.ProductionPlanModel;

namespace OMS.Remote.Mappers.Schedule
{
	/// <summary>
	/// Turns server DTOs and filter models into the client's schedule models. Each call builds a
	/// new object. The only state is the tag mapper used for line tags.
	/// </summary>
	public class ProductionSchedulingMapper
	{

		private readonly OrderTagMapper _orderTagMapper;

		/// <summary>
		/// The mapper is stored as given and is read only when line scheduling info is mapped, to
		/// convert each tag.
		/// </summary>
		public ProductionSchedulingMapper(OrderTagMapper orderTagMapper)
		{
			_orderTagMapper = orderTagMapper;
		}

		public ScheduleFilter MapFilter(ScheduleFilterModel filter)
		{
			var result = new ScheduleFilter();
			// The shared paging, date, order, customer and zone fields are filled first. The
			// tab-specific fields follow and never overlap them.
			MapFilterBase(filter, result);

			// These four fields exist only on ScheduleFilter. ItemId is the only one the
			// production overload also sets.
			result.Tab = filter.Tab;
			result.OnlyShippingScheduled = filter.OnlyShippingScheduled;
			result.Unread = filter.Unread;
			result.ItemId = filter.ItemId;
			return result;
		}

		public ProductionFilter MapFilter(ProductionFilterModel filter)
		{
			var result = new ProductionFilter();
			// Same base mapping as the schedule filter. Only Bucket, BatchNumber and ItemId differ
			// between the two filter kinds.
			MapFilterBase(filter, result);

			result.Bucket = filter.Bucket;
			result.BatchNumber = filter.BatchNumber;
			result.ItemId = filter.ItemId;
			return result;
		}

		/// <summary>
		/// Each field is assigned as the DTO holds it. Unlike ZoneIds in MapFilterBase, no
		/// collection here goes through ToArray or Select, so Ids, ProductionPlanIds, RelatedOrders
		/// and Items reach the model unchanged.
		/// </summary>
		public ProductionScheduleListModel Map(ProductionSchedulingDto dto)
		{
			var result = new ProductionScheduleListModel
			{
				Ids = dto.Ids,
				Id = dto.Id,
				Name = dto.Name,
				BusinessObjectType = dto.BusinessObjectType,
				CustomerName = dto.CustomerName,
				CustomerDisplayName = dto.CustomerDisplayName,
				CustomerPO = dto.CustomerPO,
				ShipTo = dto.ShipTo,
				Qty = dto.Qty,
				InProd = dto.InProd,
				PreShippingDate = dto.PreShippingDate,
				ScheduledDate = dto.ScheduledDate,
				ProductionConfirmationStatus = dto.ProductionConfirmationStatus,
				ConfirmationUserName = dto.ConfirmationUserName,
				ZoneName = dto.ZoneName,
				TruckName = dto.TruckName,
				StopCount = dto.StopCount,
				InventoryAvailability = dto.InventoryAvailability,
				InventoryAvailableDate = dto.InventoryAvailableDate,
				ProductionScheduleDate = dto.ProductionScheduleDate,
				ProductionStatus = dto.ProductionStatus,
				MachineCount = dto.MachineCount,
				Total = dto.Total,
				ProdScheduleQty = dto.ProdScheduleQty,
				ProductionPlanIds = dto.ProductionPlanIds,
				
				UnRead = dto.UnRead,
				AssemblyOrderId = dto.AssemblyOrderId,
				LandedCostAmount = dto.LandedCostAmount,
				LandedCostAmountPerQty = dto.LandedCostAmountPerQty,
				PickedStatus = dto.PickedStatus,
				RelatedOrders = dto.RelatedOrders,
				Items = dto.Items
			};
			return result;
		}

		/// <summary>
		/// Several names change on the way across: CustomerPO becomes CustomerPo, Ordered becomes
		/// OrderedQty, SchedulingsQty becomes SchedQty, and WorkOrderId and WorkOrderNumber become
		/// WorkorderId and WorkorderNumber. Keep this in mind when adding a field.
		/// </summary>
		public ProductionLineScheduleListItemModel Map(ProductionLineListItemModel dto)
		{
			// UnschedQty and ProdQty are the only nullable inputs flattened here.
			// GetValueOrDefault turns a null into the default of the underlying type, so for a
			// number a missing ProductionQty shows as 0 instead of staying null.
			return new ProductionLineScheduleListItemModel
			{
				Id = dto.Id,

				RequestId = dto.RequestId,
				SchedulingId = dto.SchedulingId,
				SchedulingNumber = dto.SchedulingNumber,
				Customers = dto.Customers,
				CustomerPo = dto.CustomerPO,
				OrderedQty = dto.Ordered,
				ShippedQty = dto.ShippedQty,

				RequestNumber = dto.RequestNumber,
                SaleOrders = dto.SaleOrders,
                WorkorderId = dto.WorkOrderId,
				WorkorderNumber = dto.WorkOrderNumber,

                WorkOrderStatus = dto.WorkOrderStatus,
				SchedQty = dto.SchedulingsQty,
				UnschedQty = dto.UnschedulingsQty.GetValueOrDefault(),
				ProdQty = dto.ProductionQty.GetValueOrDefault(),


				UnitOfMeasure = dto.UnitOfMeasure,
				UnRead = dto.UnRead,


				ShippingDate = dto.ShippingDate,
				ItemId = dto.ItemId,
				ItemName = dto.ItemName,
				Description = dto.Description,
				SecondaryDescription = dto.SecondaryDescription,
				ProductionInfo = dto.ProductionInfo,
				InProduction = dto.InProduction,
				ReadyToShip = dto.ReadyToShip,
				SaleOrderItemIds = dto.SaleOrderItemIds,
				DateRequested = dto.DateRequested,
				RequestedQty = dto.RequestedQty,
				RequestedUnitOfMeasure = dto.RequestedUnitOfMeasure,
				WarehouseName = dto.WarehouseName,
				ProductionWarehouseName = dto.ProductionWarehouseName,
				CreatedBySaleOrder = dto.CreatedBySaleOrder,

				ItemReceipts = dto.ItemReceipts,
				NeedToProduceList = dto.NeedToProduceList,
				AvailableList = dto.AvailableList,


			};
		}

		/// <summary>
		/// Called once for each element by the day planning and plan mappers. It copies the
		/// quantity and stop count without deriving anything.
		/// </summary>
		public ZoneDayInfoModel MapZoneInfo(ZoneDayInfoDto dto)
		{
			return new ZoneDayInfoModel
			{
				Id = dto.Id,
				Name = dto.Name,
				QtyInZone = dto.QtyInZone,
				StopsCount = dto.StopsCount
			};
		}

		/// <summary>
		/// Shared by day planning, start-production and plan mapping, so a change here affects all
		/// three.
		/// </summary>
		public PerformerDayCapacityInfoModel MapPerformerDayCapacityInfo(PerformerDayCapacityInfoDto dto)
		{
			return new PerformerDayCapacityInfoModel
			{
				Id = dto.Id,
				Name = dto.Name,
				Capacity = dto.Capacity,
				UsedCapacity = dto.UsedCapacity,
			};
		}

		public DayProductionPlaningModel Map(DayProductionPlaningDto dto)
		{
			// Unlike MapPlan, neither list uses ?., so a null PerformerDayCapacityInfo or
			// ZoneDayInfo makes Select throw ArgumentNullException. Callers must send both lists,
			// though an empty list is fine and yields an empty list.
			return new DayProductionPlaningModel
			{
				Date = dto.Date,
				PerformerDayCapacityInfo = dto.PerformerDayCapacityInfo.Select(MapPerformerDayCapacityInfo).ToList(),
				ZoneDayInfo = dto.ZoneDayInfo.Select(MapZoneInfo).ToList()
			};
		}

		public ScheduleZoneInfoModel Map(ScheduleZoneInfoDto dto)
		{
			return new ScheduleZoneInfoModel
			{
				Id = dto.Id,
				Name = dto.Name,
				Qty = dto.Qty,
				CustomerInfos = dto.CustomerInfos?.Select(Map).ToList()
			};
		}

		public ScheduleZoneCustomerInfoModel Map(ScheduleZoneCustomerInfoDto dto)
		{
			return new ScheduleZoneCustomerInfoModel
			{
				Name = dto.Name,
				Qty = dto.Qty
			};
		}

		public ScheduleDaysCounter MapCounter(ScheduleDaysCounterDto dto)
		{
			// Only the two counters are copied, and no total is derived from them.
			return new ScheduleDaysCounter
			{
				TodayCounter = dto.TodayCounter,
				TomorrowCounter = dto.TomorrowCounter
			};
		}

		/// <summary>
		/// A smaller row than the schedule list row. It carries BatchNumber but no confirmation,
		/// truck or landed cost fields.
		/// </summary>
		public ProductionListModel Map(ProductionListItemDto dto)
		{
			return new ProductionListModel
			{
				Ids = dto.Ids,
				Id = dto.Id,
				Name = dto.Name,
				BusinessObjectType = dto.BusinessObjectType,
				BatchNumber = dto.BatchNumber,
				InventoryAvailability = dto.InventoryAvailability,
				CustomerName = dto.CustomerName,
				ShipTo = dto.ShipTo,
				Qty = dto.Qty,
				ScheduledDate = dto.ScheduledDate,
				ZoneName = dto.ZoneName,
				MachineCount = dto.MachineCount,
				UnRead = dto.UnRead
			};
		}

		public StartProductionModel Map(StartProductionDto dto)
		{
			return new StartProductionModel
			{
				BatchNumber = dto.BatchNumber,
				Items = dto.Items.Select(Map).ToList(),
				PerformerCapacities = dto.PerformerCapacities.Select(MapPerformerDayCapacityInfo).ToList()
			};
		}

		/// <summary>
		/// Copies the fields common to every schedule filter. Both public MapFilter overloads call
		/// this before setting their own fields.
		/// </summary>
		private void MapFilterBase(BaseScheduleFilterModel filter, ScheduleFilterBase result)
		{
			// Paging and date bounds are copied as given. No range or order check is made here, so
			// a Skip of 0 with a Take of 50 passes through exactly as 0 and 50.
			result.Skip = filter.Skip;
			result.Take = filter.Take;
			result.StartDate = filter.StartDate;
			result.EndDate = filter.EndDate;
			result.OrderNumber = filter.OrderNumber;
			result.CustomerId = filter.CustomerId;
			result.CustomerPO = filter.CustomerPO;
			// ToArray gives the filter its own array, so later edits to the source ZoneIds do not
			// reach it. Null stays null, which leaves the zone criterion unset.
			result.ZoneIds = filter.ZoneIds?.ToArray();
		}

		/// <summary>
		/// Private because it is only used for the items of a start-production batch.
		/// </summary>
		private StartProductionItemModel Map(StartProductionItemDto dto)
		{
			return new StartProductionItemModel
			{
				ProductionRequestIds = dto.ProductionRequestIds,
				ProductionPlanIds = dto.ProductionPlanIds,
				OrderNumbers = dto.OrderNumbers,
				CustomerNames = dto.CustomerNames,
				ItemId = dto.ItemId,
				Name = dto.Name,
				Description = dto.Description,
				Qty = dto.Qty,
				Performer = dto.Performer,
				Trackable = dto.Trackable
			};
		}

		public ProductionPlanSchedulingModel MapPlan(ProductionPlanSchedulingDto dto)
		{
			// Every list here uses ?., so a null list in the DTO stays null in the model, while an
			// empty list maps to an empty list. Consumers of ProductionPlanSchedulingModel must
			// therefore handle null lists, unlike consumers of the day planning model.
			return new ProductionPlanSchedulingModel
			{
				Date = dto.Date,
				PerformerDayInfos = dto.PerformerDayInfos?.Select(MapPerformerDayCapacityInfo).ToList(),
				ZoneInfos = dto.ZoneInfos?.Select(MapZoneInfo).ToList(),
				PlanItems = dto.PlanItems?.Select(MapPlanItem).ToList()
			};
		}

		public ProductionRequestProductionInfoModel MapProductionInfo(ProductionRequestProductionInfo dto)
		{
			return new ProductionRequestProductionInfoModel
			{
				OrderNumber = dto.OrderNumber,
				CustomerName = dto.CustomerName,
				Name = dto.Name,
				Description = dto.Description,
				Qty = dto.Qty,
				PerformerName = dto.PerformerName,
				ZoneName = dto.ZoneName,
				Date = dto.Date
			};
		}

		/// <summary>
		/// Used only through MapPlan for each plan item. IsNew is passed through unchanged.
		/// </summary>
		private ProductionPlanModel MapPlanItem(ProductionPlanDto dto)
		{
			// ProductionPlanModel resolves through the using alias to the type in the Scheduling
			// models namespace.
			return new ProductionPlanModel
			{
				IsNew = dto.IsNew,
				ProductionRequestIds = dto.ProductionRequestIds,
				Name = dto.Name,
				Description = dto.Description,
				OrderNumbers = dto.OrderNumbers,
				CustomerNames = dto.CustomerNames,
				Qty = dto.Qty,
				ZoneName = dto.ZoneName,
				Date = dto.Date,
				Performer = dto.Performer
			};
		}

		/// <summary>
		/// Descriptions and Tags differ on null input: a null Descriptions stays null, but Tags is
		/// never null in the result.
		/// </summary>
		public ProductionLineSchedulingInfoModel Map(ProductionLineSchedulingInfoDto dto)
		{
			return new ProductionLineSchedulingInfoModel
			{
				Id = dto.Id,

				WorkOrderId = dto.WorkOrderId,
				WorkOrderNumber = dto.WorkOrderNumber,
				ItemName = dto.ItemName,
				ItemDescription = dto.ItemDescription,
				OrderedQty = dto.OrderedQty,

				Performer = dto.Performer,
				Priority = dto.Priority,
				Qty = dto.Qty,
				ScheduleDate = dto.ScheduleDate,

				Customers = dto.Customers,
				SaleOrders = dto.SaleOrders,
				SaleOrderItemIds = dto.SaleOrderItemIds,

				Descriptions = dto.Descriptions?.Select(Map).ToList(),
				Tags = new ObservableCollection<TagModel>(dto.Tags?.Select(_orderTagMapper.Map).ToList() ?? new List<TagModel>()),
			};
		}
		/// <summary>
		/// Two fields are renamed: Description becomes Text and EntityType becomes Type.
		/// DescriptionType keeps its name, so the two type fields must not be mixed up. The Bold,
		/// Italic and Underlined formatting flags are copied unchanged.
		/// </summary>
		public OrderDescriptionModel Map(OrderDescriptionDto model)
		{
			return new OrderDescriptionModel
			{
				Text = model.Description,
				Id = model.Id,
				DescriptionType = model.DescriptionType,
				Type = model.EntityType,
				IsCustomerDescriptionSet = model.IsCustomerDescriptionSet,
				ShowAsDefault = model.ShowAsDefault,

                Bold = model.Bold,
				Italic = model.Italic,
				Underlined = model.Underlined
            };
		}
	}
}
