/*
 * Enumerates why a document could not be added to a route, each with matching Name and Description
 * text. None is 0 and so is the enum's default value, which means an unset result reads as None
 * rather than as any rejection reason.
 */
namespace OMS.Shared.Common.Enums;

using System.ComponentModel;
using OMS.Shared.Common.Attributes;

public enum AddRoutingDocumentRejectionReason
{
    [Name("None")]
    [Description("None")]
    None,

    [Name("Not Found")]
    [Description("Not Found")]
    NotFound,

    [Name("Already On Route")]
    [Description("Already On Route")]
    AlreadyOnRoute,

    [Name("Not In Pickup Workflow")]
    [Description("Not In Pickup Workflow")]
    NotInPickupWorkflow,

    [Name("Stage Not Routable")]
    [Description("Stage Not Routable")]
    StageNotRoutable,

    [Name("Status Not Routable")]
    [Description("Status Not Routable")]
    StatusNotRoutable,

    [Name("Unsupported Document Type")]
    [Description("Unsupported Document Type")]
    UnsupportedDocumentType,
}
