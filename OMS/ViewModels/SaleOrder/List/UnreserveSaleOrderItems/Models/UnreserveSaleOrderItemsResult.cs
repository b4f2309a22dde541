/*
 * Result the unreserve panel stores under ViewParams["ResultModel"]; its id list starts empty, so
 * a result that never sets it carries no unreserved ids.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums.ActionsManager;


namespace OMS.ViewModels.SaleOrder.List.UnreserveSaleOrderItems.Models
{
    public class UnreserveSaleOrderItemsResult
    {
        public UnreserveSaleOrderItemsResult()
        {
            UnreservedOrderItems = new List<long>();
        }

        public ActionsManagerNextAction ActionsManagerNextAction { get; set; }
        public long? PickOrderId { get; set; }
        public bool ForceSave { get; set; }
        public IList<long> UnreservedOrderItems { get; set; }
    }
}
