/*
 * Row-level route pickup status: a nullable stage, a tag color and an in-transit flag.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Interfaces;

public interface IRoutePickupStatusRow
{
    RoutePickupStage? RoutePickupStage { get; set; }

    string RoutePickupTagColor { get; set; }

    bool IsRoutePickupInTransit { get; set; }
}
