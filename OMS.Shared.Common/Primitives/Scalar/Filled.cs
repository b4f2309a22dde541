/*
 * True when the string, or the function's result read on each Value call, is neither null nor
 * empty.
 */
namespace OMS.Shared.Common.Primitives.Scalar
{
	public class Filled : IScalar<bool>
	{
		private readonly Func<string> _func;

		public Filled(string val)
			: this(() => val)
		{
		}

		public Filled(Func<string> func) => this._func = func;

		public bool Value() => !string.IsNullOrEmpty(this._func());
	}
}
