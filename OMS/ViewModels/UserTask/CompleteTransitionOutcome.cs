/*
 * Holds flags for whether a transition completion was handled and completed.
 */
namespace OMS.ViewModels.UserTask
{
    public class CompleteTransitionOutcome
    {
        public bool Handled { get; set; }
        public bool Completed { get; set; }
    }
}
