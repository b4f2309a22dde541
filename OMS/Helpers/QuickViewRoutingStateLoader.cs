/*
 * Reads a document's routing state from the shipping schedule service and reduces it to a pickup
 * tag name, a tag color and an in-transit flag. It also saves a planned shipping zone and pickup
 * date through the same service. Load gives an empty state when the service returns none.
 */
using System.Threading.Tasks;
using OMS.Schedule.Shipping.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Models.Shared.Base;


namespace OMS.Helpers
{
    /// <summary>
    /// An immutable result: its values are set only through the constructor.
    /// </summary>
    public class QuickViewRoutingState
    {
        public QuickViewRoutingState()
        {
        }

        public QuickViewRoutingState(string tagName, string tagColor, bool isRouteInTransit)
        {
            TagName = tagName;
            TagColor = tagColor;
            IsRouteInTransit = isRouteInTransit;
        }

        public string TagName { get; }
        public string TagColor { get; }
        public bool IsRouteInTransit { get; }
    }

    public class QuickViewRoutingStateLoader
    {
        private readonly ShippingScheduleService _shippingScheduleService;

        public QuickViewRoutingStateLoader(ShippingScheduleService shippingScheduleService)
        {
            _shippingScheduleService = shippingScheduleService;
        }

        public async Task<QuickViewRoutingState> Load(BusinessObjectType entityType, long entityId)
        {
            var state = await _shippingScheduleService.LoadDocumentRoutingState(entityType, entityId);
            if (state == null)
            {
                // An empty state has no tag name or color and is not in transit.
                return new QuickViewRoutingState();
            }

            // The in-transit flag depends on the route id, the route status and the pickup stage
            // together.
            var isInTransit = RoutePickupInTransitRule.IsRouteInTransit(
                state.ShippingRouteId,
                state.ShippingRouteStatus,
                state.RoutePickupStage);

            return new QuickViewRoutingState(state.RoutePickupTagName, state.RoutePickupTagColor, isInTransit);
        }

        /// <summary>
        /// Saves the planned pickup date and shipping zone of the document; false when the plan was
        /// not saved. A request without a document id saves nothing.
        /// </summary>
        public async Task<bool> SaveRoutingPlanningAsync(QuickViewRoutingPlanningRequest request)
        {
            // A null request also returns false without calling the service.
            if (request?.EntityId == null)
            {
                return false;
            }

            return await _shippingScheduleService.SaveDocumentRoutingPlanning(
                new IdTypeModel(request.EntityId.Value, request.EntityType),
                request.PlannedShippingZoneId,
                request.PlannedShippingDate);
        }
    }
}
