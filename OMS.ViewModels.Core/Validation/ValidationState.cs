/*
 * Holds a pass/fail flag with an optional error message.
 */
namespace OMS.ViewModels.Core.Validation
{
    public class ValidationState
    {
        public bool State { get; set; }
        public string? Error { get; set; }
    }
}
