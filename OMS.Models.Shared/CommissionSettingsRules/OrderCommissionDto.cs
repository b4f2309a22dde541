/*
 * Commission lines for one order, with the order's id, type and total and a nested model listing
 * its items. CommissionItems and OrderItems have no default, so either may be null.
 */
namespace OMS.Models.Shared.CommissionSettingsRules;

using System.Collections.Generic;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;

public class OrderCommissionDto
{
    public IList<OrderCommissionItemDto> CommissionItems { get; set; }

    public long? OrderId { get; set; }

    public BusinessObjectType OrderType { get; set; }

    public decimal? OrderTotal { get; set; }

    public IList<OrderItemModel> OrderItems { get; set; }

    /// <summary>
    /// Nested type, so code outside this class refers to it as OrderCommissionDto.OrderItemModel.
    /// </summary>
    public class OrderItemModel
    {
        public long? Id { get; set; }

        public long? ItemId { get; set; }

        public string ItemName { get; set; }

        public string Description { get; set; }
    }
}
