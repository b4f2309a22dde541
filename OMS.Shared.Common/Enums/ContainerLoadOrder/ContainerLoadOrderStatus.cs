/*
 * Lists the statuses of a container load order, each with an explicit number. Members 0 to 4 carry
 * a display name, a label, a hex colour and a selectability flag, while the rest carry labels
 * only.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ContainerLoadOrder;

/// <summary>
/// Only Departed and Arrived are user-selectable; Draft, Booked and Received carry
/// CanBeSelected(false), so they are not offered as choices. Draft and Received share the same grey
/// colour.
/// </summary>
public enum ContainerLoadOrderStatus
{
    [Name("Draft")]
    [Description("Draft")]
    [StatusColor("#757575")]
    [CanBeSelected(false)]
    Draft = 0,
    [Name("Booked")]
    [Description("Booked")]
    [StatusColor("#EF9721")]
    [CanBeSelected(false)]
    Booked = 1,
    [Name("Departed")]
    [Description("Departed")]
    [StatusColor("#2196F3")]
    [CanBeSelected(true)]
    Departed = 2,
    [Name("Arrived")]
    [Description("Arrived")]
    [StatusColor("#4CAF50")]
    [CanBeSelected(true)]
    Arrived = 3,
    [Name("Received")]
    [Description("Received")]
    [StatusColor("#757575")]
    [CanBeSelected(false)]
    Received = 4,

    /// <summary>
    /// From Closed on, no StatusColor or CanBeSelected is set, so anything reading those attributes
    /// finds none for these members.
    /// </summary>
    [Description("Closed")]
    Closed = 5,
    [Description("In Transit")]
    InTransit = 6,
    [Description("Open")]
    Open = 7,
    [Description("New")]
    New = 8,
    [Description("Deleted")]
    Deleted = 9,
    [Description("Follow Up")]
    FollowUp = 10,
    /// <summary>
    /// From OpenPO on, a Name with spaces matches the Description, whereas Closed to FollowUp have
    /// a Description only.
    /// </summary>
    [Description("Open PO")]
    [Name("Open PO")]
    OpenPO = 11,
    [Description("Arrived At Port")]
    [Name("Arrived At Port")]
    ArrivedAtPort = 12,
    [Description("Follow Up Needed")]
    [Name("Follow Up Needed")]
    FollowUpNeeded = 13,
    [Description("Priced Out")]
    [Name("Priced Out")]
    PricedOut = 14,
    [Description("Putaway Done")]
    [Name("Putaway Done")]
    PutawayDone = 15,
    [Description("Collected")]
    [Name("Collected")]
    Collected = 16,
}
