/*
 * Awaits an async source once and returns the stored result, even null, on later calls.
 */
namespace OMS.Shared.Common.Primitives.Scalar
{
	public sealed class StickyAsyncScalar<T> : IScalar<Task<T>>
	{
		private readonly IScalar<Task<T>> _value;
		private readonly T[] _cache;
		private readonly bool[] _filled;

		public StickyAsyncScalar(Func<Task<T>> value) : this(new ScalarOf<Task<T>>(value))
		{
		}

		public StickyAsyncScalar(IScalar<Task<T>> value)
		{
			this._value = value;
			this._cache = new T[1];
			this._filled = new bool[1];
		}

		public async Task<T> Value()
		{
			if (this._filled[0])
			{
				return this._cache[0];
			}

			// Calls made before the first await finishes each run the source, since the flag is
			// set only afterwards; an exception caches nothing.
			var result = await this._value.Value();
			this._filled[0] = true;
			this._cache[0] = result;

			return result;
		}
	}
}
