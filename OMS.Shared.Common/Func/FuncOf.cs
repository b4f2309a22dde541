/*
 * Adapts a plain delegate to IFunc so it can be passed to IFunc wrappers such as FuncWithCallback.
 */
namespace OMS.Shared.Common.Func
{
    public sealed class FuncOf<In, Out> : IFunc<In, Out>
    {
        private readonly Func<In, Out> _func;

        public FuncOf(Func<In, Out> func)
        {
            _func = func;
        }

        public Out Invoke(In input)
        {
            return _func.Invoke(input);
        }
    }
}
