/*
 * Pairs an optional route pickup stage with the document tag linked to it.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.UserTask;
public class RoutePickupWorkflowStateDto
{
    public RoutePickupStage? Stage { get; set; }

    public DocumentTagInfoDto Tag { get; set; }
}
