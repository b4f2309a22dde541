/*
 * Reports whether an operation succeeded and, when it did not, an error message.
 */
namespace OMS.Models.Shared
{
    public class ActionResult
    {
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
    }
}
