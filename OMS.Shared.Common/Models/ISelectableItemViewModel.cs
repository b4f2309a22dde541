/*
 * View model item whose selection can be read and set.
 */
namespace OMS.Shared.Common.Models;

public interface ISelectableItemViewModel
{
    bool Selected { get; set; }
}
