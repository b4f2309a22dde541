/*
 * The save action preselected for sale orders on mobile. Each option's Description and Name hold
 * the same label. None is zero and has empty labels.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Settings;

public enum SaleOrderDefaultSaveOptionOnMobile
{
    [Description(""),
    Name("")]
    None,
    [Description("Save Draft"),
    Name("Save Draft")]
    SaveDraft,
    [Description("Save Request"),
    Name("Save Request")]
    SaveRequest,
    [Description("Save & Process"),
    Name("Save & Process")]
    SaveAndProcess,
    [Description("Save & Not Reserved"),
    Name("Save & Not Reserved")]
    SaveAndNotReserved,
    [Description("Save & Invoice"),
    Name("Save & Invoice")]
    SaveAndInvoice
}
