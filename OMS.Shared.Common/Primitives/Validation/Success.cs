/*
 * Rule outcome for a passed check: always valid, with an empty message.
 */
namespace OMS.Shared.Common.Primitives.Validation
{
    public class Success : IRuleOutput
    {
        public string Message()
        {
            return "";
        }

        public bool Valid()
        {
            return true;
        }
    }
}
