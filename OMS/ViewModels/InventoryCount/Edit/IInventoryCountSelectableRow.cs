using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.ViewModels.InventoryCount.Edit
{
    /// <summary>
    /// Shared checkbox/selection contract for InventoryCount rows that live in the same grid
    /// and can be selected in bulk for Complete or Reset operations.
    /// Implemented by both <see cref="InventoryCountItemViewModel"/> (regular items) and
    /// <see cref="InventoryCountInventoryCountVendorViewModel"/> (Stock Out Sales rows).
    /// </summary>
    public interface IInventoryCountSelectableRow
    {
        /// <summary>
        /// Persisted row Id. Null for empty / unsaved rows.
        /// </summary>
        long? PersistedId { get; }

        /// <summary>
        /// True when the row is currently checked in the selection column.
        /// </summary>
        bool Selected { get; }

        /// <summary>
        /// True for empty placeholder rows that should never be treated as a real inventory row.
        /// </summary>
        bool IsEmptyItem { get; }

        /// <summary>
        /// Current count status. Complete and Reset bulk operations are based on this value.
        /// </summary>
        InventoryCountItemStatus Status { get; }
    }
}
