/*
 * Looks up serial-number lists by entity id in a dictionary that is loaded asynchronously once and
 * reused until Refresh.
 */
namespace OMS.Shared.Common.Primitives.Scalar.SerialNumbers
{
	public sealed class AsyncSerialNumbers
	{
		private StickyAsyncScalar<IDictionary<long, IList<string>>> _source;
		private readonly Func<Task<IDictionary<long, IList<string>>>> _origin;

		public AsyncSerialNumbers(Func<Task<IDictionary<long, IList<string>>>> source)
		{
			this._source = new StickyAsyncScalar<IDictionary<long, IList<string>>>(source);
			this._origin = source;
		}

		public async Task<IList<string>> Value(long entityId)
		{
			var source = await this._source.Value();
			// An id missing from the dictionary gets a new empty list, not null.
			if (source.ContainsKey(entityId))
			{
				return source[entityId];
			}

			return new List<string>();
		}

		/// <summary>
		/// Builds a new cache from the same loader, so the next Value call loads again.
		/// </summary>
		public void Refresh()
		{
			// Reset the memoized source.
			this._source = new StickyAsyncScalar<IDictionary<long, IList<string>>>(this._origin);
		}
	}
}
