/*
 * Pairs a value with a selected flag fixed at construction. IsSelected has no setter and raises no
 * change, and Id and Name give null when the value is null.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	public class SheetRuleValueSelectionViewModel : NotificationObject
	{
		private bool _isSelected;

		public SheetRuleValueSelectionViewModel(NameDto value, bool isSelected)
		{
			Value = value;
			_isSelected = isSelected;
		}

		public NameDto Value { get; }

		public long? Id => Value?.Id;

		public string Name => Value?.Name;

		public bool IsSelected => _isSelected;
	}
}
