using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.SaleOrder
{
	/// <summary>
	/// Логика взаимодействия для RunningSaleOrderModeControl.xaml
	/// </summary>
	public partial class RunningSaleOrderModeControl
	{
		#region Constructor

		/// <summary>
		/// Initializes new instance of the <see cref="RunningSaleOrderModeControl"/> class.
		/// </summary>
		public RunningSaleOrderModeControl()
		{
			// Loads the XAML; the control has no other setup.
			InitializeComponent();
		}

		#endregion
	}
}
