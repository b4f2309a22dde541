/*
 * Default mobile pick behavior; None carries empty Description text, and value 1 is the only other
 * choice.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PickOrder
{
    public enum MobileDefaultPickMode
    {
        [Description("")]
        None = 0,
        [Description("Save order as Draft after Partial Pick / Pick after full Pick QTY")]
        SaveOrderAsDraftAfterPartialPickOrPickAfterFullPickQty = 1
    }
}
