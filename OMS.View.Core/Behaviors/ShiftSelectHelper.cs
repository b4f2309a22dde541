using OMS.Shared.Common.Models;

namespace OMS.View.Core.Behaviors;

internal static class ShiftSelectHelper
{
    /// <summary>
    /// Null means the row is not selectable, as distinct from false, meaning unselected.
    /// </summary>
    internal static bool? GetSelected(object row)
    {
        if (!(row is ISelectableItemViewModel selectableItemViewModel))
        {
            return null;
        }

        return selectableItemViewModel.Selected;
    }

    /// <summary>
    /// Mutates <see cref="ISelectableItemViewModel.Selected"/> directly. The caller is responsible
    /// for raising the change via <see cref="NotifySelectionChanged"/>.
    /// </summary>
    internal static void SetSelectionSilent(object row, bool value)
    {
        if (row is ISelectableItemViewModel selectableItemViewModel)
        {
            selectableItemViewModel.Selected = value;
        }
    }

    /// <summary>
    /// Re-raises <c>Selected</c> on the row by toggling it and restoring its value, so that
    /// change handlers on the row fire.
    /// </summary>
    internal static void NotifySelectionChanged(object row)
    {
        if (row is ISelectableItemViewModel selectableItemViewModel)
        {
            // The round trip leaves the value as it was. Handlers see two changes, and the last
            // one carries the original value.
            bool selected = selectableItemViewModel.Selected;
            selectableItemViewModel.Selected = !selected;
            selectableItemViewModel.Selected = selected;
        }
    }
}
