/*
 * Rule outcome for a failed check: Valid always returns false, and Message returns the text given
 * at construction.
 */
namespace OMS.Shared.Common.Primitives.Validation
{
    public class Fail : IRuleOutput
    {
        private readonly string _message;

        public Fail(string message)
        {
            _message = message;
        }

        public string Message()
        {
            return _message;
        }

        public bool Valid()
        {
            return false;
        }
    }
}
