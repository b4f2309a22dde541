/*
 * Describes a selectable value inside a step: its optional id, its display name and the step that
 * owns it.
 */
using OMS.Measurements.Models.ItemSelector;

namespace OMS.Measurements.ViewModels
{
    public interface IItemStepValueViewModel
    {
        long? Id { get; set; }

        string Name { get; }

        IItemStepViewModelBase ParentViewModel { get; set; }
    }
}
