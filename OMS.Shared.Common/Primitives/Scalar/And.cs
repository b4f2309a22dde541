/*
 * Combines boolean scalars into one that is true only when all are true.
 */
namespace OMS.Shared.Common.Primitives.Scalar
{
	/// <summary>
	/// The composition of conditions.
	/// </summary>
	public class And : IScalar<bool>
	{
		private readonly IEnumerable<IScalar<bool>> _conditions;

		public And(params IScalar<bool>[] conditions)
			: this(conditions.AsEnumerable())
		{
		}

		public And(IEnumerable<IScalar<bool>> conditions) => this._conditions = conditions;

		/// <summary>
		/// Runs conditions in order, stopping at the first false; an empty set yields true.
		/// </summary>
		public bool Value()
		{
			foreach (var condition in this._conditions)
			{
				if (!condition.Value())
				{
					return false;
				}
			}

			return true;
		}
	}
}
