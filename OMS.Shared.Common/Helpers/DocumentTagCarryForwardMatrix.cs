using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums;

namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Which documents a tag may be carried forward to: the next documents of the order flows
/// (quote to sale order, sale order to pick, ship and invoice, request to purchase order, purchase
/// order to receipt and bill, transfer request to transfer order).
/// </summary>
public static class DocumentTagCarryForwardMatrix
{
    private static readonly Dictionary<BusinessObjectType, BusinessObjectType[]> Targets = new()
    {
        [BusinessObjectType.CustomerQuote] = [BusinessObjectType.SaleOrder],
        [BusinessObjectType.SaleOrder] = [BusinessObjectType.PickOrder, BusinessObjectType.ShipOrder, BusinessObjectType.Invoice],
        [BusinessObjectType.PickOrder] = [BusinessObjectType.ShipOrder],
        [BusinessObjectType.ShipOrder] = [BusinessObjectType.Invoice],
        [BusinessObjectType.PurchaseOrderRequest] = [BusinessObjectType.PurchaseOrder],
        [BusinessObjectType.PurchaseOrder] = [BusinessObjectType.ItemReceipt, BusinessObjectType.Bill],
        [BusinessObjectType.ItemReceipt] = [BusinessObjectType.Bill],
        [BusinessObjectType.TransferRequest] = [BusinessObjectType.TransferOrder],
    };

    /// <summary>
    /// The documents a tag of the source type can be carried to; none for any other type.
    /// </summary>
    public static IList<BusinessObjectType> GetTargetTypes(BusinessObjectType sourceType)
    {
        return Targets.TryGetValue(sourceType, out var targets) ? targets.ToList() : new List<BusinessObjectType>();
    }

    public static bool CanCarryForward(BusinessObjectType sourceType)
    {
        return Targets.ContainsKey(sourceType);
    }
}
