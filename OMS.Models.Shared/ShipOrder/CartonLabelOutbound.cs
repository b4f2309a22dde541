using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder;

/// <summary>
/// The outbound carton label of one sold-to of a ship order: its customer, split order number,
/// customer PO and barcode, with any extra values the label template reads.
/// </summary>
public class CartonLabelOutbound
{
    public long Id { get; set; }

    public long? SoldToId { get; set; }

    public string CustomerName { get; set; }

    public string SplitOrderNumber { get; set; }

    public string CustomerPurchaseOrder { get; set; }

    public string Barcode125 { get; set; }

    public IList<ApiProperty> ApiProperties { get; set; } = new List<ApiProperty>();

    /// <summary>
    /// True when the label is for that sold-to (same id, or same name when either has no id).
    /// </summary>
    public bool IsSame(NameDto soldTo)
    {
        if (soldTo == null)
        {
            return false;
        }

        return SoldToId.HasValue && soldTo.Id.HasValue
            ? SoldToId == soldTo.Id
            : string.Equals(CustomerName, soldTo.Name, System.StringComparison.OrdinalIgnoreCase);
    }
}

/// <summary>
/// A named value a label carries for its template.
/// </summary>
public class ApiProperty
{
    public string Name { get; set; }

    public string Value { get; set; }
}
