using OMS.Models.Shared.Base.Filter;


namespace OMS.Domain.Models.Filter
{
    /// <summary>
    /// Class to store Search criteria for Inventory History
    /// </summary>
    public class InventoryHistoryFilter : BaseFilter
    {
        /// <summary>
        /// Gets or sets the ItemId
        /// </summary>
        /// <value>
        /// itemid
        /// </value>
        public long ItemId { get; set; }
    }
}
