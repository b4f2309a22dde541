using System.Collections.Generic;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    /// <summary>
    /// The question asked when an item being added is already open in the purchase order: the ids
    /// of the conflict filters it stands for, which pick the default conflict settings that apply.
    /// </summary>
    public class AskItemConflictItemViewModel
    {
        public IList<long> FilterViewModelIds { get; set; } = new List<long>();
    }
}
