using System;

namespace OMS.Models.Shared.Customer.Hold.AccountLock
{
    // Asks the server for the shipping state of a ship order's customer.
    public class ShipOrderShippingLockRequestModel
    {
        public long CompanyId { get; set; }

        public long? SaleOrderId { get; set; }

        public DateTime? SaleOrderDate { get; set; }

        public int? CustomerRestrictionDays { get; set; }

        public bool CustomerHasPriorShipments { get; set; }

        public string RestrictionStatus { get; set; }

        public bool IsShippingBlocked { get; set; }
    }
}
