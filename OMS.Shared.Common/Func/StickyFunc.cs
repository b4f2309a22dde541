/*
 * Memoizes a function per input: the delegate runs once for each distinct input, and later calls
 * return the cached result.
 */
namespace OMS.Shared.Common.Func
{
    public sealed class StickyFunc<In, Out> : IFunc<In, Out>
    {
        private readonly Func<In, Out> _func;
        private readonly Dictionary<In, Out> _cache;

        /// <summary>
        /// The delegate ignores the input, but the cache is still keyed by input, so it runs once
        /// per distinct input.
        /// </summary>
        public StickyFunc(Func<Out> func)
            : this(_ => func())
        {            
        }

        public StickyFunc(Func<In, Out> func)
        {
            _func = func;
            _cache = new Dictionary<In, Out>();
        }

        public Out Invoke(In input)
        {
            if (_cache.ContainsKey(input))
            {
                return _cache[input];
            }

            var res = _func.Invoke(input);
            _cache.Add(input, res);
            return res;
        }
    }
}
