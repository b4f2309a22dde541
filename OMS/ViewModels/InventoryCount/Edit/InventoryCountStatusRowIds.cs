using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.ViewModels.InventoryCount.Edit
{
    /// <summary>
    /// The ids of the sheet's rows by counting status. A rebuild between BeginRefresh and
    /// EndRefresh raises Changed once, at the end.
    /// </summary>
    public class InventoryCountStatusRowIds
    {
        private readonly Dictionary<InventoryCountItemStatus, IList<long>> _rowIds = new();
        private int _refreshLevel;

        public event EventHandler Changed;

        /// <summary>
        /// The row ids of one status; the list is created on first use and kept.
        /// </summary>
        public IList<long> For(InventoryCountItemStatus status)
        {
            if (!_rowIds.TryGetValue(status, out var ids))
            {
                ids = new List<long>();
                _rowIds[status] = ids;
            }

            return ids;
        }

        /// <summary>
        /// True when at least one row has the status.
        /// </summary>
        public bool ContainsKey(InventoryCountItemStatus status) =>
            _rowIds.TryGetValue(status, out var ids) && ids.Count > 0;

        public void BeginRefresh()
        {
            _refreshLevel++;
        }

        public void EndRefresh()
        {
            if (_refreshLevel > 0)
                _refreshLevel--;

            if (_refreshLevel == 0)
                Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
