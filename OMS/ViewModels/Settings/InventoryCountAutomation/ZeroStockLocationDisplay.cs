/*
 * Declares a class with no members, state or behaviour.
 */
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	public class ZeroStockLocationDisplay
	{
	}
}
