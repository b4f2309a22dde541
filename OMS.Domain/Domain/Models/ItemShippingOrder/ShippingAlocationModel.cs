/*
 * Holds only an Id and the chosen way to close a dropship.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.ItemShippingOrder;

public class ShippingAlocationModel : IdModel
{
    public CloseDropshipType CloseDropshipType { get; set; }
}
