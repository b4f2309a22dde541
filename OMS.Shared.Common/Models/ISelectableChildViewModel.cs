/*
 * Selectable item that exposes its parent view model, typed covariantly, plus a separate
 * SelectInternal setter.
 */
namespace OMS.Shared.Common.Models;

public interface ISelectableChildViewModel<out TParent> : ISelectableItemViewModel
    where TParent : ISelectableParentViewModel
{
    TParent ParentViewModel { get; }

    void SelectInternal(bool value);
}
