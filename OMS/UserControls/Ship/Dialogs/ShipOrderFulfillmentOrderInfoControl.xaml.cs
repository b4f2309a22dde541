/*
 * Control that exposes a bindable OpenOrderCommand dependency property, so a parent or the XAML
 * can supply the command its content invokes.
 */
using System.Windows;
using System.Windows.Input;

namespace OMS.UserControls.Ship.Dialogs
{
	/// <summary>
	/// Interaction logic for ShipOrderFulfillmentOrderInfoControl.xaml
	/// </summary>
	public partial class ShipOrderFulfillmentOrderInfoControl
	{
		/// <summary>
		/// Registered with no default value, so the command stays null until it is bound or set.
		/// </summary>
		public static readonly DependencyProperty OpenOrderCommandProperty = DependencyProperty.Register("OpenOrderCommand", typeof(ICommand), typeof(ShipOrderFulfillmentOrderInfoControl), new UIPropertyMetadata());
		public ShipOrderFulfillmentOrderInfoControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// CLR wrapper over the dependency property. Bindings call GetValue and SetValue directly,
		/// so logic added to these accessors would be skipped.
		/// </summary>
		public ICommand OpenOrderCommand
		{
			get { return (ICommand)GetValue(OpenOrderCommandProperty); }
			set { SetValue(OpenOrderCommandProperty, value); }
		}
	}
}
