/*
 * Input for the close ship order dialog, passed as its "InputParameter" view parameter; the dialog
 * reads the ids and pick order flag.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.ShipOrders.Dialogs.Models;

public class CloseShipOrderDialogInputModel
{
    public IList<long> ShipOrderIds { get; set; }

    public string? ShipOrderNumber { get; set; }

    public bool HasLinkedPickOrder { get; set; }
}
