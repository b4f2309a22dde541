/*
 * Holds a purchase order number, expected date and quantity; ToString returns PONumber, so showing
 * the object as text shows only the number.
 */
namespace OMS.Domain.Models.PurchaseOrders
{
    using OMS.Models.Shared.Base;
    using System;

    public class AllocationManagerPONumberModel : IdModel
    {
        public string PONumber { get; set; }

        public DateTime? ExpectedDate { get; set; }

        public decimal Qty { get; set; }

        public override string ToString()
        {
            return this.PONumber;
        }
    }
}
