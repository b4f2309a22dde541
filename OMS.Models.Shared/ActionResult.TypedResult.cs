/*
 * Extends the success flag and error message of ActionResult with a typed Result value.
 */
namespace OMS.Models.Shared
{
    public class ActionResult<T> : ActionResult
    {
        public T Result { get; set; }
    }
}
