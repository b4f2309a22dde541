/*
 * Wraps a function as a scalar, calling it again on every Value.
 */
namespace OMS.Shared.Common.Primitives.Scalar
{
	public sealed class ScalarOf<T> : IScalar<T>
	{
		private readonly Func<T> _func;

		public ScalarOf(Func<T> func) => this._func = func;

		public T Value() => this._func();
	}
}
