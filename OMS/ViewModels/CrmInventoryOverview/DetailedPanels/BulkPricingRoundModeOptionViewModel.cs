/*
 * Describes one bulk pricing rounding mode choice for display, pairing the Mode value with its
 * title, description, a selection flag and a command that the creating code assigns.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;

using OMS.ViewModels.Core.Base.Enums;

namespace OMS.ViewModels.CrmInventoryOverview.DetailedPanels
{
	public class BulkPricingRoundModeOptionViewModel : NotificationObject
	{
		#region Private Variables

		private bool _isSelected;

		#endregion

		#region Public Properties

		public BulkPricingRoundMode Mode { get; set; }

		public string Title { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// Only IsSelected raises change notifications through SetProperty; the other properties
		/// are plain auto-properties, so later changes to them do not notify bindings.
		/// </summary>
		public bool IsSelected { get => _isSelected; set => SetProperty(() => IsSelected, ref _isSelected, value); }

		public DelegateCommand SelectCommand { get; set; }

		#endregion
	}
}
