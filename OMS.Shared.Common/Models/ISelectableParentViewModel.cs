/*
 * Parent view model with a select-all flag that can be told when a child's selection changes.
 */
namespace OMS.Shared.Common.Models;

public interface ISelectableParentViewModel
{
    bool SelectAll { get; set; }

    void ChildSelectionChanged();
}
