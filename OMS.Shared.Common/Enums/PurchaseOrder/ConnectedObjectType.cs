using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder;

/// <summary>
/// The kind of order connected to a purchase order line: OpenOrder is an open (standing) order
/// whose demand the line covers.
/// </summary>
public enum ConnectedObjectType
{
    [Description("Open Order")]
    OpenOrder = 0,
}
