/*
 * Parent of stepper items, where ClickStatus takes the stepper item concerned.
 */
namespace OMS.ViewModels.Core.Stepper;

public interface IStepperParentViewModel
{
    void ClickStatus(IStepperItemViewModel item);
}
