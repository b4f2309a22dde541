/*
 * Bulk close request: the IdsModel ids, an action identifier and a close-and-create-sale-order
 * flag.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder
{
    public class BulkCloseShipOrderModel : IdsModel
    {
        public Guid ActionIdentifier {get;set;}
        public bool CloseAndCreateSaleOrder {get;set;}
    }
}
