using System.Collections.Generic;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.Schedule.Helpers.Report;

/// <summary>
/// Which layout an order report is printed with.
/// </summary>
public enum OrderPrintModeType
{
    Standard
}

/// <summary>
/// What an order editor hands to the report services to print: the order, its printed lines and
/// the owner window of the preview.
/// </summary>
public class OrderReportPrintModel
{
    public BusinessObjectType BusinessObjectType { get; set; }

    public long? OrderId { get; set; }

    public IList<long> ItemIds { get; set; } = new List<long>();

    public BaseChildControl Window { get; set; }

    public OrderPrintModeType PrintMode { get; set; }
}
