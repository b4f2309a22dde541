/*
 * Which description a work order ticket label shows: SO description (0) or item secondary
 * description (1).
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    public enum WorkOrderTicketLabelDescriptionType
    {
        [Name("SO Description")]
        PrimaryDescription,
        [Name("Item Secondary Description")]
        SecondaryDescription
    }
}
