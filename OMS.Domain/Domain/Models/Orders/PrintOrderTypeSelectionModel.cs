/*
 * Holds one selectable print type in an order print dialog: whether it is chosen, and whether to
 * email it or create an order from it. Each Can flag says whether that option is offered, and the
 * constructor gives every instance a new Guid.
 */
using System;
using OMS.Domain.Enums.Orders;

namespace OMS.Domain.Models.Orders
{
    public class PrintOrderTypeSelectionModel
    {
        public PrintOrderTypeSelectionModel()
        {
            Id = Guid.NewGuid();
        }

        public Guid Id { get; set; }
        public bool IsSelected { get; set; }
        public OrderPrintDialogTypes Value { get; set; }
        public bool SendEmail { get; set; }
        public bool CanSendEmail { get; set; }
        public bool CreateOrder { get; set; }
        public bool CanCreateOrder { get; set; }
        public string CreateOrderTitle { get; set; }
    }
}
