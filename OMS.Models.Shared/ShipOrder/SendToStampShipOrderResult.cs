/*
 * Affected ship and pick order ids plus errors; IsSuccess holds when ErrorMessages is null or
 * empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.ShipOrder;

public class SendToStampShipOrderResult
{
    public IList<long> ShipOrderIds { get; set; }
    public IList<long> PickOrderIds { get; set; }

    public bool IsSuccess => ErrorMessages == null || !ErrorMessages.Any();

    public IList<string> ErrorMessages { get; set; }
}
