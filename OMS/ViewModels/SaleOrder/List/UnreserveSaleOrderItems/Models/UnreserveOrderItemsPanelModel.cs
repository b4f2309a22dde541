/*
 * Input for the unreserve panel: the lines to load, their pick order, whether skipping is allowed,
 * and next-action and force-save values handed back in the result.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.ViewModels.SaleOrder.List.UnreserveSaleOrderItems.Models
{
    public class UnreserveOrderItemsPanelModel
    {
        public IList<UnreserveOrderItemsPanelItemModel> Items { get; set; }
        public ActionsManagerNextAction ActionsManagerNextAction { get; set; }
        public bool ForceSave { get; set; }
        public long? PickOrderId { get; set; }
        public bool CanSkip { get; set; }
    }
}
