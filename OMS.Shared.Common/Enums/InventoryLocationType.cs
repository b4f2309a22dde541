/*
 * Classifies an inventory location's role, with matching Name and Description texts.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum InventoryLocationType
{
    [Name("Storage")][Description("Storage")]
    Storage = 0,
    [Name("Received")][Description("Received")]
    Received = 1,
    [Name("Pick")][Description("Pick")]
    Pick = 2,

    /// <summary>
    /// Standart carries only a Description and no Name attribute, unlike the other members.
    /// </summary>
    [Description("Standart")]
    Standart = 3,
    [Name("Scrapped")][Description("Scrapped")]
    Scrapped = 4,
}
