/*
 * Exposes the selected vendor ids, which may include null, and hooks for selection and command
 * refresh.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.Item.ItemVendor
{
    public interface ILinkedItemVendorViewModel
    {
        #region Properties

        IEnumerable<long?> SelectedVendorIds { get; }

        #endregion

        #region SyncMethods

        void RaiseCanExecuteChanged();

        void SelectionChanged();

        #endregion
    }
}
