/*
 * Gives 1 for the default value or OneTime, and otherwise the option's numeric value.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Shared.Common.Extensions
{
	public static class SoldCountExtension
	{		
		public static int ToInt(this SoldCount option)
		{
			return option is default(SoldCount) or SoldCount.OneTime ? 1 : (int) option;
		}
	}
}
