/*
 * Exposes the chosen vendor ids and lets callers report selection and command changes.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.Item.ItemVendor
{
    public interface ILinkedItemVendorViewModel
    {
        IEnumerable<long?> SelectedVendorIds { get; }

        void RaiseCanExecuteChanged();

        void SelectionChanged();
    }
}
