/*
 * Sets whether a generated recurring order stays in draft (0, the default) or is processed (1).
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    public enum RecurringOrderBehavior
    {
        [Description("Keep in draft")]
        KeepInDraft = 0,
        [Description("Process order")]
        ProcessOrder = 1
    }
}
