/*
 * Describes a selectable stepper entry with a value, a status color and a parent link.
 */
using OMS.Core.Base;

namespace OMS.ViewModels.Core.Stepper;

public interface IStepperItemViewModel : IBaseViewModel
{
    IStepperParentViewModel ParentViewModel { get; set; }

    object Value { get; set; }

    string StatusColor { get; set; }

    bool CanBeSelected { get; set; }
}
