/*
 * Outcomes of removing a needs-pickup mark, numbered 0 to 4. Each member carries the same text in
 * its Description and Name attributes, and None is 0, the default.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum RemoveNeedsPickupOutcome
    {
        [Description("None")]
        [Name("None")]
        None = 0,
        [Description("Removed")]
        [Name("Removed")]
        Removed,
        [Description("Not Marked")]
        [Name("Not Marked")]
        NotMarked,
        [Description("Stage Not Removable")]
        [Name("Stage Not Removable")]
        StageNotRemovable,
        [Description("Ineligible Status")]
        [Name("Ineligible Status")]
        IneligibleStatus
    }
}
