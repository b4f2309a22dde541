/*
 * Tells a print dialog which order print types to offer and which control mode to open in.
 */
using OMS.Domain.Enums;
using OMS.Domain.Enums.Orders;
using System.Collections.Generic;

namespace OMS.Domain.Models.Orders
{
    public class OrderPrintDialogModel
    {
        public IEnumerable<OrderPrintDialogTypes> PrintTypes { get; set; }
        public ControlMode Mode { get; set; }

    }
}
