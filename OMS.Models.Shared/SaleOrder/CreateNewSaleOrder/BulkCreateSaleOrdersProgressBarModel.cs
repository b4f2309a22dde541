/*
 * Pairs a list of sale order rows to create with a Guid identifying the bulk action.
 */
using OMS.Models.Shared.ExcelModels;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.CreateNewSaleOrder
{
    public class BulkCreateSaleOrdersProgressBarModel
    {
        public IList<SaleOrderInfo> Items { get; set; }
        public Guid ActionIdentifier { get; set; }
    }
}
