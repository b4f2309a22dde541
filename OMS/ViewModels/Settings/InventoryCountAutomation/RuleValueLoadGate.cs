/*
 * Hands out increasing tokens; only the latest may publish.
 */
namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	public class RuleValueLoadGate
	{
		private int _generation;

		public int Begin() => ++_generation;

		public bool MayPublish(int token) => token == _generation;
	}
}
