using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// The kind of document made from container loads.
    /// </summary>
    public enum ReportType
    {
        [Description("Sale Order")]
        SaleOrder = 0
    }
}
