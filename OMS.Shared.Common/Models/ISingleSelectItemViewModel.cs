/*
 * Item in a single-choice list that wraps a covariant value and can be selected or unselected.
 */
namespace OMS.Shared.Common.Models;

public interface ISingleSelectItemViewModel<out T>
{
    bool Selected { get; set; }

    T Value { get; }

    void Select();

    void UnSelect();
}
