/*
 * Decorates an IFunc so that each result is handed to a callback before it is returned to the
 * caller.
 */
namespace OMS.Shared.Common.Func
{
    public sealed class FuncWithCallback<In, Out> : IFunc<In, Out>
    {
        private readonly IFunc<In, Out> _func;
        private readonly Action<Out> _callback;

        public FuncWithCallback(Func<In, Out> func, Action<Out> callback)
            : this(new FuncOf<In, Out>(func), callback)
        {
        }

        public FuncWithCallback(IFunc<In, Out> func, Action<Out> callback)
        {
            _func = func;
            _callback = callback;
        }

        public Out Invoke(In input)
        {
            var res = _func.Invoke(input);
            // The callback runs after the result is computed; if it throws, the caller never gets
            // the result.
            _callback.Invoke(res);
            return res;
        }
    }
}
