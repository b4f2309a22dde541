using System.Collections.Generic;
using OMS.Models.Shared.InventoryCount.Edit;

namespace OMS.Domain.Models.InventoryCount
{
    /// <summary>
    /// Save, approve and close flags that come back from the move-items panel.
    /// </summary>
    public class InventoryCountOrderMoveItemsPanelModel
    {
        public bool NeedSave { get; set; }

        /// <summary>
        /// Flag indicates that Save operation shoud be accompanied with following Next operation
        /// </summary>
        public bool IsSaveAndContinue { get; set; }
        public bool Approve { get; set; }
        /// <summary>
        /// When true, the panel stays open after it finishes.
        /// </summary>
        public bool SkipClose { get; set; }
        public IList<InventoryCountOrderItemDto> Items { get; set; }
    }
}
