/*
 * Error dialog for a held ship order. The input object carries whether an override is allowed, the
 * requested action and the hold's name. Both Initialize and InitializeAsync pass it through
 * InitInternal, which picks the message text and hides the override buttons that do not apply. The
 * ship-anyway button resolves the dialog with true, and OK resolves it with false.
 */
using OMS.View.Core.Controls.Dialog;
using OMS.Resources;
using OMS.Shared.Common.Enums.ShipOrders;

using System.Threading.Tasks;
using System.Windows;

namespace OMS.UserControls.Ship.Dialogs
{
	/// <summary>
	/// Input for the dialog; all three values are set once in the constructor and exposed through
	/// get-only properties.
	/// </summary>
	public class HoldShipOrderErrorMessageDialogInput
	{
		public HoldShipOrderErrorMessageDialogInput(bool canShip, ShipOrderActionType action, string holdName)
		{
			CanShip = canShip;
			Action = action;
			HoldName = holdName;
		}

		public bool CanShip { get; }

		public ShipOrderActionType Action { get; }

		public string HoldName { get; }
	}

	/// <summary>
	/// Interaction logic for HoldShipOrderErrorMessageDialog.xaml
	/// </summary>
	public partial class HoldShipOrderErrorMessageDialog : BaseDialogContent<HoldShipOrderErrorMessageDialogInput>
	{
		public HoldShipOrderErrorMessageDialog()
		{
			InitializeComponent();
		}

		public override void Initialize(HoldShipOrderErrorMessageDialogInput param)
		{
			// Runs before the base call, so the controls are configured on either initialization
			// path.
			InitInternal(param);
			base.Initialize(param);
		}

		public override Task InitializeAsync(HoldShipOrderErrorMessageDialogInput param)
		{
			InitInternal(param);
			return base.InitializeAsync(param);
		}


		private void ShipAnyWayButton_OnClick(object sender, RoutedEventArgs e)
		{
			DialogContainer.SetResult(true);
		}
		
		private void OkButton_OnClick(object sender, RoutedEventArgs e)
		{
			DialogContainer.SetResult(false);
		}

		private void InitInternal(HoldShipOrderErrorMessageDialogInput param)
		{
			// Default text for every action except ScheduleToTransit; the hold name fills the
			// format placeholder.
			var message = string.Format(OMS.Resources.Dictionary.m_youCannotShipHoldShipOrder, param.HoldName);

			// Each action leaves one override button: transit hides ship-anyway, and any other
			// action hides in-transit-anyway.
			if (param.Action == ShipOrderActionType.ScheduleToTransit)
			{
				ShipAnyWayButton.Visibility = Visibility.Collapsed;
				message = string.Format(OMS.Resources.Dictionary.m_youCannotTransitHoldShipOrder, param.HoldName);
			}
			else
			{
				InTransitAnyWayButton.Visibility = Visibility.Collapsed;
			}

			Message.Text = message;
			
			// When overriding is not allowed, both buttons are hidden. This check runs after the
			// action branch, so it overrides that branch. Example: CanShip false with
			// ScheduleToTransit shows the transit message with no override button.
			if (param.CanShip == false)
			{
				ShipAnyWayButton.Visibility = Visibility.Collapsed;
				InTransitAnyWayButton.Visibility = Visibility.Collapsed;
			}
		}
	}
}
