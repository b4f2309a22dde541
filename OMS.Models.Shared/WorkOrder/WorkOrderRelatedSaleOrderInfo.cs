/*
 * A sale order related to a work order: number, date, user name and shipping address.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderRelatedSaleOrderInfo : BaseDto
    {
        public String? Number { get; set; }
        public DateTime? SoDate { get; set; }
        public String? UserName { get; set; }
        public String? CustomerShippingAddress { get; set; }

        /// <summary>
        /// Displays the order by number; an unset number yields null.
        /// </summary>
        public override string ToString()
        {
            return this.Number!;
        }
    }
}
