/*
 * Restocking fee kinds, numbered 0 to 3.
 */
namespace OMS.Shared.Common.Enums.Item
{
	public enum RestockingFeeType
	{
		None = 0,

		Value = 1,

		Percent = 2,
		/// <summary>
		/// Takes the implicit value 3, one past Percent.
		/// </summary>
		Amount,
	}
}
