/*
 * Checks on each Value call that a string is at most max long; null or empty passes, and with max
 * 5 "abcdef" fails.
 */
namespace OMS.Shared.Common.Primitives.Scalar
{
	public class MaxLength : IScalar<bool>
	{
		private readonly Func<string> _func;
		private readonly int _max;

		public MaxLength(Func<string> func, int max)
		{
			this._func = func;
			this._max = max;
		}

		public bool Value()
		{
			var value = this._func();
			if (string.IsNullOrEmpty(value))
			{
				return true;
			}

			return value.Length <= this._max;
		}
	}
}
