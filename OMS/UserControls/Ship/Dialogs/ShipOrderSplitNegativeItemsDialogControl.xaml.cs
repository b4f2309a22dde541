/*
 * Dialog content typed on object that adds no behavior; the constructor calls base, then loads its
 * XAML layout.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Ship.Dialogs
{
	/// <summary>
	/// Interaction logic for ShipOrderSplitNegativeItemsDialogControl.xaml
	/// </summary>
	public partial class ShipOrderSplitNegativeItemsDialogControl : BaseDialogContent<object>
	{
		public ShipOrderSplitNegativeItemsDialogControl() : base()
		{
			this.InitializeComponent();
		}
	}
}
