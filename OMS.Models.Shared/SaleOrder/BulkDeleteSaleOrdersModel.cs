/*
 * Asks for several sale orders to be deleted, tagging the request with an action identifier.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.SaleOrder
{
    public class BulkDeleteSaleOrdersModel : IdsModel
    {
        public Guid ActionIdentifier { get; set; }
    }
}
