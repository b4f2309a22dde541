/*
 * Input for the transfer requests list panel: an optional item, the item ids to include, the
 * request ids to exclude, optional source and destination warehouses, and the next action.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Item;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.ViewModels.TransferOrder.Edit.DetailedPanels.Model
{
    public class TransferRequestsListDetailedPanelModel
    {
        /// <summary>
        /// Both lists start empty, so they are non-null unless a caller assigns null.
        /// </summary>
        public TransferRequestsListDetailedPanelModel()
        {
            ExcludeRequestIds = new List<long>();
            ItemIds = new List<long>();
        }
        public long? ItemId { get; set; }

        public IList<long> ExcludeRequestIds { get; set; }
        public IList<long> ItemIds { get; set; }

        public long? WarehouseFromId { get; set; }
        public long? WarehouseToId { get; set; }
        public ActionsManagerNextAction ActionsManagerNextAction { get; set; }
    }
}
