/*
 * Row for assembly order lists: number, status, dates, total and related orders as NameDto
 * entries.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Models;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.AssemblyOrder
{
    public class AssemblyOrderListItemDto : BaseDto, IBaseListItemModel
    {
        public string Number { get; set; }

        public AssemblyOrderStatus Status { get; set; }

        public DateTime? AODate { get; set; }

        public DateTime? DueDate { get; set; }

        public decimal Total { get; set; }

        public IList<NameDto> RelatedOrders { get; set; }

        /// <summary>
        /// Returns Number, so the row shows as its order number, or null when Number is unset.
        /// </summary>
        public override string ToString()
        {
            return Number;
        }
    }
}
